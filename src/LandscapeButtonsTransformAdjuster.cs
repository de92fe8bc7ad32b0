/*
 * Sizes and places the landscape button panel in the space beside the board, on the side opposite
 * the board according to Settings.LeftHanded; in portrait it does nothing.
 */
using Sudoku;
using UnityEngine;
using UnityEngine.UI;

public class LandscapeButtonsTransformAdjuster : TransformAdjuster
{
	public override void Init(Orientation orientation, ScreenType screenType)
	{
		// Width minus height in pixels, converted to local units by dividing by the GameManager's
		// x scale: a 1920x1080 screen at scale 1 gives 840.
		var screenDifference = (Screen.width - Screen.height) / GameManager.Instance.transform.localScale.x;
		
		
		if (orientation == Orientation.Landscape)
		{
			// Anchored at the vertical middle of the right edge, or of the left edge when
			// left-handed.
			rectTransform.anchorMin = new Vector2(Settings.LeftHanded ? 0 : 1, 0.5f);
			rectTransform.anchorMax = new Vector2(Settings.LeftHanded ? 0 : 1, 0.5f);

			switch (screenType)
			{
				case ScreenType.Mobile16x9:
				case ScreenType.Mobile16x10:
					rectTransform.sizeDelta = new Vector2(screenDifference-5, rectTransform.sizeDelta.y);
					// With a difference of 840 the panel is 835 wide and its centre sits 422.5 in
					// from the anchored edge, which leaves 5 units at that edge.
					rectTransform.anchoredPosition = new Vector2(Settings.LeftHanded ? rectTransform.sizeDelta.x/2+5 : -(rectTransform.sizeDelta.x/2+5),
								rectTransform.anchoredPosition.y);
					break;
				case ScreenType.Mobile2x1:
					rectTransform.sizeDelta = new Vector2(screenDifference-270, rectTransform.sizeDelta.y);
					rectTransform.anchoredPosition = new Vector2(Settings.LeftHanded ? screenDifference/2 : -screenDifference/2, rectTransform.anchoredPosition.y);
					break;
				default:
					// Tablets and other types use a fixed 800-wide panel placed 420 in from the
					// edge.
					rectTransform.sizeDelta = new Vector2(800, rectTransform.sizeDelta.y);
					rectTransform.anchoredPosition = new Vector2(Settings.LeftHanded ? 420 : -420, rectTransform.anchoredPosition.y);
					break;
			}
		}
	}
}
