// Engine stand-in: assets loaded from the Resources folder beside the program, and PlayerPrefs in a text file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        // One cached asset per path and type, so a change to a loaded prefab reaches later copies.
        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            if (cache.TryGetValue(key, out Object found)) return found;
            string file = Path.Combine(Folder, path);
            string name = Path.GetFileName(path);
            Object asset = null;
            // Only these file kinds are read, with a TextAsset taken only from a .csv file; Unity
            // also reads other text files such as .txt.
            if (type == typeof(GameObject) && File.Exists(file + ".json")) asset = Views.Load(file + ".json", true)[0];
            else if (type == typeof(Sprite) && File.Exists(file + ".png")) asset = Sprite.FromPng(File.ReadAllBytes(file + ".png"));
            else if (type == typeof(AudioClip) && File.Exists(file + ".wav")) asset = AudioClip.FromWav(File.ReadAllBytes(file + ".wav"));
            else if (type == typeof(RuntimeAnimatorController) && File.Exists(file + ".controller")) asset = new RuntimeAnimatorController();
            else if (type == typeof(TextAsset) && File.Exists(file + ".csv")) asset = new TextAsset { text = File.ReadAllText(file + ".csv") };
            if (asset == null) return null;
            asset.name = name;
            cache[key] = asset;
            return asset;
        }
    }

    public class Sprite : Object
    {
        public float pixelsPerUnit = 100;
        public Rect rect;
        public Bounds bounds { get { return new Bounds(new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }

        // Width and height are the big-endian numbers of the PNG header.
        internal static Sprite FromPng(byte[] png)
        {
            int w = (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19];
            int h = (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23];
            return new Sprite { rect = new Rect(0, 0, w, h) };
        }
    }

    public class AudioClip : Object
    {
        public float length;

        // Length from the WAV header: data bytes over bytes per second.
        internal static AudioClip FromWav(byte[] wav)
        {
            int byteRate = BitConverter.ToInt32(wav, 28);
            int pos = 12, dataSize = 0;
            while (pos + 8 <= wav.Length)
            {
                int size = BitConverter.ToInt32(wav, pos + 4);
                if (Encoding.ASCII.GetString(wav, pos, 4) == "data") { dataSize = size; break; }
                pos += 8 + size;
            }
            return new AudioClip { length = byteRate > 0 ? (float)dataSize / byteRate : 0 };
        }
    }

    public class RuntimeAnimatorController : Object { }

    public class TextAsset : Object { public string text; }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal static string loadedFrom;
        /// <summary>
        /// Prefs live in a text file under Application.persistentDataPath and are read again
        /// whenever that path changes, unlike Unity, which keeps them in a platform store such as
        /// the registry on Windows.
        /// </summary>
        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        public static bool HasKey(string key) { Load(); return values.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { Load(); return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { Load(); return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { Load(); return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        /// <summary>
        /// Each Set writes the whole file at once, while Unity keeps changes in memory until Save
        /// or a normal quit.
        /// </summary>
        static void Set(string key, object value) { Load(); values[key] = value; Save(); }

        // One line a key: key, type letter and value, tab-separated, with tabs and newlines escaped.
        public static void Save()
        {
            Load();
            Directory.CreateDirectory(Application.persistentDataPath);
            var sb = new StringBuilder();
            foreach (var kv in values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string text = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : kv.Value.ToString();
                sb.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(text)).Append('\n');
            }
            System.IO.File.WriteAllText(File, sb.ToString());
        }

        static void Load()
        {
            if (loadedFrom == File) return;
            loadedFrom = File;
            values.Clear();
            if (!System.IO.File.Exists(File)) return;
            foreach (string line in System.IO.File.ReadAllLines(File))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string value = Unescape(p[2]);
                values[Unescape(p[0])] = p[1] == "i" ? int.Parse(value, CultureInfo.InvariantCulture)
                    : p[1] == "f" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length) { i++; sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]); }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }
    }
}
