/*
 * Binds a Dropdown's selected index to a stored int. Start subscribes to changes, selects the
 * stored index and raises the loaded event. After that, each selection is saved.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Evergreen.Interaction.PlayerPrefStorageSys.UI
{
    [RequireComponent(typeof(Dropdown))]
    public class DropDownPlayerPref : PlayerPrefMediator, ILoadedValueSource<int>
    {
        public int LoadedValue => LoadIntValue();

        private Dropdown dropDown;

        private void Start()
        {
            dropDown = GetComponent<Dropdown>();
            dropDown.onValueChanged.AddListener(OnValueChanged);
            // The listener is already attached, so if this changes the index, the loaded value is
            // saved straight back and OnValueSaved fires.
            dropDown.value = LoadIntValue();
            InvokeOnValueLoaded();
        }

        private void OnValueChanged(int value)
        {
            SaveIntValue(value);
        }

        private void OnDestroy()
        {
            // dropDown is still null if Start never ran.
            dropDown?.onValueChanged.RemoveListener(OnValueChanged);
        }
    }
}
