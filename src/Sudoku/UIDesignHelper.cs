/*
 * Holds the UI palette in static fields so any code can read colours without a reference to a
 * scene object. A ColorTweaker instance receives a full palette in UpdateColors or one colour in
 * UpdateColor, writes it into the statics and raises ColorsUpdated so listeners such as Notes can
 * recolour. Until the first update the statics hold the Unity colours declared here. Because the
 * fields are static, every instance writes the same shared palette and the last update wins.
 */
using Evergreen.UUI.Colors;
using UnityEngine;
using UnityEngine.Events;

namespace Sudoku
{
    public class UIDesignHelper : ColorTweaker<UIDesignHelper>
    {
        /// <summary>
        /// Each key feeds the static field of the same name in UpdateColors, UpdateColor and
        /// GetKeys, so adding a colour means touching all three.
        /// </summary>
        [SerializeField]
        private ColorKey wrongTextKey;

        [SerializeField]
        private ColorKey normalGreyKey;

        [SerializeField]
        private ColorKey activeUiKey;

        [SerializeField]
        private ColorKey disabledUiKey;

        [SerializeField]
        private ColorKey backgroundKey;

        [SerializeField]
        private ColorKey highlightTextKey;

        [SerializeField]
        private ColorKey normalTextKey;

        [SerializeField]
        private ColorKey highlightCellKey;

        [SerializeField]
        private ColorKey normalCellKey;

        [SerializeField]
        private ColorKey selectCellKey;

        [SerializeField]
        private ColorKey selectCellTextKey;

        [SerializeField]
        private ColorKey selectCellTextOutlineKey;

        /// <summary>
        /// Fallback colours, used only until a broker first pushes its values.
        /// </summary>
        private static Color wrongText = Color.red;

        private static Color normalGrey = Color.gray;

        private static Color activeUi = Color.green;

        private static Color disabledUi = Color.grey;

        private static Color background = Color.white;

        private static Color highlightText = Color.red;

        private static Color normalText = Color.black;

        private static Color highlightCell = Color.yellow;

        private static Color normalCell = Color.white;

        private static Color selectCell = Color.green;

        private static Color selectCellText = Color.blue;

        private static Color selectCellTextOutline = Color.blue;

        /// <summary>
        /// Has no key, so theme changes never alter it; Notes uses it for Disabled and Hidden
        /// marks.
        /// </summary>
        private static readonly Color invisible = new Color(0, 0, 0, 0.004f);

        /// <summary>
        /// Static and never cleared here, so each listener stays registered until it removes
        /// itself, as Notes does in OnDisable.
        /// </summary>
        public static readonly UnityEvent ColorsUpdated = new UnityEvent();

        /// <summary>
        /// Reads Settings.AutoCheck on every access, and with it off returns ActiveUi instead of
        /// the wrong-text colour.
        /// </summary>
        public static Color WrongText => Settings.AutoCheck ? wrongText : ActiveUi;

        public static Color NormalGrey => normalGrey;
        
        public static Color ActiveUi => activeUi;

        public static Color DisabledUi => disabledUi;

        public static Color Background => background;

        public static Color HighlightText => highlightText;

        public static Color NormalText => normalText;

        public static Color HighlightCell => highlightCell;

        public static Color NormalCell => normalCell;

        public static Color SelectCell => selectCell;

        public static Color SelectCellText => selectCellText;

        public static Color SelectCellTextOutline => selectCellTextOutline;

        public static Color Invisible => invisible;
        
        /// <summary>
        /// Replaces all twelve colours, then raises ColorsUpdated once.
        /// </summary>
        public override void UpdateColors(ColorBroker manager)
        {
            wrongText = manager[wrongTextKey];
            normalGrey = manager[normalGreyKey];
            activeUi = manager[activeUiKey];
            disabledUi = manager[disabledUiKey];
            background = manager[backgroundKey];
            highlightText = manager[highlightTextKey];
            normalText = manager[normalTextKey];
            highlightCell = manager[highlightCellKey];
            normalCell = manager[normalCellKey];
            selectCell = manager[selectCellKey];
            selectCellText = manager[selectCellTextKey];
            selectCellTextOutline = manager[selectCellTextOutlineKey];
            ColorsUpdated.Invoke();
        }

        /// <summary>
        /// Keys match by reference; an unknown key changes no colour, but ColorsUpdated is still
        /// raised.
        /// </summary>
        public override void UpdateColor(ColorKey key, Color color)
        {
            if (ReferenceEquals(key, wrongTextKey))
            {
                wrongText = color;
            }
            else if (ReferenceEquals(key, normalGreyKey))
            {
                normalGrey = color;
            }
            else if (ReferenceEquals(key, activeUiKey))
            {
                activeUi = color;
            }
            else if (ReferenceEquals(key, disabledUiKey))
            {
                disabledUi = color;
            }
            else if(ReferenceEquals(key, backgroundKey))
            {
                background = color;
            }
            else if(ReferenceEquals(key, highlightTextKey))
            {
                highlightText = color;
            }
            else if(ReferenceEquals(key, normalTextKey))
            {
                normalText = color;
            }
            else if(ReferenceEquals(key, highlightCellKey))
            {
                highlightCell = color;
            }
            else if(ReferenceEquals(key, normalCellKey))
            {
                normalCell = color;
            }
            else if(ReferenceEquals(key, selectCellKey))
            {
                selectCell = color;
            }
            else if(ReferenceEquals(key, selectCellTextKey))
            {
                selectCellText = color;
            }
            else if(ReferenceEquals(key, selectCellTextOutlineKey))
            {
                selectCellTextOutline = color;
            }
            ColorsUpdated.Invoke();
        }

        /// <summary>
        /// Reports all twelve keys this component reads.
        /// </summary>
        public override System.Collections.Generic.IEnumerable<ColorKey> GetKeys()
        {
            return new[]
            {
                wrongTextKey,
                normalGreyKey,
                activeUiKey,
                disabledUiKey,
                backgroundKey,
                highlightTextKey,
                highlightCellKey,
                normalCellKey,
                selectCellKey,
                normalTextKey,
                selectCellTextKey,
                selectCellTextOutlineKey
            };
        }
    }
}
