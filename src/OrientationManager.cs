/*
 * Watches the canvas for layout changes and passes them to the rest of the UI. Start, and any
 * LateUpdate that sees a new screen orientation, left-handed setting or canvas pixel size,
 * recomputes the orientation and aspect class into static fields. UpdateControls then raises
 * OnOrientationChanged, refreshes every ScreenDependancy's visibility and reinitialises every
 * TransformAdjuster. ScreenDependancy reads those static fields, so they must be set before that
 * loop. Separately, a change in device orientation applies Android's system auto-rotate setting to
 * Unity's screen rotation.
 */
using UnityEngine;
using Evergreen;
using Evergreen.i18n;
using Sudoku;

[RequireComponent(typeof(Canvas))]
public class OrientationManager : MonoBehaviour
{
    /// <summary>
    /// Starts with an empty handler so it can be invoked without subscribers.
    /// </summary>
    public static event System.Action OnOrientationChanged = () => { };

    private const float EPSILON = 0.05f;

    private const float ASPECT4_X3 = 4.00f / 3.00f;
    private const float ASPECT16_X9 = 16.0f / 9.00f;
    private const float ASPECT16_X10 = 16.0f / 10.00f;

    public static Orientation currentOrientation = Orientation.Landscape;
    public static ScreenType screenType;

    [SerializeField]
    private System.Collections.Generic.List<ScreenDependancy> screenDependentControls;

    [SerializeField]
    private System.Collections.Generic.List<TransformAdjuster> transformAdjusters;

    ScreenOrientation lastScreenOrientation;
    bool leftHanded;
    DeviceOrientation oldDeviceOrientation;

    public static bool BannerAvailableSpace
    {
        get
        {
            // True when the screen is at least 875 pixels wide: a width of 1080 gives 432, and 800
            // gives 320.
            return (Screen.width * 2.0f / 5.0f >= 350f);
        }
    }

    private Canvas canvas;

    private float Width
    {
        get
        {
            return canvas.pixelRect.width;
        }
    }

    private float Height
    {
        get
        {
            return canvas.pixelRect.height;
        }
    }

    void Start()
    {
        canvas = GetComponent<Canvas>();

        currentOrientation = GetOrientation();

        screenType = GetScreenType();

        leftHanded = Settings.LeftHanded;

        Debug.Log("[SCREEN MGR] " + currentOrientation + " / " + screenType);

        SaveCanvasDimensions();
        UpdateControls();
    }

    private Vector2 lastCanvasDimensions;

    void SaveCanvasDimensions()
    {
        lastCanvasDimensions = new Vector2(Width, Height);
    }

    /// <summary>
    /// A square canvas counts as portrait.
    /// </summary>
    Orientation GetOrientation()
    {
        if (Width > Height)
        {
            return Orientation.Landscape;
        }
        else
        {
            return Orientation.Portrait;
        }
    }

    /// <summary>
    /// Takes the long side over the short side and compares it against the thresholds in rising
    /// order, each with 0.05 slack. 2048x1536 gives 1.33, which is Tablet. 1920x1080 gives 1.78,
    /// under 16:9 plus slack (1.83), which is Mobile16x9. 2340x1080 gives 2.17, which is Mobile2x1.
    /// </summary>
    ScreenType GetScreenType()
    {
        float aspect = Mathf.Max(Width, Height) / Mathf.Min(Height, Width);

        if (aspect <= ASPECT4_X3 + EPSILON)
        {
            return ScreenType.Tablet;
        }
        else if (aspect <= ASPECT16_X10 + EPSILON)
        {
            return ScreenType.Mobile16x10;
        }
        else if (aspect <= ASPECT16_X9 + EPSILON)
        {
            return ScreenType.Mobile16x9;
        }
        else
        {
            return ScreenType.Mobile2x1;
        }
    }

    void LateUpdate()
    {
        if (Input.deviceOrientation != oldDeviceOrientation)
        {
            oldDeviceOrientation = Input.deviceOrientation;
            SetAutorotate();
        }

        // Left-handed is compared too, so toggling it re-lays out the controls with no size
        // change. Dimensions are saved before resolving, so the next frame sees no change.
        if (lastScreenOrientation != Screen.orientation
            || leftHanded != Settings.LeftHanded
            || Width != lastCanvasDimensions.x
            || Height != lastCanvasDimensions.y)
        {
            lastScreenOrientation = Screen.orientation;
            leftHanded = Settings.LeftHanded;

            currentOrientation = GetOrientation();
            screenType = GetScreenType();

            SaveCanvasDimensions();

            ResolveOrientationChange();
        }
    }

    void ResolveOrientationChange()
    {
        currentOrientation = GetOrientation();

        UpdateControls();
    }

    void SetAutorotate()
    {
        // Reads Android's accelerometer_rotation system setting, defaulting to 0 when absent; 1
        // means system auto-rotate is on.
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

            using AndroidJavaClass settingsSystem = new AndroidJavaClass("android.provider.Settings$System");
            using AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
            int rotation = settingsSystem.CallStatic<int>("getInt", contentResolver, "accelerometer_rotation", 0);

            Screen.autorotateToLandscapeLeft = rotation == 1 ? true : false;
            Screen.autorotateToLandscapeRight = rotation == 1 ? true : false;
            Screen.autorotateToPortrait = rotation == 1 ? true : false;
            Screen.autorotateToPortraitUpsideDown = rotation == 1 ? true : false;

            // With auto-rotate on, the screen follows the device except when it lies flat or its
            // orientation is unknown; with it off, the screen is forced to portrait.
            if (rotation == 1)
            {
                switch (Input.deviceOrientation)
                {
                    case DeviceOrientation.FaceDown:
                    case DeviceOrientation.FaceUp:
                    case DeviceOrientation.Unknown:
                        break;
                    case DeviceOrientation.LandscapeLeft:
                        Screen.orientation = ScreenOrientation.LandscapeLeft;
                        break;
                    case DeviceOrientation.LandscapeRight:
                        Screen.orientation = ScreenOrientation.LandscapeRight;
                        break;
                    case DeviceOrientation.Portrait:
                        Screen.orientation = ScreenOrientation.Portrait;
                        break;
                    case DeviceOrientation.PortraitUpsideDown:
                        Screen.orientation = ScreenOrientation.PortraitUpsideDown;
                        break;
                }
            }
            else
            {
                Screen.orientation = ScreenOrientation.Portrait;
            }
        }
    }

    /// <summary>
    /// The event fires first, then visibility, then layout, so adjusters run on objects already
    /// shown or hidden for the new screen.
    /// </summary>
    void UpdateControls()
    {
        OnOrientationChanged();

        foreach (ScreenDependancy dependancy in screenDependentControls)
        {
            dependancy.UpdateVisibility();
        }

        foreach (TransformAdjuster controlsArranger in transformAdjusters)
        {
            controlsArranger.Init(currentOrientation, screenType);
        }
    }
}
