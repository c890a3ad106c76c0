/*
 * Shared helpers for the game. windowBack closes the topmost cloned window through its back
 * button, and an angle helper returns an angle whose sine and cosine give a direction's x and y.
 * Other helpers format short durations, build parachute and bonus specs through chained setters,
 * and set RectTransform edges and Color channels. There is also a counting animation for Text,
 * hosted on a temporary Corr component, a delayed-call coroutine, and a logger that prints arrays
 * and lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Main
{
    /// <summary>
    /// Cached across calls. Unity's == null test is also true for a destroyed canvas, so a scene
    /// change triggers a fresh lookup.
    /// </summary>
    private static Canvas canvas;
    /// <summary>
    /// Handles a back action by pressing the back button of the newest window. Returns true when a
    /// btn_back was invoked, and false when none was found or no canvas exists.
    /// </summary>
    public static bool windowBack()
    {

        if (canvas == null)
        {
            try
            {
                // The lookup throws when no MainMenu exists, as in a level; that is logged and the
                // level's own "Canvas" holds the windows.
                canvas = GameObject.FindObjectOfType<MainMenu>().canv;
            }
            catch
            {
                Debug.Log("no canvas");
                canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
            }
        }



        if (canvas)
        {
            // Walks children from last to first, so the window added most recently is tried first;
            // index 0 is never examined.
            for (int i = canvas.transform.childCount - 1; i > 0; i--)
            {
                GameObject goSection = canvas.transform.GetChild(i).gameObject;
                // Only instantiated windows qualify, because Instantiate appends "(Clone)" to the
                // copy's name.
                if (goSection.name.EndsWith("Clone)"))
                {
                    // Windows that wrap their content in a first child named "c" are searched
                    // inside that child. Only direct children are checked for btn_back.
                    if (goSection.transform.GetChild(0).name.Equals("c"))
                    {
                        goSection = goSection.transform.GetChild(0).gameObject;
                    }

                    foreach (Transform tr in goSection.transform)
                    {
                        GameObject go = tr.gameObject;
                        if (go.name.Equals("btn_back"))
                        {
                            go.GetComponent<Button>().onClick.Invoke();
                            return true;
                        }
                    }
                }

            }
        }
        return false;
    }

    /// <summary>
    /// Returns the angle in radians measured from the +y axis toward +x. Its sin gives the x and
    /// its cos the y of the direction from ang1 to ang2. Example: a target straight to the right
    /// gives atan2 = 0 and a result of π/2, so sin is 1 and cos is 0.
    /// </summary>
    public static float getAngle(Vector3 ang1, Vector3 ang2)
    {
        float Xoffset = ang2.x - ang1.x;
        float Yoffset = ang2.y - ang1.y;
        return -Mathf.Atan2(Yoffset, Xoffset) + Mathf.PI / 2;
    }

    /// <summary>
    /// Shows at most the two largest units, each with a trailing space. Examples: 90061 s splits
    /// into 1 d, 1 h, 1 m, 1 s and yields "1d 1h "; 3725 s yields "1h 2m "; 0 yields "0s ".
    /// </summary>
    public static string timeToString2(int seconds)
    {
        // Integer division already floors for non-negative input, so days is a count of whole
        // days.
        int days = Mathf.FloorToInt(seconds / 24 / 60 / 60);
        seconds = seconds - (days * 24 * 60 * 60);
        int second = seconds % 60;
        seconds = (seconds - second) / 60;
        int minute = seconds % 60;
        seconds = (seconds - minute) / 60;
        int hour = seconds % 24;

        string timeString = days > 0 ? days + "d " : "";
        if (hour > 0)
        {
            // Minutes are added only when there are no days, which keeps the two-unit limit.
            timeString += hour + "h " + (timeString == "" ? minute + "m " : "");
        }
        else if (minute > 0)
        {
            timeString += minute + "m " + (timeString == "" ? second + "s " : "");
        }
        else
        {
            timeString += second + "s ";
        }
        return timeString;
    }
}

/// <summary>
/// Parachute values set by chained setters that each return this, as used in Config.parachuteSpecs.
/// </summary>
public class ParachuteSpecs
{
    public float speedA, speedF, speedS, speedBoost;
    public ParachuteSpecs setActivateSpeed(float speedA)
    {
        this.speedA = speedA;
        return this;
    }
    public ParachuteSpecs setFloatSpeed(float speedF)
    {
        this.speedF = speedF;
        return this;
    }
    public ParachuteSpecs setSlowdownSpeed(float speedS)
    {
        this.speedS = speedS;
        return this;
    }
    public ParachuteSpecs setspeedBoost(float speed)
    {
        speedBoost = speed;
        return this;
    }
}

/// <summary>
/// Upgrade results, built by Config.getBonusStats through chained setters that return the same
/// object.
/// </summary>
public class Bonuses
{
    public float speed, money, jump, detector;
    public int health, bullets, parachute;
    public Bonuses setSpeed(float speed)
    {
        this.speed = speed;
        return this;
    }

    public Bonuses setHealth(int health)
    {
        this.health = health;
        return this;
    }

    public Bonuses setMoney(float money)
    {
        this.money = money;
        return this;
    }

    public Bonuses setJump(float jump)
    {
        this.jump = jump;
        return this;
    }

    public Bonuses setBullets(int bullets)
    {
        this.bullets = bullets;
        return this;
    }

    public Bonuses setParachute(int parachute)
    {
        this.parachute = parachute;
        return this;
    }

    public Bonuses setDetector(int detector)
    {
        this.detector = detector;
        return this;
    }
}


/// <summary>
/// Each method sets one edge inset of a RectTransform. Right and top are stored negated in
/// offsetMax, so SetRight(10) writes offsetMax.x = -10.
/// </summary>
public static class RectTransformExtensions
{
    public static void SetLeft(this RectTransform rt, float left)
    {
        rt.offsetMin = new Vector2(left, rt.offsetMin.y);
    }

    public static void SetRight(this RectTransform rt, float right)
    {
        rt.offsetMax = new Vector2(-right, rt.offsetMax.y);
    }

    public static void SetTop(this RectTransform rt, float top)
    {
        rt.offsetMax = new Vector2(rt.offsetMax.x, -top);
    }

    public static void SetBottom(this RectTransform rt, float bottom)
    {
        rt.offsetMin = new Vector2(rt.offsetMin.x, bottom);
    }
}
/// <summary>
/// Color is a struct, so each setter changes a copy and returns it. Callers must use the returned
/// value, as in c = c.SetA(0.5f).
/// </summary>
public static class ColorExtensions
{
    public static Color SetR(this Color color, float r)
    {
        color.r = r;
        return color;
    }
    public static Color SetG(this Color color, float g)
    {
        color.g = g;
        return color;
    }
    public static Color SetB(this Color color, float b)
    {
        color.b = b;
        return color;
    }
    public static Color SetA(this Color color, float a)
    {
        color.a = a;
        return color;
    }
    public static Color SetRGB(this Color color, float value)
    {
        color.r = value;
        color.g = value;
        color.b = value;
        return color;
    }
}
public static class TextExtensions
{
    /// <summary>
    /// format must contain '@', which is replaced by the number while the text around it is kept;
    /// "@ coins" shows "10 coins". The start value is written at once. Then a new Corr component on
    /// the text's object runs the coroutine and removes itself when done.
    /// </summary>
    public static void changeTextToInt(this Text text, int startValue, int endValue, float waitFor = 1f, float startAfter = 0f, string format = "@")
    {
        string[] fo = format.Split('@');
        text.text = fo[0] + startValue + fo[1];

        Corr corroutine = text.gameObject.AddComponent<Corr>();
        corroutine.StartCoroutine(changeTextToIntIE(text, startValue, endValue, waitFor, startAfter, corroutine, format));
    }
    static IEnumerator changeTextToIntIE(Text text, int startValue, int endValue, float waitFor, float startAfter, Corr corr, string format)
    {
        Debug.Log("loopst");
        string[] fo = format.Split('@');
        yield return new WaitForSeconds(startAfter);
        float runTime = Time.time;
        int cvalue = startValue;
        Animator anim = text.gameObject.GetComponent<Animator>();
        if (anim != null)
        {
            if (!anim.isActiveAndEnabled)
            {
                anim.Play(0);
            }
        }
        // Every 0.05 s the value moves toward the end by the elapsed fraction p = (now - start) /
        // waitFor. Each step starts from the current value, not from startValue. Example, 0 to 100
        // with waitFor 1: p = 0.05 gives 5, then p = 0.1 gives 5 + 95·0.1 = 14.5 before
        // Mathf.Round. Once p reaches 1 the value is set to endValue, which ends the loop.
        while (cvalue != endValue)
        {
            yield return new WaitForSeconds(0.05f);
            if (anim != null)
            {
                // Fires the "pop" trigger on each step when the text has an Animator.
                anim.SetTrigger("pop");
            }
            float p = (Time.time - runTime) / waitFor;
            float newValue = cvalue + (endValue - cvalue) * p;

            if (p >= 1)
            {
                newValue = endValue;
                text.text = fo[0] + endValue + fo[1];
            }
            cvalue = (int)Mathf.Round(newValue);
            text.text = fo[0] + Mathf.Round(newValue) + fo[1];
        }
        Debug.Log("kill w val of " + text.text);
        // Destroying the Corr component ends its coroutines and leaves the GameObject in place.
        corr.kill();
    }

}


public class Timeout
{
    public static IEnumerator set(UnityAction todo, float after)
    {
        yield return new WaitForSeconds(after);
        todo();
    }
}
/// <summary>
/// Empty MonoBehaviour added at run time to host a coroutine; kill removes only this component.
/// </summary>
public class Corr : MonoBehaviour
{
    public void kill()
    {
        Destroy(this);
    }
}
public class console
{
    /// <summary>
    /// Formats each argument and logs them joined by spaces in one Debug.Log call. String, int and
    /// float arrays and lists print as "[ a, b ]". The type test is exact, so other collections and
    /// subclasses fall back to ToString. GetType is called on each value, so a null argument
    /// throws.
    /// </summary>
    public static void log(params object[] values)
    {
        string[] conv = new string[values.Length];
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i].GetType() == typeof(string[]))
            {
                string[] cv = values[i] as string[];
                string result = "[ ";
                string[] str = new string[cv.Length];
                for (int j = 0; j < cv.Length; j++)
                {
                    str[j] = cv[j];
                }
                result += string.Join(", ", str) + " ]";
                conv[i] = result;
            }
            else if (values[i].GetType() == typeof(int[]))
            {
                int[] cv = values[i] as int[];
                string result = "[ ";
                string[] str = new string[cv.Length];
                for (int j = 0; j < cv.Length; j++)
                {
                    str[j] = cv[j].ToString();
                }
                result += string.Join(", ", str) + " ]";
                conv[i] = result;
            }
            else if (values[i].GetType() == typeof(float[]))
            {
                float[] cv = values[i] as float[];
                string result = "[ ";
                string[] str = new string[cv.Length];
                for (int j = 0; j < cv.Length; j++)
                {
                    str[j] = cv[j].ToString();
                }
                result += string.Join(", ", str) + " ]";
                conv[i] = result;
            }
            else if (values[i].GetType() == typeof(List<string>))
            {
                List<string> cv = values[i] as List<string>;
                string result = "[ ";
                string[] str = new string[cv.Count];
                for (int j = 0; j < cv.Count; j++)
                {
                    str[j] = cv[j].ToString();
                }
                result += string.Join(", ", str) + " ]";
                conv[i] = result;
            }
            else if (values[i].GetType() == typeof(List<int>))
            {
                List<int> cv = values[i] as List<int>;
                string result = "[ ";
                string[] str = new string[cv.Count];
                for (int j = 0; j < cv.Count; j++)
                {
                    str[j] = cv[j].ToString();
                }
                result += string.Join(", ", str) + " ]";
                conv[i] = result;
            }
            else if (values[i].GetType() == typeof(List<float>))
            {
                List<float> cv = values[i] as List<float>;
                string result = "[ ";
                string[] str = new string[cv.Count];
                for (int j = 0; j < cv.Count; j++)
                {
                    str[j] = cv[j].ToString();
                }
                result += string.Join(", ", str) + " ]";
                conv[i] = result;
            }
            else
            {
                conv[i] = values[i].ToString();
            }
        }
        Debug.Log(string.Join(" ", conv));
    }
}
