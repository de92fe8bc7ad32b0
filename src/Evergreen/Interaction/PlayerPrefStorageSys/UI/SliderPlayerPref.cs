/*
 * Binds a Slider's value to a stored float. Start subscribes to changes, sets the slider from
 * storage and raises the loaded event. After that, each move is saved.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Evergreen.Interaction.PlayerPrefStorageSys.UI
{
    [RequireComponent(typeof(Slider))]
    public class SliderPlayerPref : PlayerPrefMediator, ILoadedValueSource<float>
    {
        public float LoadedValue => LoadFloatValue();

        private Slider slider;

        private void Start()
        {
            slider = GetComponent<Slider>();
            slider.onValueChanged.AddListener(OnValueChanged);
            // The Slider clamps this to its range. If the value changes, the listener saves it
            // straight back.
            slider.value = LoadedValue;
            InvokeOnValueLoaded();
        }

        private void OnValueChanged(float value)
        {
            SaveFloatValue(value);
        }

        private void OnDestroy()
        {
            // slider is still null if Start never ran.
            slider?.onValueChanged.RemoveListener(OnValueChanged);
        }
    }
}
