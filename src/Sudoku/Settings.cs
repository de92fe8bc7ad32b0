/*
 * Exposes the game's on/off options as static booleans kept in PlayerPrefs as 1 or 0. The Settings
 * asset found in Resources only supplies the PlayerPrefKey objects whose DefaultsStorage values
 * apply while nothing has been saved.
 */
using System;
using Evergreen.Interaction.PlayerPrefStorageSys;
using Evergreen.Interaction.PlayerPrefStorageSys.DefaultsManagement;
using UnityEngine;

namespace Sudoku
{
    [CreateAssetMenu(fileName = "Settings", menuName = "Configs/Settings")]
    public class Settings : ScriptableObject
    {
        private static Settings settings;

        /// <summary>
        /// Starts as FindSettings; once an asset is found it is swapped for a lambda that returns
        /// the cached asset, so Resources are searched only until one is found.
        /// </summary>
        private static Func<Settings> getSettings = FindSettings;

        [SerializeField]
        private PlayerPrefKey timedKey;

        [SerializeField]
        private PlayerPrefKey errorLimitKey;

        [SerializeField]
        private PlayerPrefKey autofillKey;

        [SerializeField]
        private PlayerPrefKey autoclearKey;

        [SerializeField]
        private PlayerPrefKey autocheckKey;

        [SerializeField]
        private PlayerPrefKey leftHandedKey;

        [SerializeField]
        private PlayerPrefKey soundKey;
        
        private static Settings FindSettings()
        {
            
            // An empty path loads Settings assets from every Resources folder, and only the first
            // one is used when several exist.
            var configsList = Resources.LoadAll<Settings>(string.Empty);
            if (configsList.Length > 0)
            {
                settings = configsList[0];
                getSettings = () => settings;

                return settings;
            }

            // The delegate still points at FindSettings, so the next access searches again.
            Debug.LogError("No Settings found, returning null value");
            return null;
        }

        public static bool Timed
        {
            // The default argument is evaluated on every read, even when a value is saved; any
            // stored number other than 1 reads as false.
            get => PlayerPrefs.GetInt("Timed", DefaultsStorage.Instance.GetIntDefault(getSettings().timedKey)) == 1;
            set => PlayerPrefs.SetInt("Timed", value ? 1 : 0);
        }
        
        public static bool ErrorsLimit 
        {
            get => PlayerPrefs.GetInt("ErrorsLimit", DefaultsStorage.Instance.GetIntDefault(getSettings().errorLimitKey)) == 1;
            set => PlayerPrefs.SetInt("ErrorsLimit", value ? 1 : 0);
        }

        public static bool AutoFill
        {
            get => PlayerPrefs.GetInt("AutoFill", DefaultsStorage.Instance.GetIntDefault(getSettings().autofillKey)) == 1;
            set => PlayerPrefs.SetInt("AutoFill", value ? 1 : 0);
        }

        public static bool AutoClear
        {
            get => PlayerPrefs.GetInt("AutoClear", DefaultsStorage.Instance.GetIntDefault(getSettings().autoclearKey)) == 1;
            set => PlayerPrefs.SetInt("AutoClear", value ? 1 : 0);
        }

        public static bool AutoCheck
        {
            get => PlayerPrefs.GetInt("AutoCheck", DefaultsStorage.Instance.GetIntDefault(getSettings().autocheckKey)) == 1;
            set => PlayerPrefs.SetInt("AutoCheck", value ? 1 : 0);
        }
        
        public static bool LeftHanded
        {
            get => PlayerPrefs.GetInt("LeftHanded", DefaultsStorage.Instance.GetIntDefault(getSettings().leftHandedKey)) == 1;
            set => PlayerPrefs.SetInt("LeftHanded", value ? 1 : 0);
        }

        public static bool Sound
        {
            get => PlayerPrefs.GetInt("Sound", DefaultsStorage.Instance.GetIntDefault(getSettings().soundKey)) == 1;
            set => PlayerPrefs.SetInt("Sound", value ? 1 : 0);
        }
    }
}
