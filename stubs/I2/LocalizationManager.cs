// Stand-in for I2 Localization's LocalizationManager (Unity plug-in, not in the repo): languages and
// terms from the game's Resources/I2Languages.csv (a Key column, then one column per language code);
// CurrentLanguage is a language code as the CSV header names it; a term with no row shows its key.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static List<string> languages;
        static Dictionary<string, string[]> terms;
        static string currentLanguage;

        static LocalizationManager()
        {
            Engine.ResetStatics += () => { languages = null; terms = null; currentLanguage = null; };
        }

        static void Load()
        {
            if (languages != null) return;
            languages = new List<string>();
            terms = new Dictionary<string, string[]>();
            // Reads the I2Languages resource as a CSV text asset, unlike I2 Localization itself,
            // which loads its terms from a LanguageSource asset of that name in Resources.
            var asset = Resources.Load<TextAsset>("I2Languages");
            if (asset == null)
            {
                Debug.LogError("I2 Localization: Resources/I2Languages not found");
                return;
            }
            List<List<string>> rows = ParseCsv(asset.text);
            if (rows.Count == 0) return;
            for (int i = 1; i < rows[0].Count; i++) languages.Add(rows[0][i].Trim());
            for (int r = 1; r < rows.Count; r++)
            {
                List<string> row = rows[r];
                if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
                var values = new string[languages.Count];
                for (int i = 0; i < values.Length; i++) values[i] = i + 1 < row.Count ? row[i + 1] : "";
                terms[row[0]] = values;
            }
        }

        // RFC 4180: quoted fields may hold commas, doubled quotes and line breaks.
        static List<List<string>> ParseCsv(string text)
        {
            var rows = new List<List<string>>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false, any = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"') field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                    else quoted = false;
                    continue;
                }
                if (c == '"') { quoted = true; any = true; }
                else if (c == ',') { row.Add(field.ToString()); field.Clear(); any = true; }
                else if (c == '\r') { }
                else if (c == '\n')
                {
                    if (any || field.Length > 0) row.Add(field.ToString());
                    if (row.Count > 0) rows.Add(row);
                    row = new List<string>();
                    field.Clear();
                    any = false;
                }
                else { field.Append(c); any = true; }
            }
            if (any || field.Length > 0) row.Add(field.ToString());
            if (row.Count > 0) rows.Add(row);
            return rows;
        }

        static int IndexOf(string language)
        {
            Load();
            if (language == null) return -1;
            return languages.FindIndex(l => string.Equals(l, language.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        public static bool HasLanguage(string language)
        {
            return IndexOf(language) >= 0;
        }

        // The first language of the CSV until one is set; an unknown language is ignored.
        public static string CurrentLanguage
        {
            get
            {
                Load();
                if (currentLanguage == null) currentLanguage = languages.Count > 0 ? languages[0] : "";
                return currentLanguage;
            }
            set
            {
                int i = IndexOf(value);
                if (i < 0)
                {
                    Debug.LogWarning("I2 Localization: language '" + value + "' not found");
                    return;
                }
                if (languages[i] == CurrentLanguage) return;
                currentLanguage = languages[i];
                foreach (Localize loc in UnityEngine.Object.FindObjectsOfType<Localize>())
                    loc.OnLocalize(true);
            }
        }

        // The current language's text; an empty cell falls back to the first language, a missing row to the key.
        public static string GetTermTranslation(string Term)
        {
            if (string.IsNullOrEmpty(Term)) return Term;
            Load();
            string[] values;
            if (!terms.TryGetValue(Term, out values)) return Term;
            int i = IndexOf(CurrentLanguage);
            if (i >= 0 && !string.IsNullOrEmpty(values[i])) return values[i];
            if (values.Length > 0 && !string.IsNullOrEmpty(values[0])) return values[0];
            return Term;
        }
    }
}
