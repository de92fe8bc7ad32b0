using System.Collections.Generic;
using UnityEngine;

namespace Evergreen.UUI.Colors
{
    /// <summary>
    /// Takes the active theme when it wakes and every theme made active while it lives.
    /// </summary>
    public abstract class ColorTweaker<T> : MonoBehaviour where T : ColorTweaker<T>
    {
        public abstract void UpdateColors(ColorBroker manager);

        public abstract void UpdateColor(ColorKey key, Color color);

        public abstract IEnumerable<ColorKey> GetKeys();

        private void Awake()
        {
            ColorBroker.OnActivated += UpdateColors;
            if (ColorBroker.GetActive() != null)
            {
                UpdateColors(ColorBroker.GetActive());
            }
        }

        private void OnDestroy()
        {
            ColorBroker.OnActivated -= UpdateColors;
        }
    }
}
