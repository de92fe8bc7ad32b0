/*
 * Config asset that holds default string, int and float values keyed by PlayerPrefKey strings.
 * ValidateConfig copies the serialized entry lists into dictionaries. The Get methods read those
 * dictionaries and return null, 0 or 0f for keys that are missing. A static Instance comes from
 * Awake or ValidateConfig, or from a one-time search of loaded objects on first access.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using HUF.Utils.Configs.API;

namespace Evergreen.Interaction.PlayerPrefStorageSys.DefaultsManagement
{
    [CreateAssetMenu(fileName = "Defaults Storage", menuName = "Custom/Interaction/Defaults Storage")]
    public class DefaultsStorage : AbstractConfig
    {
        [Serializable]
        private class Entry<T>
        {
            public string key;
            public T value;
        }
        [Serializable]
        private class StringEntry : Entry<string> { }
        [Serializable]
        private class IntEntry : Entry<int> { }
        [Serializable]
        private class FloatEntry : Entry<float> { }

        [SerializeField]
        private List<StringEntry> stringEntries = new List<StringEntry>();
        [SerializeField]
        private List<IntEntry> intEntries = new List<IntEntry>();
        [SerializeField]
        private List<FloatEntry> floatEntries = new List<FloatEntry>();

        /// <summary>
        /// Dictionaries are not serialized by Unity. They stay empty, and every lookup returns the
        /// fallback, until ValidateConfig fills them.
        /// </summary>
        private readonly Dictionary<string, string> strings = new Dictionary<string, string>();
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private static DefaultsStorage instance;
        /// <summary>
        /// Once set, the getter never searches again, even when the search found nothing. Instance
        /// then stays null until Awake or ValidateConfig assigns it.
        /// </summary>
        private static bool triedLoad;

        public static DefaultsStorage Instance
        {
            get
            {
                if (triedLoad)
                {
                    return instance;
                }
                // FindObjectsOfTypeAll returns only objects already loaded in memory; the first
                // one found is used.
                instance = Resources.FindObjectsOfTypeAll<DefaultsStorage>().FirstOrDefault();
                triedLoad = true;
                return instance;
            }
            private set
            {
                // A null assignment leaves the current instance untouched.
                if (value == null)
                {
                    return;
                }
                instance = value;
                // The flag is static, so after any asset has validated, a newly assigned instance
                // is not validated here.
                if (!validated)
                {
                    instance.ValidateConfig();
                }
            }

        }

        /// <summary>
        /// Set only at the end of ValidateConfig, so it stays false if validation throws partway.
        /// </summary>
        private static bool validated;

        public override void ValidateConfig()
        {
            base.ValidateConfig();
            // Clearing first makes repeated validation rebuild the maps instead of failing on keys
            // added last time.
            strings.Clear();
            ints.Clear();
            floats.Clear();
            for (int i = 0; i < stringEntries.Count; i++)
            {
                var stringEntry = stringEntries[i];
                if (stringEntry != null)
                {
                    // Dictionary.Add throws on a duplicate or null key, which stops validation
                    // before validated and Instance are set. Null entries are skipped.
                    strings.Add(stringEntry.key, stringEntry.value);
                }
            }
            for (int i = 0; i < intEntries.Count; i++)
            {
                var intEntry = intEntries[i];

                if (intEntry != null)
                {
                    ints.Add(intEntry.key, intEntry.value);
                }
            }

            for (int i = 0; i < floatEntries.Count; i++)
            {
                var floatEntry = floatEntries[i];
                if (floatEntry != null)
                {
                    floats.Add(floatEntry.key, floatEntry.value);
                }
            }
            // Must come before the Instance assignment: with validated already true, the setter
            // does not call ValidateConfig again and recurse.
            validated = true;
            Instance = this;
        }
        public string GetStringDefault(PlayerPrefKey key)
        {
            if (!strings.ContainsKey(key.Key))
            {
                return null;
            }
            return strings[key.Key];
        }
        public int GetIntDefault(PlayerPrefKey key)
        {
            if (!ints.ContainsKey(key.Key))
            {
                // A missing key and a stored default of 0 give the same result.
                return 0;
            }
            return ints[key.Key];
        }
        public float GetFloatDefault(PlayerPrefKey key)
        {
            if (!floats.ContainsKey(key.Key))
            {
                return 0f;
            }
            return floats[key.Key];
        }

        private void Awake()
        {
            // Only the first asset to wake becomes the instance. It also marks the search as done,
            // so the getter returns it directly.
            if (instance == null)
            {
                Instance = this;
                triedLoad = true;
            }
        }

    }
}
