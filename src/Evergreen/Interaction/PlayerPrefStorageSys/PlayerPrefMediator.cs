/*
 * Base for components that store one value under the key of an assigned PlayerPrefKey asset. Awake
 * caches the key string. The protected Save methods write to PlayerPrefs and raise OnValueSaved.
 * The Load methods read with a fallback taken from DefaultsStorage.Instance. Subclasses call
 * InvokeOnValueLoaded after applying a loaded value.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Evergreen.Interaction.PlayerPrefStorageSys.DefaultsManagement;

namespace Evergreen.Interaction.PlayerPrefStorageSys
{
    [DisallowMultipleComponent]
    public class PlayerPrefMediator : MonoBehaviour, IPlayerPrefKeyAssociate
    {
        public PlayerPrefKey Key => playerPrefKey;

        [SerializeField]
        private UnityEvent OnValueLoaded;
        [SerializeField]
        private UnityEvent OnValueSaved;
        [SerializeField]
        private PlayerPrefKey playerPrefKey;
        private string ppKey;

        protected void Awake()
        {
            // Every Save and Load uses this cached string, so Awake must run before any of them,
            // and playerPrefKey must be assigned.
            ppKey = playerPrefKey.Key;
        }
        protected void SaveIntValue(int value)
        {
            PlayerPrefs.SetInt(ppKey, value);
            OnValueSaved.Invoke();
        }

        protected void SaveFloatValue(float value)
        {
            PlayerPrefs.SetFloat(ppKey, value);
            OnValueSaved.Invoke();
        }

        protected void SaveStringValue(string value)
        {
            PlayerPrefs.SetString(ppKey, value);
            OnValueSaved.Invoke();
        }


        protected bool LoadBoolValue()
        {

            // Bools are stored as ints. The fallback is the int default, which needs
            // DefaultsStorage.Instance to be non-null.
            int loadedInt = PlayerPrefs.GetInt(ppKey, DefaultsStorage.Instance.GetIntDefault(playerPrefKey));
            bool load = false;
            // A stored 1 gives true and 0 gives false. Any other value, such as 2, logs an error
            // and gives false.
            if (loadedInt == 1)
            {
                load = true;
            }
            else if (loadedInt != 0)
            {
                Debug.LogError("Loaded Value from PlayerPref differs from 0 or 1", this);
            }
            return load;
        }

        protected int LoadIntValue()
        {
            return PlayerPrefs.GetInt(ppKey, DefaultsStorage.Instance.GetIntDefault(playerPrefKey));
        }

        protected float LoadFloatValue()
        {
            return PlayerPrefs.GetFloat(ppKey, DefaultsStorage.Instance.GetFloatDefault(playerPrefKey));
        }

        protected string LoadStringValue()
        {
            return PlayerPrefs.GetString(ppKey, DefaultsStorage.Instance.GetStringDefault(playerPrefKey));
        }

        protected void InvokeOnValueLoaded()
        {
            OnValueLoaded.Invoke();
        }
    }
}
