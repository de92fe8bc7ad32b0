/*
 * Drives the Sudoku game screen: on Start it resumes a saved level or starts a new one, wires the
 * board and number-toggle events, and keeps the portrait and landscape copy of each control in
 * step. Board events and button handlers funnel into UpdateButtons, which sets undo, notes, number
 * toggles and, through UpdateHints, the hint buttons from GameManager state and the selected cell.
 * Update advances the game time while timeRun is set. Edited settings are applied only by Restart,
 * after a close handler has offered a new game.
 */
using System.Collections.Generic;
using System.Linq;
using Evergreen.i18n;
using Sudoku;
using Sudoku.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Contains UI components and its logic.
/// </summary>
public class UIController : MonoBehaviour
{
	/// <summary>
	/// Both number-toggle lists are indexed 0 to 8 with this count, so each must hold at least nine
	/// entries.
	/// </summary>
	private const int NUMBER_TOGGLES_COUNT = 9;

	private static UIController instance;

	/// <summary>
	/// Found lazily with FindObjectOfType on first access and then cached; it stays null if no
	/// UIController is in the scene.
	/// </summary>
	public static UIController Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<UIController>();
			}

			return instance;
		}
	}

	public Board board;
	public OrientationManager orientationManager;

	/// <summary>
	/// Limits SetCallbacks to one run, because Init runs again on every undo and would otherwise
	/// add the board and toggle handlers a second time.
	/// </summary>
	private bool isCallbacksSet;

	/// <summary>
	/// While true, Update adds frame time to the game clock; victory and loss clear it, and Init
	/// and Restart set it again.
	/// </summary>
	private bool timeRun = true;

	[Header("Game Controls")]
	[SerializeField] private List<NumberToggle> portraitNumberToggles;
	[SerializeField] private List<NumberToggle> landscapeNumberToggles;

	[SerializeField] private Timer timer;

	[SerializeField] private Toggle portraitNotesToggle;
	[SerializeField] private Toggle landscapeNotesToggle;
	[SerializeField] private Text portraitNotesText;
	[SerializeField] private Text landscapeNotesText;
	[SerializeField] private Image portraitNotesIcon;
	[SerializeField] private Image landscapeNotesIcon;

	[SerializeField] private Text difficultyText;

	/// <summary>
	/// Rebuilt from the translations on each read, so it follows the current language;
	/// CurrentDifficulty must be a valid index into difficultyTranslations.
	/// </summary>
	private List<string> difficultyTexts => difficultyTranslations.Select(t => t.Data).ToList();
	public string CurrentDifficultyText => difficultyTexts[GameManager.Instance.CurrentDifficulty];
	public string GetDifficultyText(int difficulty) => difficultyTranslations[difficulty].Data;

	[SerializeField] private Button portraitEraseButton;
	[SerializeField] private Button landscapeEraseButton;

	[SerializeField] private Button portraitUndoButton;
	[SerializeField] private Button landscapeUndoButton;

	[SerializeField] private Button portraitHintButton;
	[SerializeField] private GameObject portraitHintLabel;
	[SerializeField] private Text portraitHintText;
	[SerializeField] private Button landscapeHintButton;
	[SerializeField] private GameObject landscapeHintLabel;
	[SerializeField] private Text landscapeHintText;

	[SerializeField] private ErrorsLimitWidget errorsLimitWidgetLandscape;
	[SerializeField] private ErrorsLimitWidget errorsLimitWidgetPortrait;

	[Header("Popups")]
	[SerializeField] private CompleteLevelPopup completeLevelPopup;
	[SerializeField] private GameObject newGamePopup;
	[SerializeField] private GameObject lostGamePopup;

	[SerializeField] private SettingsPopup settingsPopup;

    [Header("Screens")]
    [SerializeField] private SettingsScreen settingsScreen;
    [SerializeField] private StatisticsScreen statisticsScreen;

	[Header("Other")]
	[SerializeField]
	private Evergreen.i18n.TranslatableString[] difficultyTranslations;

	private void OnEnable()
	{
		Application.targetFrameRate = 60;

		// UpdateButtons stays subscribed while the component is enabled and is removed in
		// OnDisable, so colour and orientation changes restyle the controls.
		UIDesignHelper.ColorsUpdated.AddListener(UpdateButtons);
		OrientationManager.OnOrientationChanged += UpdateButtons;
	}

	private void OnDisable()
	{
		UIDesignHelper.ColorsUpdated.RemoveListener(UpdateButtons);
		OrientationManager.OnOrientationChanged -= UpdateButtons;
	}

	private void Start()
	{
		// A resumable level keeps the board's saved state; otherwise GameManager creates a game
		// before the board is built fresh.
		if (GameManager.Instance.IsAvailableLevelForResume)
		{
			Init(false);
		}
		else
		{
			GameManager.Instance.NewGame();
			Init(true);
		}

		settingsScreen.Init();

		// The difficulty text is refreshed on every language change and once now; OnDestroy
		// removes the handler.
		TranslationManager.OnLanguageChanged += UpdateDifficultyText;
		UpdateDifficultyText();
	}

	private void OnDestroy()
	{
		TranslationManager.OnLanguageChanged -= UpdateDifficultyText;
	}

	/// <summary>
	/// Inits or resumes game
	/// </summary>
	/// <param name="newGame"></param>
	private void Init(bool newGame)
	{
		if (!isCallbacksSet)
		{
			SetCallbacks();
		}

		// The board is built before a cell is reselected, because the click below indexes
		// board.cells. Building it reports the cell as unselected, so the id is read first.
		var selectedCellId = GameManager.Instance.SelectedCellId;
		board.Init(newGame);

		DisableButtons();

		// A SelectedCellId of -1 means no selection; otherwise the cell is clicked so that it is
		// selected again as if tapped.
		if (selectedCellId > -1)
		{
			board.cells[selectedCellId].OnClick();
		}

		// The timer first shows the stored time, so a resumed game continues from where it
		// stopped.
		timer.SetTime(GameManager.Instance.Time);
		timer.Show(Settings.Timed);

		timeRun = true;

		UpdateButtons();

		difficultyText.text = CurrentDifficultyText;

		settingsPopup.Init();
		// Init runs again on every undo, so the handlers are removed before they are added.
		settingsPopup.onClose -= SettingsPopupClosed;
		settingsPopup.onClose += SettingsPopupClosed;
		settingsScreen.onClose -= CheckUpdatedSettings;
		settingsScreen.onClose += CheckUpdatedSettings;

		UpdateErrorsLimit();
		UpdateHints();
	}

	/// <summary>
	/// forceNewGame comes from the popup; when a game is in progress, the new-game prompt is shown
	/// instead of restarting at once.
	/// </summary>
	private void SettingsPopupClosed(bool forceNewGame)
	{
		settingsPopup.gameObject.SetActive(false);

		// if select difficulty mid-game
		if (forceNewGame && GameManager.Instance.Game != null)
		{
			newGamePopup.SetActive(true);
		}
	}

	private void CheckUpdatedSettings()
	{
		settingsScreen.gameObject.SetActive(false);

		// Changed settings are not applied here: a prompt appears only when something differs and
		// a game exists, and Restart applies them.
		if (SettingsUpdated() && GameManager.Instance.Game != null)
		{
			newGamePopup.SetActive(true);
		}
	}

	private bool SettingsUpdated()
	{
		// True when any toggle on the settings screen or the popup's difficulty differs from the
		// stored value; a single difference is enough.
		return (settingsScreen.timed.IsOn != Settings.Timed
				|| settingsScreen.errorsLimit.IsOn != Settings.ErrorsLimit
				|| settingsScreen.autoFill.IsOn != Settings.AutoFill
				|| settingsScreen.autoCheck.IsOn != Settings.AutoCheck
				|| settingsScreen.autoClear.IsOn != Settings.AutoClear
				|| GameManager.Instance.CurrentDifficulty != settingsPopup.difficultyWidget.Difficulty);
	}

	private void ApplySettings()
	{
		Settings.Timed = settingsScreen.timed.IsOn;
		Settings.ErrorsLimit = settingsScreen.errorsLimit.IsOn;
		Settings.AutoFill = settingsScreen.autoFill.IsOn;
		Settings.AutoCheck = settingsScreen.autoCheck.IsOn;
		Settings.AutoClear = settingsScreen.autoClear.IsOn;

		// The difficulty is stored before Restart calls NewGame, so the new puzzle uses the chosen
		// level.
		GameManager.Instance.CurrentDifficulty = settingsPopup.difficultyWidget.Difficulty;
		UpdateDifficultyText();

		// Only the timer's visibility follows Settings.Timed; Update keeps counting time while
		// timeRun is true either way.
		timer.gameObject.SetActive(Settings.Timed);
	}

	private void UpdateDifficultyText()
	{
		difficultyText.text = CurrentDifficultyText;
	}

	/// <summary>
	/// Adds some callbacks needed for UI coordination
	/// </summary>
	private void SetCallbacks()
	{
		board.onVictory += OnVictory;

		board.onSelected += OnCellSelected;
		board.onCellStateChanged += OnCellStateChanged;

		// Each of the nine positions links its portrait and landscape toggle to the same handler.
		for (var i = 0; i < NUMBER_TOGGLES_COUNT; i++)
		{
			portraitNumberToggles[i].onClick += NumberToggleClick;
			landscapeNumberToggles[i].onClick += NumberToggleClick;
		}

		isCallbacksSet = true;
	}

	[ContextMenu("Cheat Restart")]
	public void CheatRestart()
	{
		Restart();
	}

	/// <summary>
	/// New game
	/// </summary>
	public void Restart()
	{
		completeLevelPopup.gameObject.SetActive(false);
		newGamePopup.SetActive(false);
		lostGamePopup.SetActive(false);

		// if game is lost
		if (GameManager.Instance.Game != null)
		{
			// A game that is still set here is being abandoned, so it is ended and recorded as
			// lost with its elapsed time before a new one starts.
			GameManager.Instance.GameEnd();
			Statistics.Instance.GameLost(GameManager.Instance.Time);
		}
        
		// The selection is cleared so the rebuilt board starts with no selected cell.
		GameManager.Instance.SelectedCellId = -1;


		// ApplySettings must run before NewGame so the new game picks up the stored difficulty and
		// options.
		ApplySettings();
		GameManager.Instance.NewGame();

		board.Init(true);

		DisableButtons();

		UpdateButtons();

		timeRun = true;

		UpdateErrorsLimit();
		UpdateHints();

		timer.Show(Settings.Timed);

		// Undo is disabled outright for the fresh game.
		ButtonDisablerHelper.Disable(portraitUndoButton, true);
		ButtonDisablerHelper.Disable(landscapeUndoButton, true);
	}

	public void UpdateErrorsLimit()
	{
		errorsLimitWidgetLandscape.UpdateVisibility();
		errorsLimitWidgetPortrait.UpdateVisibility();

		// Game.errors is read without a null check, so a game must exist when this runs.
		errorsLimitWidgetPortrait.Set(GameManager.Instance.Game.errors);
		errorsLimitWidgetLandscape.Set(GameManager.Instance.Game.errors);
	}

	/// <summary>
	/// Shows/hides hints available
	/// </summary>
	private void UpdateHints()
	{
		// && binds tighter than ||, so a Filled cell blocks hints only when AutoCheck is on. No
		// game, zero hints, no selected cell or a given cell also block them; for example, 3 hints
		// with an Empty selected cell enable both buttons and show 3.
		if (GameManager.Instance.Game == null || GameManager.Instance.Game.hints == 0 || board.selectedCell == null
			|| board.selectedCell.state == Cell.State.FilledOnInit || board.selectedCell.state == Cell.State.Filled && Settings.AutoCheck)
		{
			ButtonDisablerHelper.Disable(portraitHintButton, true);
			ButtonDisablerHelper.Disable(landscapeHintButton, true);
			portraitHintLabel.SetActive(false);
			landscapeHintLabel.SetActive(false);
		}
		else
		{
			ButtonDisablerHelper.Disable(portraitHintButton, false);
			ButtonDisablerHelper.Disable(landscapeHintButton, false);
			portraitHintLabel.SetActive(true);
			landscapeHintLabel.SetActive(true);
			portraitHintText.text = GameManager.Instance.Game.hints.ToString();
			landscapeHintText.text = GameManager.Instance.Game.hints.ToString();
		}
	}

	/// <summary>
	/// Opens settings panel
	/// </summary>
	/// <param name="show"></param>
	public void ShowSettings(bool show)
	{
		SoundsManager.Instance.PlaySound(Sound.CLICK_BUTTON);
		
		settingsPopup.Show(show);
	}

	/// <summary>
	/// Called on victory
	/// </summary>
	private void OnVictory()
	{
		// Statistics receive the elapsed time before GameEnd runs; then the popup is set up and
		// shown and the clock stops.
		SoundsManager.Instance.PlaySound(Sound.WIN);

		Statistics.Instance.GameComplete(GameManager.Instance.Time);
		GameManager.Instance.GameEnd();

		completeLevelPopup.Init();

		completeLevelPopup.gameObject.SetActive(true);

		timeRun = false;
	}

	public void GameLost()
	{
		// Follows the same order as OnVictory: the loss is recorded with the time, the game is
		// ended, the lost popup is shown and the clock stops.
		Statistics.Instance.GameLost(GameManager.Instance.Time);
		GameManager.Instance.GameEnd();

		lostGamePopup.SetActive(true);
		timeRun = false;
	}

	/// <summary>
	/// Checks if timer enabled and updates it
	/// </summary>
	private void Update()
	{
		if (timeRun)
		{
			// Frame time is added to the stored game time, so at 60 fps each frame adds about
			// 0.0167 s, and the timer shows the running total.
			GameManager.Instance.Time += Time.deltaTime;

			timer.SetTime(GameManager.Instance.Time);
		}
	}

	/// <summary>
	/// Disable all buttons and pencil-modification controls.
	/// </summary>
	private void DisableButtons()
	{
		// Turns off all nine toggles in both layouts and both erase buttons; Init and Restart call
		// it before UpdateButtons re-enables the toggles the selection allows.
		for (var i = 0; i < NUMBER_TOGGLES_COUNT; i++)
		{
			portraitNumberToggles[i].Enable(false);
			landscapeNumberToggles[i].Enable(false);
		}

		ButtonDisablerHelper.Disable(portraitEraseButton, true);
		ButtonDisablerHelper.Disable(landscapeEraseButton, true);
	}

	/// <summary>
	/// Called on numbers control click
	/// </summary>
	/// <param name="number"></param>
	public void NumberToggleClick(string number)
	{
		// IsNotes decides whether the number is entered as a note or as a value.
		board.NumberButtonClick(number, GameManager.Instance.IsNotes);

		UpdateButtons();
	}

	/// <summary>
	/// Called on Notes change
	/// </summary>
	/// <param name="newValue"></param>
	public void NotesChanged(bool newValue)
	{
		SoundsManager.Instance.PlaySound(newValue ? Sound.NOTES_ON : Sound.NOTES_OFF);

		GameManager.Instance.IsNotes = newValue;
		UpdateButtons();
	}

	/// <summary>
	/// Erase
	/// </summary>
	public void Erase()
	{
		SoundsManager.Instance.PlaySound(Sound.ERASE);
		board.Erase();
		UpdateButtons();
	}

	/// <summary>
	/// Undo
	/// </summary>
	public void UndoClick()
	{
		SoundsManager.Instance.PlaySound(Sound.CLICK_BUTTON);
		GameManager.Instance.Undo();

		// After GameManager restores the previous step, Init(false) rebuilds the board from it and
		// reselects the stored cell.
		Init(false);

		UpdateButtons();
	}

	/// <summary>
	/// Hint
	/// </summary>
	public void Hint()
	{
		SoundsManager.Instance.PlaySound(Sound.CLICK_BUTTON);
		GameManager.Instance.Hint();

		// GameManager consumes the hint before the board shows it; UpdateHints then shows the new
		// count, or disables the buttons when it reaches zero.
		board.Hint();

		UpdateButtons();

		UpdateHints();
	}

	#region Buttons enablers

	/// <summary>
	/// Callback on cell selection
	/// </summary>
	private void OnCellSelected()
	{
		// Erase stays disabled unless the cell is Wrong, Notes, or Filled with AutoCheck off; for
		// example, a Filled cell cannot be erased when AutoCheck is on.
		ButtonDisablerHelper.Disable(portraitEraseButton, board.selectedCell.state != Cell.State.Wrong && board.selectedCell.state != Cell.State.Notes
													&& (board.selectedCell.state != Cell.State.Filled || Settings.AutoCheck));
		ButtonDisablerHelper.Disable(landscapeEraseButton, board.selectedCell.state != Cell.State.Wrong && board.selectedCell.state != Cell.State.Notes
														   && (board.selectedCell.state != Cell.State.Filled || Settings.AutoCheck));

		UpdateButtons();
	}

	/// <summary>
	/// Returns true, if board contains a cell with given number.
	/// </summary>
	/// <param name="number"></param>
	/// <returns></returns>
	private bool HasNumberOnTheBoard(int number)
	{
		// The index is zero-based and cells hold numbers as strings, so index 0 looks for "1".
		// Only given, wrong and notes cells count; Filled and Hint cells are skipped.
		foreach (var cell in board.cells)
		{
			if (cell.state == Cell.State.FilledOnInit || cell.state == Cell.State.Wrong || cell.state == Cell.State.Notes)
			{
				if (cell.number == (number + 1).ToString())
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Callback on cell state change
	/// </summary>
	/// <param name="cell"></param>
	private void OnCellStateChanged(Cell cell)
	{
		// Erase follows the new state: it is off for Empty, given and hint cells and on for Wrong
		// and Notes. A Filled cell turns erase on only with AutoCheck off; with AutoCheck on, all
		// toggles and erase are disabled.
		switch (cell.state)
		{
			case Cell.State.Empty:
				ButtonDisablerHelper.Disable(portraitEraseButton, true);
				ButtonDisablerHelper.Disable(landscapeEraseButton, true);
				break;
			case Cell.State.Filled:
				if (Settings.AutoCheck)
				{
					DisableButtons();
				}
				else
				{
					ButtonDisablerHelper.Disable(portraitEraseButton, false);
					ButtonDisablerHelper.Disable(landscapeEraseButton, false);
				}
				break;
			case Cell.State.FilledOnInit:
			case Cell.State.Hint:
				DisableButtons();
				break;
			case Cell.State.Wrong:
			case Cell.State.Notes:
				ButtonDisablerHelper.Disable(portraitEraseButton, false);
				ButtonDisablerHelper.Disable(landscapeEraseButton, false);
				break;
		}
	}

	/// <summary>
	/// Updates all buttons state (enabled/disabled)
	/// </summary>
	private void UpdateButtons()
	{
		// Without a game, undo is disabled and the notes styling is left as it was.
		if (GameManager.Instance.Game == null)
		{
			ButtonDisablerHelper.Disable(portraitUndoButton, true);
			ButtonDisablerHelper.Disable(landscapeUndoButton, true);
		}
		else
		{
			// Undo is enabled only once the game has moved past its first step.
			ButtonDisablerHelper.Disable(portraitUndoButton, !GameManager.Instance.Game.NotFirstStep);
			ButtonDisablerHelper.Disable(landscapeUndoButton, !GameManager.Instance.Game.NotFirstStep);

			portraitNotesText.color = GameManager.Instance.IsNotes ? UIDesignHelper.ActiveUi : UIDesignHelper.NormalGrey;
			portraitNotesIcon.color = GameManager.Instance.IsNotes ? UIDesignHelper.ActiveUi : UIDesignHelper.NormalGrey;
			landscapeNotesText.color = GameManager.Instance.IsNotes ? UIDesignHelper.ActiveUi : UIDesignHelper.NormalGrey;
			landscapeNotesIcon.color = GameManager.Instance.IsNotes ? UIDesignHelper.ActiveUi : UIDesignHelper.NormalGrey;

			portraitNotesToggle.isOn = GameManager.Instance.IsNotes;
			landscapeNotesToggle.isOn = GameManager.Instance.IsNotes;
		}

		// Number toggles are off with no selection, on a given cell, or on a Filled cell when
		// AutoCheck is on.
		if (board.selectedCell == null || board.selectedCell.state == Cell.State.FilledOnInit ||
			board.selectedCell.state == Cell.State.Filled && Settings.AutoCheck)
		{
			for (var i = 0; i < NUMBER_TOGGLES_COUNT; i++)
			{
				portraitNumberToggles[i].Enable(false);
				landscapeNumberToggles[i].Enable(false);
			}
		}
		else
		{
			for (var i = 0; i < NUMBER_TOGGLES_COUNT; i++)
			{
				// Each toggle is told whether its number appears on the board and whether the
				// selected cell holds that toggle's number.
				portraitNumberToggles[i].Enable(HasNumberOnTheBoard(i), board.selectedCell.HasNumber(portraitNumberToggles[i].number));
				landscapeNumberToggles[i].Enable(HasNumberOnTheBoard(i), board.selectedCell.HasNumber(landscapeNumberToggles[i].number));
			}
		}

		// Every caller of UpdateButtons therefore also refreshes the hint buttons.
		UpdateHints();
	}

	#endregion
}
