// Stands in for the Simple Localization asset: texts from Resources/Localization/Localization.csv.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Assets.SimpleLocalization
{
    public static class LocalizationManager
    {
        // language code -> key -> text
        private static Dictionary<string, Dictionary<string, string>> dictionary;

        public static string Language { get; set; } = "EN";

        // sets the language saved by the settings, else EN
        public static void getLanguage()
        {
            read();
            string saved = PlayerPrefs.GetString("language");
            Language = dictionary.ContainsKey(saved) ? saved : "EN";
        }

        // the current language's text, else the EN text, else the key itself
        public static string Localize(string key, params object[] args)
        {
            read();
            string text = find(Language, key) ?? find("EN", key);
            if (text == null)
                return key;
            return args.Length > 0 ? string.Format(text, args) : text;
        }

        private static string find(string language, string key)
        {
            if (dictionary.TryGetValue(language, out var texts) && texts.TryGetValue(key, out var text) && text != "")
                return text;
            return null;
        }

        // first row: Key, then one language code a column
        private static void read()
        {
            if (dictionary != null)
                return;
            dictionary = new Dictionary<string, Dictionary<string, string>>();
            TextAsset asset = Resources.Load<TextAsset>("Localization/Localization");
            List<List<string>> rows = parse(asset.text);
            List<string> codes = rows[0];
            for (int c = 1; c < codes.Count; c++)
                dictionary[codes[c]] = new Dictionary<string, string>();
            for (int r = 1; r < rows.Count; r++)
            {
                List<string> row = rows[r];
                for (int c = 1; c < codes.Count && c < row.Count; c++)
                    dictionary[codes[c]][row[0]] = row[c];
            }
        }

        // CSV rows; a quoted field may hold commas and line breaks
        private static List<List<string>> parse(string csv)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < csv.Length; i++)
            {
                char ch = csv[i];
                if (quoted)
                {
                    if (ch != '"')
                        field.Append(ch);
                    else
                        quoted = false;
                }
                else if (ch == '"')
                    quoted = true;
                else if (ch == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else if (ch == '\n')
                {
                    row.Add(field.ToString());
                    field.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else if (ch != '\r')
                    field.Append(ch);
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }
            return rows;
        }
    }
}
