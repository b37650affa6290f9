using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Bellaria.Localization
{
    /// <summary>
    /// Localized texts by key. Each language is a JSON object of key and text in
    /// Resources/Languages/&lt;language&gt;.json. The first use loads the language saved by
    /// ChangeLanguage, else the device's language when it is shipped, else English.
    /// </summary>
    public static class BellariaLanguageManager
    {
        private const string LANGUAGE_FOLDER = "Languages/";
        private const string LANGUAGE_KEY = "LANGUAGE";
        private const string DEFAULT_LANGUAGE = "en";

        private static readonly Dictionary<SystemLanguage, string> systemLanguages = new Dictionary<SystemLanguage, string>()
        {
            { SystemLanguage.English, "en" },
            { SystemLanguage.German, "de" }
        };

        private static Dictionary<string, string> texts;
        private static string currentLanguage;

        public static string CurrentLanguage
        {
            get
            {
                LoadIfNeeded();
                return currentLanguage;
            }
        }

        /// <summary>
        /// A key the language lacks gives the key itself.
        /// </summary>
        public static string GetText(string key)
        {
            LoadIfNeeded();
            string text;
            if (!texts.TryGetValue(key, out text))
            {
                Debug.LogWarning("No text for " + key + " in " + currentLanguage);
                return key;
            }
            return text;
        }

        /// <summary>
        /// The text with the arguments put into its {0}, {1}... places.
        /// </summary>
        public static string GetText(string key, object[] args)
        {
            return string.Format(GetText(key), args);
        }

        /// <summary>
        /// Switches to the language and saves the choice. A language without a file keeps the
        /// current one.
        /// </summary>
        public static void ChangeLanguage(string language)
        {
            TextAsset file = Resources.Load<TextAsset>(LANGUAGE_FOLDER + language);
            if (file == null)
            {
                Debug.LogError("No texts for language " + language);
                return;
            }
            texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(file.text);
            currentLanguage = language;
            PlayerPrefs.SetString(LANGUAGE_KEY, language);
        }

        private static void LoadIfNeeded()
        {
            if (texts != null)
            {
                return;
            }
            string language = PlayerPrefs.GetString(LANGUAGE_KEY);
            if (string.IsNullOrEmpty(language) && !systemLanguages.TryGetValue(Application.systemLanguage, out language))
            {
                language = DEFAULT_LANGUAGE;
            }
            ChangeLanguage(language);
        }
    }
}
