/*
 * Shows its object only when both its orientation and screen-type filters match the current
 * screen, where Any matches everything.
 */
using UnityEngine;

public class ScreenDependancy : MonoBehaviour
{
    public Orientation orientation = Orientation.Any;
    public ScreenType screenType = ScreenType.Any;

    public virtual void UpdateVisibility()
    {
        this.gameObject.SetActive(
            (orientation == Orientation.Any || orientation == OrientationManager.currentOrientation)
            && (screenType == ScreenType.Any || OrientationManager.screenType == screenType)
        );
    }
}
