// Stand-in for SmartLocalization's LanguageManager, written from the game's calls: it reads the
// game's tables from Resources/Localization/<code> (lines "KEY=text", "\n" for a line break) and
// starts in English.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace SmartLocalization
{
    /// <summary>
    /// This is a plain class, while SmartLocalization's LanguageManager is a MonoBehaviour whose
    /// Instance creates its own GameObject and keeps it across scene loads.
    /// </summary>
    public class LanguageManager
    {
        static LanguageManager instance;
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LanguageManager();
                    instance.ChangeLanguage("en");
                }
                return instance;
            }
        }

        static TextAsset Table(string code)
        {
            return string.IsNullOrEmpty(code) ? null : Resources.Load<TextAsset>("Localization/" + code);
        }

        public string GetSupportedSystemLanguageCode()
        {
            string code = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            return IsLanguageSupported(code) ? code : "";
        }

        public bool IsLanguageSupported(string code) { return Table(code) != null; }

        public void ChangeLanguage(string code)
        {
            TextAsset table = Table(code);
            if (table == null) return;
            texts.Clear();
            foreach (string line in table.text.Split('\n'))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) texts[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).TrimEnd('\r').Replace("\\n", "\n");
            }
        }

        public string GetTextValue(string key)
        {
            return key != null && texts.TryGetValue(key, out string text) ? text : null;
        }
    }
}
