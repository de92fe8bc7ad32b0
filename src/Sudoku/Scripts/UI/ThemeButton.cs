/*
 * Ties a button to one ColorBroker theme: a click makes that broker active, and the outline shows
 * the selected colour while it is the active one and the default colour otherwise. Both colours
 * arrive through the ColorTweaker overrides, matched against the two keys GetKeys reports.
 */
using Evergreen.UUI.Colors;
using UnityEngine;
using UnityEngine.UI;

namespace Sudoku.Scripts.UI
{
    [RequireComponent(typeof(Button))]
    public class ThemeButton : ColorTweaker<ThemeButton>
    {
        [SerializeField]
        private Image outlineImage;

        [SerializeField]
        private ColorBroker theme;

        [SerializeField]
        private ColorKey selectedColorKey;

        [SerializeField]
        private ColorKey defaultColorKey;

        private Color defaultColor;
        private Color selectedColor;

        private void OnEnable()
        {
            // Added on enable and removed on disable, so re-enabling does not stack listeners.
            GetComponent<Button>().onClick.AddListener(SetTheme);
        }

        private void OnDisable()
        {
            GetComponent<Button>().onClick.RemoveListener(SetTheme);
        }

        private void SetTheme()
        {
            theme.SetActive();
        }

        private void UpdateOutlineColor()
        {
            outlineImage.color = ColorBroker.GetActive() == theme ? selectedColor : defaultColor;
        }

        public override void UpdateColors(ColorBroker manager)
        {
            defaultColor = manager[defaultColorKey];
            selectedColor = manager[selectedColorKey];
            UpdateOutlineColor();
        }

        /// <summary>
        /// Keys match by reference; an unrelated key changes neither colour but still re-checks the
        /// outline against the active broker.
        /// </summary>
        public override void UpdateColor(ColorKey key, Color color)
        {
            if (ReferenceEquals(defaultColorKey, key))
            {
                defaultColor = color;
            }
            else if (ReferenceEquals(selectedColorKey, key))
            {
                selectedColor = color;
            }
            UpdateOutlineColor();
        }

        public override System.Collections.Generic.IEnumerable<ColorKey> GetKeys()
        {
            return new[] { defaultColorKey, selectedColorKey };
        }
    }
}
