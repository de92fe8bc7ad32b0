/*
 * Sets every graphic in disablingGraphics to the disabled UI colour or back to normal grey; only
 * colour changes, not interactivity.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Sudoku;

public class ButtonDisabler : MonoBehaviour
{
    public List<Graphic> disablingGraphics;

    public void Disable(bool disable)
    {
        for (int i = 0; i < disablingGraphics.Count; i++)
        {
            disablingGraphics[i].color = (disable ? UIDesignHelper.DisabledUi : UIDesignHelper.NormalGrey);
        }
    }
}
