/*
 * Arranges the settings popup's background, its content container and the menu button for the
 * orientation and screen type. It also records the background's local positions for the closed and
 * opened states in BackgroundClosed and BackgroundOpened. Each state is captured by placing the
 * background at one x, reading transform.localPosition, then moving it to the mirrored x. In
 * landscape the popup and button follow Settings.LeftHanded; in portrait the popup slides in from
 * the left and the button sits at the top right.
 */
using Sudoku;
using UnityEngine;
using UnityEngine.UI;

		public class SettingsPopupTransformAdjuster : TransformAdjuster
		{
			/// <summary>
			/// Set only inside Init; each holds a localPosition, so it depends on the anchors in
			/// force when it was read.
			/// </summary>
			public Vector3 BackgroundOpened { get; private set; }
			public Vector3 BackgroundClosed { get; private set; }

			[SerializeField] private RectTransform menuBtn;
			[SerializeField] private RectTransform background;
			[SerializeField] private RectTransform container;

			public override void Init(Orientation orientation, ScreenType screenType)
			{
				// The base adjuster's Init runs before the panel-specific changes.
				base.Init(orientation, screenType);

				if (orientation == Orientation.Portrait && screenType == ScreenType.Mobile2x1)
				{
					background.anchoredPosition = new Vector2(-background.anchoredPosition.x, -595);

					BackgroundClosed = background.transform.localPosition;

					background.anchoredPosition = new Vector2(-background.anchoredPosition.x, -595);

					BackgroundOpened = background.transform.localPosition;

					// Mobile2x1 portrait gets a taller background (1270 against 1150) and a
					// 145-unit top inset for the container, against 25 elsewhere.
					background.sizeDelta = new Vector2(background.sizeDelta.x, 1270);
					container.offsetMax = new Vector2(container.offsetMax.x, -145);
				}
				else
				{
					background.anchoredPosition = new Vector2(-background.anchoredPosition.x, -535);

					BackgroundClosed = background.transform.localPosition;

					background.anchoredPosition = new Vector2(-background.anchoredPosition.x, -535);
					background.sizeDelta = new Vector2(background.sizeDelta.x, 1150);

					container.offsetMax = new Vector2(container.offsetMax.x, -25);
				}

				if (orientation == Orientation.Landscape)
				{
					// Popup
					background.anchorMin = new Vector2(Settings.LeftHanded ? 0 : 1, 1);
					background.anchorMax = new Vector2(Settings.LeftHanded ? 0 : 1, 1);
					// Closed sits 510 units outward from the anchored corner and opened sits 510
					// inward: right-handed that is 510 then -510, left-handed -510 then 510.
					background.anchoredPosition = new Vector2(Settings.LeftHanded ? -510 : 510, background.anchoredPosition.y);

					BackgroundClosed = background.transform.localPosition;

					background.anchoredPosition = new Vector2(Settings.LeftHanded ? 510 : -510, background.anchoredPosition.y);

					BackgroundOpened = background.transform.localPosition;

					//Btn
					menuBtn.anchorMin = new Vector2(Settings.LeftHanded ? 1 : 0, 1);
					menuBtn.anchorMax = new Vector2(Settings.LeftHanded ? 1 : 0, 1);
					menuBtn.anchoredPosition = new Vector2(Settings.LeftHanded ? -83 : 83, menuBtn.anchoredPosition.y);
					// A -1 x scale mirrors the button when it is anchored on the left for
					// right-handed play.
					menuBtn.localScale = Settings.LeftHanded ? Vector3.one : new Vector3(-1,1,1);
				}
				else
				{
					// Popup
					background.anchorMin = new Vector2(0, 1);
					background.anchorMax = new Vector2(0, 1);
					// Portrait anchors the popup to the top-left corner, closed at -510 and opened
					// at 510, and keeps the menu button unmirrored, 83 units in from the top-right
					// corner.
					background.anchoredPosition = new Vector2(-510, background.anchoredPosition.y);

					BackgroundClosed = background.transform.localPosition;

					background.anchoredPosition = new Vector2(510, background.anchoredPosition.y);

					BackgroundOpened = background.transform.localPosition;


					//Btn
					menuBtn.anchorMin = new Vector2(1, 1);
					menuBtn.anchorMax = new Vector2(1, 1);
					menuBtn.anchoredPosition = new Vector2(-83, menuBtn.anchoredPosition.y);
					menuBtn.localScale = Vector3.one;
				}
			}
		}
