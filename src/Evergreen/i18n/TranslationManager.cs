using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Evergreen.i18n
{
    /// <summary>
    /// Serves the translations of Resources/Translations, a tab-separated table: a header row of
    /// "key" and the language codes, then a row per key. The current language is kept in PlayerPrefs.
    /// </summary>
    public static class TranslationManager
    {
        private const string LANGUAGE_KEY = "Language";

        private static string[] languages;

        private static Dictionary<string, string[]> translations;

        /// <summary>
        /// Raised after every enabled translatable has been updated, so handlers read new texts.
        /// </summary>
        public static event Action OnLanguageChanged;

        internal static event Action OnTranslationsChanged;

        private static string[] Languages
        {
            get
            {
                if (languages == null)
                {
                    var rows = Resources.Load<TextAsset>("Translations").text.Split('\n')
                        .Where(row => row.Trim().Length > 0)
                        .Select(row => row.TrimEnd('\r').Split('\t'))
                        .ToList();
                    translations = rows.Skip(1).ToDictionary(row => row[0], row => row.Skip(1).ToArray());
                    languages = rows[0].Skip(1).ToArray();
                }

                return languages;
            }
        }

        public static string CurrentLanguage
        {
            get => PlayerPrefs.GetString(LANGUAGE_KEY, Languages[0]);
            set
            {
                PlayerPrefs.SetString(LANGUAGE_KEY, value);
                OnTranslationsChanged?.Invoke();
                OnLanguageChanged?.Invoke();
            }
        }

        public static int GetLanguageIndex()
        {
            return Array.IndexOf(Languages, CurrentLanguage);
        }

        public static string Text(string key)
        {
            var index = GetLanguageIndex();
            return translations[key][index];
        }
    }
}
