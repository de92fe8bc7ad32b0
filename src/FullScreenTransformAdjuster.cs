/*
 * Computes the open and closed positions of a sliding background and sets the top inset of its
 * content container. Closed is the background shifted left by the width of the GameManager's
 * RectTransform, placing it off to the left; open is its anchored x at zero. Both positions are
 * read back as localPosition so the panels can tween between them.
 */
using UnityEngine;

using Evergreen.i18n;
using Sudoku;

public class FullScreenTransformAdjuster : TransformAdjuster
{
    [SerializeField]
    private RectTransform background;

    [SerializeField]
    private RectTransform container;

    public Vector3 BackgroundOpened { get; private set; }
    public Vector3 BackgroundClosed { get; private set; }

    public override void Init(Orientation orientation, ScreenType screenType)
    {
        base.Init(orientation, screenType);

        if (orientation == Orientation.Portrait && screenType == ScreenType.Mobile2x1)
        {
            background.anchoredPosition = new Vector2(-GameManager.Instance.GetComponent<RectTransform>().sizeDelta.x, background.anchoredPosition.y);
            BackgroundClosed = background.transform.localPosition;
            background.anchoredPosition = new Vector2(0, background.anchoredPosition.y);
            // After Init the background is left sitting at the open position.
            BackgroundOpened = background.transform.localPosition;

            // Portrait 2:1 screens get a 145-unit top inset; every other orientation and screen
            // type gets 25.
            container.offsetMax = new Vector2(container.offsetMax.x, -145);
        }
        else
        {
            background.anchoredPosition = new Vector2(-GameManager.Instance.GetComponent<RectTransform>().sizeDelta.x, background.anchoredPosition.y);
            BackgroundClosed = background.transform.localPosition;
            background.anchoredPosition = new Vector2(0, background.anchoredPosition.y);
            BackgroundOpened = background.transform.localPosition;

            container.offsetMax = new Vector2(container.offsetMax.x, -25);
        }
    }
}
