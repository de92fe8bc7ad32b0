/*
 * Slide-in difficulty popup. Show(true) activates it, sets the widget to the game's current
 * difficulty, and tweens the background from its closed to its open position while the overlay
 * fades to 0.53 alpha over 0.25 s. Show(false) stores whether to start a new game and tweens back;
 * iTween then calls OnClosed by name, which passes that flag to onClose.
 */
using UnityEngine;

using UnityEngine.UI;
using Sudoku;

public class SettingsPopup : MonoBehaviour
{
    public DifficultyWidget difficultyWidget;

    [SerializeField]
    private RectTransform background;

    [SerializeField]
    private RawImage fade;

    public event System.Action<bool> onClose;

    private Vector3 cachedStartPosition;

    private Vector3 cachedEndPosition;

    /// <summary>
    /// Written only on close, and a plain Show(false) resets it to false.
    /// </summary>
    private bool forceNewGame = false;

    public void Show(bool show)
    {
        Show(show, false);
    }

    public void Show(bool show, bool forceNewGame)
    {
        if (show)
        {
            gameObject.SetActive(true);

            Init();

            background.transform.localPosition = GetComponent<SettingsPopupTransformAdjuster>().BackgroundClosed;

            fade.color = new Color(fade.color.r, fade.color.g, fade.color.b, 0f);

            iTween.MoveTo(background.gameObject, iTween.Hash("position", GetComponent<SettingsPopupTransformAdjuster>().BackgroundOpened, "islocal", true, "time", 0.25f));
            iTween.FadeTo(fade.gameObject, iTween.Hash("alpha", 0.53f, "includechildren", false, "time", 0.25f));
        }
        else
        {
            this.forceNewGame = forceNewGame;
            iTween.MoveTo(background.gameObject, iTween.Hash("position", GetComponent<SettingsPopupTransformAdjuster>().BackgroundClosed, "islocal", true, "time", 0.25f, "oncompletetarget", this.gameObject, "oncomplete", "OnClosed"));
            iTween.FadeTo(fade.gameObject, iTween.Hash("alpha", 0f, "includechildren", false, "time", 0.25f));
        }
    }

    public void Init()
    {
        difficultyWidget.Difficulty = GameManager.Instance.CurrentDifficulty;
    }

    public void OnClosed()
    {
        if (onClose != null)
        {
            onClose(forceNewGame);
        }
    }

    /// <summary>
    /// Plays the click and closes with forceNewGame set, so onClose receives true.
    /// </summary>
    public void NewGame()
    {
        SoundsManager.Instance.PlaySound(Sound.CLICK_BUTTON);

        Show(false, true);
    }
}
