// The host: does the engine's part (scenes folder, first scene, one frame after each command) and
// turns typed commands into what a player's taps, keys and the physics would do.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // With no argument the game starts at the "MainMenu" scene.
        Start(args.Length > 0 ? args[0] : "MainMenu");
        string line;
        // Engine.quit is tested before each read, so a quit caused by one command ends the loop
        // without waiting for more input; end of input ends it too.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            // A blank line is neither echoed nor run, and it advances no frame.
            if (line.Trim() == "") continue;
            Console.WriteLine("> " + line);
            // A failing command prints its message after "! " and the loop goes on; whatever the
            // command changed before it threw stays changed.
            try { Run(line.Trim()); }
            catch (Exception e) { Console.WriteLine("! " + e.Message); }
        }
        if (Engine.quit) Console.WriteLine("(the game quit)");
    }

    // The first scene, loaded and started.
    public static void Start(string scene)
    {
        // Scenes are looked up in a "Scenes" folder next to the running program.
        Engine.scenesFolder = Path.Combine(AppContext.BaseDirectory, "Scenes");
        SceneManager.LoadScene(scene);
        Engine.Frame();
        // The second frame lets the scene loaded in the first one start, as at the end of Run.
        Engine.Frame();
    }

    // Splits a line into its command and arguments; paths hold spaces, so numbers and words
    // are taken from the end.
    public static void Run(string line)
    {
        string[] w = line.Split(' ');
        // rest is everything after the command word, so a path that holds spaces survives: for
        // "drag Canvas/left arrow 30", w ends in "30" and Before(rest, 1) gives "Canvas/left
        // arrow".
        string cmd = w[0], rest = line.Substring(cmd.Length).Trim();
        switch (cmd)
        {
            // show and the other commands that return here skip the frame logic at the end of Run.
            case "show": Show(rest); Engine.Frame(); return;
            case "click": Handlers<IPointerClickHandler>(rest, h => h.OnPointerClick(Pointer(0))); break;
            case "press": Handlers<IPointerDownHandler>(rest, h => h.OnPointerDown(Pointer(0))); break;
            case "release": Handlers<IPointerUpHandler>(rest, h => h.OnPointerUp(Pointer(0))); break;
            case "drag":
                {
                    float dx = Num(w[w.Length - 1]);
                    string path = Before(rest, 1);
                    // Begin, drag and end run one after another in the same frame; begin sees
                    // screen x 0 while drag and end see dx, so the handlers read a move of dx. If
                    // the object has no IDragHandler, the command throws after OnBeginDrag has
                    // already run.
                    Handlers<IBeginDragHandler>(path, h => h.OnBeginDrag(Pointer(0)));
                    Handlers<IDragHandler>(path, h => h.OnDrag(Pointer(dx)));
                    Handlers<IEndDragHandler>(path, h => h.OnEndDrag(Pointer(dx)));
                    break;
                }
            case "slide": Need(Before(rest, 1)).GetComponent<Slider>().value = Num(w[w.Length - 1]); break;
            case "key":
                {
                    // w[1] is the key name and the optional w[2] is the number of frames it stays
                    // held, 1 by default.
                    int frames = w.Length > 2 ? int.Parse(w[2]) : 1;
                    Input.Hold(w[1]);
                    for (int i = 0; i < frames; i++) Engine.Frame();
                    // The key is released after the last held frame and no further frame runs.
                    Input.Release(w[1]);
                    return;
                }
            case "touch": case "part":
                {
                    string[] two = Pair(rest);
                    if (cmd == "touch") Engine.Touch(Need(two[0]), Need(two[1]));
                    else Engine.Part(Need(two[0]), Need(two[1]));
                    break;
                }
            // Both components of the velocity are replaced; X and Y are the last two words.
            case "velocity": Need(Before(rest, 2)).GetComponent<Rigidbody2D>().velocity = new Vector2(Num(w[w.Length - 2]), Num(w[w.Length - 1])); break;
            case "move":
                {
                    Transform t = Need(Before(rest, 2)).transform;
                    // Only x and y change; the object keeps its z.
                    t.position = new Vector3(Num(w[w.Length - 2]), Num(w[w.Length - 1]), t.position.z);
                    break;
                }
            case "send": Need(Before(rest, 1)).SendMessage(w[w.Length - 1]); break;
            case "focus": Engine.Broadcast("OnApplicationFocus", bool.Parse(w[1])); break;
            case "wait":
                // Counts 60 frames to a second, rounded, so "wait 0.5" runs 30 frames; it stops
                // early if the game quits.
                for (int i = Mathf.RoundToInt(Num(w[1]) * 60); i > 0 && !Engine.quit; i--) Engine.Frame();
                return;
            default:
                // Any unknown word prints this list and advances no frame.
                Console.WriteLine("commands: show [PATH], click PATH, press PATH, release PATH, drag PATH DX, slide PATH VALUE, key NAME [FRAMES], touch PATH PATH, part PATH PATH, velocity PATH X Y, move PATH X Y, send PATH MESSAGE, focus true|false, wait SECONDS");
                return;
        }
        // a scene loaded in this frame starts in the next
        if (Engine.Frame()) Engine.Frame();
    }

    /// <summary>
    /// The invariant culture makes "0.5" parse the same on every locale; a bad number throws, and
    /// Main reports it.
    /// </summary>
    static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }
    /// <summary>
    /// Drops the last `words` words; a line with no more words than that gives an empty path.
    /// </summary>
    static string Before(string rest, int words) { string[] w = rest.Split(' '); return string.Join(" ", w.Take(w.Length - words)); }

    // Two paths: split at the space where both halves name objects.
    static string[] Pair(string rest)
    {
        // Tries each space from the left and keeps the first split where both halves resolve.
        // "Player platform 2 Enemy" is first tried as "Player" and "platform 2 Enemy". With no
        // space the loop never runs and the method throws.
        for (int i = rest.IndexOf(' '); i > 0; i = rest.IndexOf(' ', i + 1))
        {
            string a = rest.Substring(0, i), b = rest.Substring(i + 1);
            if (Resolve(a) != null && Resolve(b) != null) return new[] { a, b };
        }
        throw new ArgumentException("no two objects in: " + rest);
    }

    static GameObject Need(string path)
    {
        GameObject go = Resolve(path);
        if (go == null) throw new ArgumentException("no object " + path);
        return go;
    }

    // GameObject.Find, where a name below the root may end in #N: the Nth child of that name.
    static GameObject Resolve(string path)
    {
        // A path with no # goes to GameObject.Find unchanged.
        if (!path.Contains("#")) return GameObject.Find(path);
        string[] parts = path.Split('/');
        // The first name is looked up as it stands, so a #N on it is not parsed.
        GameObject go = GameObject.Find(parts[0]);
        for (int i = 1; i < parts.Length && go != null; i++)
        {
            string[] name = parts[i].Split('#');
            // Only direct children are searched. In "Canvas/coin#2", n starts at 2 and --n reaches
            // 0 at the second child named "coin"; a name with no # means the first match.
            int n = name.Length > 1 ? int.Parse(name[1]) : 1;
            Transform next = null;
            foreach (Transform c in go.transform)
                if (c.name == name[0] && --n == 0) { next = c; break; }
            // A missing child makes go null, which ends the loop and returns null.
            go = next != null ? next.gameObject : null;
        }
        return go;
    }

    static PointerEventData Pointer(float x)
    {
        // The pointer data carries only a screen x; y is 0 and there is no event system behind it.
        var data = new PointerEventData(null);
        data.pointerCurrentRaycast.screenPosition = new Vector2(x, 0);
        return data;
    }

    static void Handlers<T>(string path, Action<T> act)
    {
        GameObject go = Need(path);
        // An object that is inactive in the hierarchy is refused, even though it can be found.
        if (!go.activeInHierarchy) throw new ArgumentException(path + " is not active");
        T[] found = go.GetComponents<T>();
        if (found.Length == 0) throw new ArgumentException(path + " does not take that");
        // Every component of type T gets the action, in GetComponents order.
        foreach (T h in found) act(h);
    }

    static void Show(string path)
    {
        // An empty path prints every root in turn.
        if (path == "") foreach (GameObject root in Engine.roots.ToArray()) Print(root.transform, 0);
        else Print(Need(path).transform, 0);
    }

    // One line an active object: what a player would see of it.
    static void Print(Transform t, int depth)
    {
        // An inactive object returns here before its children are visited, so its whole subtree is
        // left out.
        if (!t.gameObject.activeSelf) return;
        var sb = new StringBuilder(new string(' ', depth * 2)).Append(t.name);
        foreach (Component c in t.GetComponents<Component>())
        {
            // The first matching case wins. The specific UI and rendering types come first, so the
            // MonoBehaviour case only catches other scripts, and UIBehaviours that reach it are
            // not printed.
            switch (c)
            {
                case Text x: sb.Append(" \"" + x.text + "\"" + Tint(x.color)); break;
                case Button b: sb.Append(b.interactable ? " [button]" : " [button off]"); break;
                case Slider s: sb.Append(" [slider " + s.value.ToString(CultureInfo.InvariantCulture) + "]"); break;
                case Image i: sb.Append(" image=" + (i.sprite != null ? i.sprite.name : "none") + Tint(i.color) + (i.enabled ? "" : " (hidden)")); break;
                case SpriteRenderer r:
                    sb.Append(" sprite=" + (r.sprite != null ? r.sprite.name : "none") + (r.flipX ? " flipX" : "") + Tint(r.color));
                    if (r.material.mainTextureOffset != Vector2.zero) sb.Append(" texture offset=" + r.material.mainTextureOffset);
                    break;
                // Only the last four recorded animator entries are shown.
                case Animator a: if (a.played.Count > 0) sb.Append(" anim=" + string.Join(",", a.played.Skip(Math.Max(0, a.played.Count - 4)))); break;
                case AudioSource s: if (s.isPlaying) sb.Append(" playing=" + s.clip.name + " vol=" + s.volume.ToString("0.##", CultureInfo.InvariantCulture)); break;
                case Rigidbody2D rb: if (rb.velocity != Vector2.zero) sb.Append(" vel=" + rb.velocity); break;
                case Camera _: case Transform _: break;
                case MonoBehaviour m: if (!(m is UIBehaviour)) sb.Append(" {" + m.GetType().Name + "}"); break;
            }
        }
        // Plain transforms print their world position; RectTransforms print their offsets, and
        // only when either offset is nonzero.
        if (!(t is RectTransform)) sb.Append(" at " + t.position);
        else if (t is RectTransform rt && (rt.offsetMin != Vector2.zero || rt.offsetMax != Vector2.zero)) sb.Append(" offsets " + rt.offsetMin + " " + rt.offsetMax);
        if (t.localScale != Vector3.one) sb.Append(" scale=" + t.localScale);
        // Rounding before % 360 makes an angle of 359.96 become 360.0 and then 0, so it is not
        // printed.
        double rot = Math.Round(t.rotation.eulerAngles.z, 1) % 360;
        if (rot != 0) sb.Append(" rot=" + rot.ToString(CultureInfo.InvariantCulture));
        Console.WriteLine(sb.ToString());
        foreach (Transform child in t) Print(child, depth + 1);
    }

    /// <summary>
    /// A white tint is left out of the line.
    /// </summary>
    static string Tint(Color c) { return c == Color.white ? "" : " " + c; }
}
