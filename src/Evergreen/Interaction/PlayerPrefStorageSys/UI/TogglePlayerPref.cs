/*
 * Binds a Toggle to a stored flag held as 1 or 0. Start subscribes to changes, sets the toggle
 * from storage and raises the loaded event. After that, each change is saved.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Evergreen.Interaction.PlayerPrefStorageSys.UI
{
    [RequireComponent(typeof(Toggle))]
    public class TogglePlayerPref : PlayerPrefMediator, ILoadedValueSource<bool>
    {
        public bool LoadedValue => LoadBoolValue();

        private Toggle toggle;

        private void Start()
        {
            toggle = GetComponent<Toggle>();
            toggle.onValueChanged.AddListener(OnValueChanged);
            toggle.isOn = LoadedValue;
            InvokeOnValueLoaded();
        }

        private void OnValueChanged(bool value)
        {
            // Written as 1 or 0, the only values LoadBoolValue reads without logging an error.
            SaveIntValue(value ? 1 : 0);
        }

        private void OnDestroy()
        {
            toggle?.onValueChanged.RemoveListener(OnValueChanged);
        }
    }
}
