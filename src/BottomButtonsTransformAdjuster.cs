/*
 * Lays out the bottom button row for portrait screens only; in landscape Init changes nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottomButtonsTransformAdjuster : TransformAdjuster
{
	public override void Init(Orientation orientation, ScreenType screenType)
	{
		if (orientation == Orientation.Portrait)
		{
			// Phone types get 5-unit side insets, a fixed vertical position (-1900, or -1960 for
			// Mobile2x1) and full scale. Tablets get 95-unit insets, -1760 and a 0.9 scale. Types
			// with no case, such as Any, are left untouched.
			switch (screenType)
			{
				case ScreenType.Mobile16x9:
				case ScreenType.Mobile16x10:
					rectTransform.offsetMin = new Vector2(5f, rectTransform.offsetMin.y);
					rectTransform.offsetMax = new Vector2(-5f, rectTransform.offsetMax.y);
					rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, -1900);
					rectTransform.localScale = Vector3.one;
					break;
				case ScreenType.Mobile2x1:
					rectTransform.offsetMin = new Vector2(5f, rectTransform.offsetMin.y);
					rectTransform.offsetMax = new Vector2(-5f, rectTransform.offsetMax.y);
					rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, -1960);
					rectTransform.localScale = Vector3.one;
					break;
				case ScreenType.Tablet:
					rectTransform.offsetMin = new Vector2(95f, rectTransform.offsetMin.y);
					rectTransform.offsetMax = new Vector2(-95f, rectTransform.offsetMax.y);
					rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, -1760);
					rectTransform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
					break;
			}
		}
	}
}
