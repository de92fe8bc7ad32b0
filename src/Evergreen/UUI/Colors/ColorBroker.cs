using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Evergreen.UUI.Colors
{
    /// <summary>
    /// A colour theme: a colour for each ColorKey. The active theme is handed to every live tweaker.
    /// </summary>
    public class ColorBroker : ScriptableObject
    {
        [Serializable]
        private class KeyColor
        {
            public string key;
            public Color color;
        }

        private static ColorBroker active;

        internal static event Action<ColorBroker> OnActivated;

        [SerializeField]
        private List<KeyColor> colors = new List<KeyColor>();

        public Color this[ColorKey key] => colors.First(entry => entry.key == key.name).color;

        public static ColorBroker GetActive()
        {
            return active;
        }

        public void SetActive()
        {
            active = this;
            OnActivated?.Invoke(this);
        }
    }
}
