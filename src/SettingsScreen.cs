/*
 * Full-screen settings panel of seven toggle buttons. Init copies the current Settings values into
 * the buttons each time the panel opens. Start writes sound and left-handed changes straight back
 * into Settings and links the errors-limit toggle to auto-check. Opening and closing slide the
 * background between the FullScreenTransformAdjuster positions, and iTween calls OnClosed by name,
 * which raises onClose and re-lays out the panel.
 */
using UnityEngine;

using Sudoku;
using UnityEngine.UI;

public class SettingsScreen : MonoBehaviour
{
    public event System.Action onClose;

    public SettingsButton timed;

    public SettingsButton autoFill;

    public SettingsButton autoClear;

    public SettingsButton autoCheck;

    public SettingsButton errorsLimit;

    public SettingsButton leftHanded;

    public SettingsButton sound;

    [SerializeField]
    private RectTransform background;

    [SerializeField]
    private RawImage fade;

    void Start()
    {
        // Written at once, so SoundsManager.PlaySound honours the new value from the next sound
        // on.
        sound.onValueChanged += soundValue => Settings.Sound = soundValue;

        leftHanded.onValueChanged += OnLeftHandedChanged;
        errorsLimit.onValueChanged += OnErrorsLimitChanged;
    }

    /// <summary>
    /// Turning the error limit on forces auto-check on and locks its button; turning it off only
    /// unlocks the button and leaves auto-check as it is.
    /// </summary>
    void OnErrorsLimitChanged(bool value)
    {
        if (value)
        {
            autoCheck.IsOn = true;
            autoCheck.GetComponent<Button>().interactable = false;
        }
        else
        {
            autoCheck.GetComponent<Button>().interactable = true;
        }
    }

    public void Show(bool show)
    {
        SoundsManager.Instance.PlaySound(Sound.CLICK_BUTTON);

        if (show)
        {
            gameObject.SetActive(show);

            Init();

            background.transform.localPosition = GetComponent<FullScreenTransformAdjuster>().BackgroundClosed;
            fade.color = new Color(fade.color.r, fade.color.g, fade.color.b, 0f);

            iTween.MoveTo(background.gameObject, iTween.Hash("position", GetComponent<FullScreenTransformAdjuster>().BackgroundOpened, "islocal", true, "time", 0.25f));
            iTween.FadeTo(fade.gameObject, iTween.Hash("alpha", 0.53f, "includechildren", false, "time", 0.25f));
        }
        else
        {
            iTween.MoveTo(background.gameObject, iTween.Hash("position", GetComponent<FullScreenTransformAdjuster>().BackgroundClosed, "islocal", true, "time", 0.25f, "oncompletetarget", this.gameObject, "oncomplete", "OnClosed"));
            iTween.FadeTo(fade.gameObject, iTween.Hash("alpha", 0f, "includechildren", false, "time", 0.25f));
        }
    }

    public void OnClosed()
    {
        if (onClose != null)
        {
            onClose();
        }

        GetComponent<FullScreenTransformAdjuster>().ReInit();
    }

    public void Init()
    {
        timed.Init(Settings.Timed);
        errorsLimit.Init(Settings.ErrorsLimit);
        autoFill.Init(Settings.AutoFill);
        autoClear.Init(Settings.AutoClear);
        autoCheck.Init(Settings.AutoCheck);
        leftHanded.Init(Settings.LeftHanded);
        sound.Init(Settings.Sound);
    }

    public void OnLeftHandedChanged(bool leftHandedValue)
    {
        Settings.LeftHanded = leftHandedValue;

        // OrientationManager also sees the changed setting on its next LateUpdate and re-lays out
        // every registered control.
        GetComponent<FullScreenTransformAdjuster>().ReInit();
    }
}
