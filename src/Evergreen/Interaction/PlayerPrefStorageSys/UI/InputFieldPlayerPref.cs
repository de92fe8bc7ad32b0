/*
 * Binds an InputField's text to a stored string. Start subscribes to changes, fills the field from
 * storage and raises the loaded event. After that, every edit is saved.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Evergreen.Interaction.PlayerPrefStorageSys.UI
{
    [RequireComponent(typeof(InputField))]
    public class InputFieldPlayerPref : PlayerPrefMediator, ILoadedValueSource<string>
    {
        public string LoadedValue => LoadStringValue();

        private InputField inputField;

        private void Start()
        {
            inputField = GetComponent<InputField>();
            inputField.onValueChanged.AddListener(OnValueChanged);
            // The listener is already attached, so if the text differs, the loaded text is saved
            // straight back.
            inputField.text = LoadedValue;
            InvokeOnValueLoaded();
        }

        private void OnValueChanged(string value)
        {
            SaveStringValue(value);
        }

        private void OnDestroy()
        {
            // inputField is still null if Start never ran.
            inputField?.onValueChanged.RemoveListener(OnValueChanged);
        }
    }
}
