/*
 * Positions and sizes the board's RectTransform for the given orientation and screen type by
 * setting the AspectRatioFitter mode, the anchors, the insets and the offset from the anchor. In
 * portrait the board is pinned across the top and its width drives its height. In landscape its
 * height drives its width and it is pushed to one side, chosen by Settings.LeftHanded.
 */
using System;
using Sudoku;
using UnityEngine;
using UnityEngine.UI;

public class BoardTransformAdjuster : TransformAdjuster
{
	public override void Init(Orientation orientation, ScreenType screenType)
	{
		// Portrait anchors span the full top edge, so the offsets set below act as left and right
		// insets, and the board sits 170 units below the top.
		if (orientation == Orientation.Portrait)
		{
			GetComponent<AspectRatioFitter>().aspectMode = AspectRatioFitter.AspectMode.WidthControlsHeight;

			rectTransform.anchorMin = new Vector2(0, 1);
			rectTransform.anchorMax = new Vector2(1, 1);
			rectTransform.anchoredPosition = Vector2.down * 170;

			// Phones keep 10 units on each side and tablets keep 150; Mobile2x1 also moves the
			// board down to 300. Any leaves the defaults, and any value without a case throws.
			switch (screenType)
			{
				case ScreenType.Mobile16x9:
					rectTransform.offsetMin = new Vector2(10f, rectTransform.offsetMin.y);
					rectTransform.offsetMax = new Vector2(-10f, rectTransform.offsetMax.y);
					break;
				case ScreenType.Mobile16x10:
					rectTransform.offsetMin = new Vector2(10f, rectTransform.offsetMin.y);
					rectTransform.offsetMax = new Vector2(-10f, rectTransform.offsetMax.y);
					break;
				case ScreenType.Mobile2x1:
					rectTransform.offsetMin = new Vector2(10f, rectTransform.offsetMin.y);
					rectTransform.offsetMax = new Vector2(-10f, rectTransform.offsetMax.y);
					rectTransform.anchoredPosition = Vector2.down * 300;
					break;
				case ScreenType.Tablet:
					rectTransform.offsetMin = new Vector2(150f, rectTransform.offsetMin.y);
					rectTransform.offsetMax = new Vector2(-150f, rectTransform.offsetMax.y);
					break;
				case ScreenType.Any:
					break;
				default:
					throw new ArgumentOutOfRangeException(nameof(screenType), screenType, null);
			}
		}
		else if (orientation == Orientation.Landscape)
		{
			GetComponent<AspectRatioFitter>().aspectMode = AspectRatioFitter.AspectMode.HeightControlsWidth;

			// The anchor's x is 1 when left-handed and 0 otherwise, which ties the board to the
			// right or left edge.
			rectTransform.anchorMin = new Vector2(Settings.LeftHanded ? 1 : 0, 0);
			rectTransform.anchorMax = new Vector2(Settings.LeftHanded ? 1 : 0, 1);

			switch (screenType)
			{
				case ScreenType.Mobile16x9:
				case ScreenType.Mobile16x10:
					// Vertical insets are 5 units on phones and 175 on tablets; screen types with
					// no case keep only the anchors and aspect mode set above.
					rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, 5);
					rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, -5);

					rectTransform.anchorMin = new Vector2(0, 0);
					// The x offset is half the width plus a margin, which moves the board in from
					// its edge: with a sizeDelta.x of 1000 it is 505 right-handed and -505
					// left-handed. The margin is 5 here, 125 for Mobile2x1 and 20 for tablets.
					rectTransform.anchoredPosition = new Vector2(Settings.LeftHanded ? -(rectTransform.sizeDelta.x/2 + 5) : rectTransform.sizeDelta.x/2 + 5,
								rectTransform.anchoredPosition.y);
					break;
				case ScreenType.Mobile2x1:
					rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, 5);
					rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, -5);

					rectTransform.anchorMin = new Vector2(0, 0);
					rectTransform.anchoredPosition = new Vector2(
								Settings.LeftHanded ? -(rectTransform.sizeDelta.x/2 + 125) : rectTransform.sizeDelta.x/2 + 125, rectTransform.anchoredPosition.y);
					break;
				case ScreenType.Tablet:
					rectTransform.offsetMin = new Vector2(rectTransform.offsetMin.x, 175);
					rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, -175);

					rectTransform.anchorMin = new Vector2(0, 0);
					rectTransform.anchoredPosition = new Vector2(Settings.LeftHanded ? -(rectTransform.sizeDelta.x/2 + 20) : rectTransform.sizeDelta.x/2 + 20,
								rectTransform.anchoredPosition.y);
					break;
			}
		}
	}
}
