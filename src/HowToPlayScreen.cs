/*
 * Each time the screen opens, scrolls the instructions back to the top (normalized position 1).
 */
using UnityEngine;
using UnityEngine.UI;

public class HowToPlayScreen : FullScreen
{
    [SerializeField]
    private ScrollRect scrollView;

    public override void Init()
    {
        scrollView.verticalNormalizedPosition = 1f;
    }
}
