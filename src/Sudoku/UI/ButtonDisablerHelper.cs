/*
 * Adds a Disable extension to Button that greys it out or restores it and sets its interactable
 * flag to match.
 */
using UnityEngine.UI;

namespace Sudoku.UI
{
    public static class ButtonDisablerHelper
    {
        public static void Disable(this Button button, bool disable = true)
        {
            var disabler = button.GetComponent<ButtonDisabler>();

            if (disabler != null)
            {
                disabler.Disable(disable);
            }
            else
            {
                // Without a ButtonDisabler, every Graphic on the button and its children is
                // recoloured, so re-enabling sets them all to NormalGrey.
                var graphics = button.transform.GetComponentsInChildren<Graphic>();
                foreach (var graphic in graphics)
                {
                    graphic.color = disable ? UIDesignHelper.DisabledUi : UIDesignHelper.NormalGrey;
                }
            }

            button.interactable = !disable;
        }
    }
}
