/*
 * Draws an on/off switch: a background image coloured ActiveUi or DisabledUi and a foreground mark
 * placed at one of two marker positions. Changes through IsOn animate and raise onValueChanged,
 * while Init sets the state silently.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Sudoku
{
    public class SettingsButton : MonoBehaviour
    {
        private const float ANIMATION_TIME = 0.25f;

        public event Action<bool> onValueChanged;
        [SerializeField]
        private Image markBackground;

        [SerializeField]
        private Image markForeground;

        [SerializeField]
        private Transform onTransform;

        [SerializeField]
        private Transform offTransform;

        private bool isOn;

        public bool IsOn
        {
            get => isOn;
            
            // Animates and raises the event on every assignment, even when the value is unchanged.
            set
            {
                isOn = value;
                SetValue();

                onValueChanged?.Invoke(isOn);
            }
        }

        /// <summary>
        /// Writes the field directly, so there is no event and no animation.
        /// </summary>
        public void Init(bool isOn)
        {
            this.isOn = isOn;
            SetValue(false);
        }

        public void OnClick()
        {
            IsOn = !IsOn;
        }

        private void SetValue(bool animated = true)
        {
            if (animated)
            {
                iTween.ColorTo(markBackground.gameObject, iTween.Hash("color", isOn ? UIDesignHelper.ActiveUi : UIDesignHelper.DisabledUi, "time", ANIMATION_TIME, "includechildren", false));
                // The markers' local positions become the mark's local position, so they line up
                // only when they share the mark's parent.
                iTween.MoveTo(markForeground.gameObject, iTween.Hash("position", isOn ? onTransform.localPosition : offTransform.localPosition, "islocal", true, "time", ANIMATION_TIME));
            }
            else
            {
                markBackground.color = isOn ? UIDesignHelper.ActiveUi : UIDesignHelper.DisabledUi;
                markForeground.transform.localPosition = isOn ? onTransform.localPosition : offTransform.localPosition;
            }
        }
    }
}
