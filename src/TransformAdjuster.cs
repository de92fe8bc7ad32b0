using UnityEngine;

/// <summary>
/// Lays its object out for the orientation and screen type that OrientationManager hands it.
/// </summary>
public abstract class TransformAdjuster : MonoBehaviour
{
    private Orientation orientation;

    private ScreenType screenType;

    protected RectTransform rectTransform => (RectTransform)transform;

    /// <summary>
    /// Remembers what it was given, so ReInit can lay out again.
    /// </summary>
    public virtual void Init(Orientation orientation, ScreenType screenType)
    {
        this.orientation = orientation;
        this.screenType = screenType;
    }

    public void ReInit()
    {
        Init(orientation, screenType);
    }
}
