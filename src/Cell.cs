/*
 * Drives one Sudoku board cell. It keeps the cell's solution digit, its position, its play state
 * and a notes child created once, and turns number presses, hints, erasing and highlighting into
 * state changes, text and background colors. State changes go through SetState, which raises
 * onStateChanged only on a real change, while onFilled, onWrong, onNotes, onHint and onClear
 * report specific moves to listeners. Init must run before play, since it sets the digit, wires
 * the button and creates the notes object most methods rely on. Colors come from UIDesignHelper
 * and are reapplied whenever its ColorsUpdated event fires while the cell is enabled.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Sudoku;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Cell : MonoBehaviour
{
	//--------------------------------------------------------------------------------------
	private const float FADE_IN_DELAY_MODIFIER = 0.1f;

	//--------------------------------------------------------------------------------------
	public int row;

	public int column;

	/// <summary>
	/// Compared in AutoClearNotes alongside row and column as the third group whose notes are
	/// cleared together.
	/// </summary>
	public int cell;

	/// <summary>
	/// The solution digit for this cell. Entries are checked against it, and Fill and SetHintState
	/// display it.
	/// </summary>
	public string number;

	public State state;

	private BackgroundState currentBgState;

	/// <summary>
	/// Last text color state applied, kept so UpdateColors can repaint it. It reads Transition
	/// while an animated fade runs.
	/// </summary>
	private TextState currentTextState;
	
	private Image bgImage;

	private Notes notes;

	private Outline outline;

	private Text text;

	//--------------------------------------------------------------------------------------
	public event Action<Cell> onSelected;

	public event Action<Cell> onFilled;

	public event Action<Cell> onHint;

	public event Action<Cell> onClear;

	public event Action<Cell, string> onNotes;

	public event Action<Cell> onStateChanged;

	public event Action<Cell, string> onWrong;

	public event Action<string> highlighNumber;

	//--------------------------------------------------------------------------------------
	public string NotesData => notes.Data;

	/// <summary>
	/// Flat index in Game's layout, where index % 9 is the row and index / 9 the column; row 4 in
	/// column 1 gives 13.
	/// </summary>
	public int LevelIndex => column * 9 + row;

	/// <summary>
	/// Fetched on first use from child 0, so the digit label must be the cell's first child.
	/// </summary>
	public Text Text => text == null
		? (text = transform.GetChild(0).GetComponent<Text>())
		: text;

	/// <summary>
	/// True only for Filled, FilledOnInit and Hint, so Empty, Notes and Wrong cells all count as
	/// unfilled.
	/// </summary>
	public bool IsCorrectlyFilled =>
		state == State.Filled
		|| state == State.FilledOnInit
		|| state == State.Hint;

	private Image BgImage => bgImage == null
		? (bgImage = GetComponent<Image>())
		: bgImage;

	private Outline Outline => outline == null
		? (outline = Text.GetComponent<Outline>())
		: outline;

	private BackgroundState CurrentBgState
	{
		get { return currentBgState; }
		// Every assignment repaints the background, even when the value is unchanged.
		set
		{
			currentBgState = value;
			UpdateBackgroundColor();
		}
	}

	//--------------------------------------------------------------------------------------
	public void OnClick()
	{
		onSelected?.Invoke(this);
		Select();
		if (!string.IsNullOrEmpty(Text.text))
		{
			highlighNumber(Text.text);
		}
	}

	/// <summary>
	/// Acts only when this cell is in Notes state and shares the row, the column or the cell group
	/// with newCell. If that digit is among the notes, the game record is told through cellIndex
	/// first; GameManager.NotesChanged toggles, and because the digit is present it is removed
	/// there as well as on screen.
	/// </summary>
	public void AutoClearNotes(Cell newCell, int cellIndex)
	{
		if (state != State.Notes)
		{
			return;
		}

		if (newCell.row != row
		    && newCell.column != column
		    && newCell.cell != cell)
		{
			return;
		}

		if (NotesData.Contains(newCell.number))
		{
			GameManager.Instance.NotesChanged(cellIndex, newCell.number);
			RemoveNote(newCell.number);
		}
	}

	public void Select()
	{
		CurrentBgState = BackgroundState.Selected;
		UpdateTextColor(TextState.Selected);
		Outline.enabled = true;
	}

	//--------------------------------------------------------------------------------------
	private void OnEnable()
	{
		// Paired with OnDisable so a cell that is not enabled stops receiving color updates.
		UIDesignHelper.ColorsUpdated.AddListener(UpdateColors);
	}
	private void OnDisable()
	{
		UIDesignHelper.ColorsUpdated.RemoveListener(UpdateColors);
	}

	private void UpdateColors()
	{
		UpdateTextColor(currentTextState);
		UpdateBackgroundColor();
	}

	private void UpdateBackgroundColor()
	{
		switch (CurrentBgState)
		{
			case BackgroundState.Default:
				BgImage.color = UIDesignHelper.NormalCell;
				break;

			case BackgroundState.Selected:
				BgImage.color = UIDesignHelper.SelectCell;
				break;

			case BackgroundState.Highlighted:
				BgImage.color = UIDesignHelper.HighlightCell;
				break;
		}
	}

	/// <summary>
	/// Without animation the color and currentTextState apply at once. Otherwise a 0.5 s InOutQuad
	/// tween starts after the center-distance delay, and currentTextState stays Transition until
	/// the tween completes.
	/// </summary>
	private void UpdateTextColor(TextState newState, bool animated = false)
	{
		Color newColor;
		switch (newState)
		{
			case TextState.Transparent:
				newColor = UIDesignHelper.Invisible;
				break;

			case TextState.Highlighted:
				newColor = UIDesignHelper.HighlightText;
				break;

			case TextState.Filled:
				newColor = UIDesignHelper.ActiveUi;
				break;

			case TextState.Wrong:
				newColor = UIDesignHelper.WrongText;
				break;

			case TextState.Selected:
				newColor = UIDesignHelper.SelectCellText;
				// Selected is the only state that also sets the outline color; Select and
				// UnhighlightNumber switch the outline on and off.
				Outline.effectColor = UIDesignHelper.SelectCellTextOutline;
				break;

			case TextState.Default:
				newColor = UIDesignHelper.NormalText;
				break;

			default:
				Debug.LogError($"TextState.{newState} is not handled in UpdateTextColor, setting default color");
				newColor = UIDesignHelper.NormalText;
				break;
		}

		if (!animated)
		{
			currentTextState = newState;
			Text.color = newColor;
			return;
		}

		DOTween.To(() => Text.color,
				x => Text.color = x,
				newColor, 0.5f)
			.SetDelay(FADE_IN_DELAY_MODIFIER * (Mathf.Abs(column - 4) + Mathf.Abs(row - 4)))
			.SetEase(Ease.InOutQuad)
			.OnStart(
				() => { currentTextState = TextState.Transition; })
			.OnComplete(
				() => { currentTextState = newState; });
	}

	public void Highlight()
	{
		CurrentBgState = BackgroundState.Highlighted;
	}

	public void Clear()
	{
		CurrentBgState = BackgroundState.Default;
		UnhighlightNumber();
	}

	/// <summary>
	/// Empties the cell and raises onClear before touching notes. A cell that held notes loses
	/// them. A cell that held a number gets back the notes in DataToRestore, with onNotes raised
	/// for each digit, and ends in Notes or Empty depending on whether any came back.
	/// </summary>
	public void Erase()
	{
		var changeToEmpty = state == State.Notes;
		Text.text = "";
		SetState(State.Empty);
		onClear?.Invoke(this);

		if (notes == null)
		{
			return;
		}

		if (changeToEmpty)
		{
			notes.Clear();
		}
		else
		{
			var notesDataToRestore = notes.DataToRestore;
			for (var i = 0; i < notesDataToRestore.Length; i++)
			{
				var notesCharacter = notesDataToRestore[i].ToString();
				notes.Restore(notesCharacter);
				onNotes?.Invoke(this, notesCharacter);
			}
			SetState(notes.HasAnyNumber ? State.Notes : State.Empty);
		}
	}

	/// <summary>
	/// Shows number as a given digit in FilledOnInit state; Hide can then blank the cell while
	/// keeping number as its solution.
	/// </summary>
	public void Init(string number)
	{
		this.number = number;
		Text.text = this.number;
		Outline.enabled = false;
		SetState(State.FilledOnInit);
		CurrentBgState = BackgroundState.Default;
		UpdateTextColor(TextState.Default);

		// Removing before adding keeps repeated Init calls from stacking duplicate OnClick
		// listeners.
		GetComponent<Button>().onClick.RemoveListener(OnClick);
		GetComponent<Button>().onClick.AddListener(OnClick);
		// The notes object is created from the prefab once and reused on later Init calls.
		if (notes == null)
		{
			notes = ((GameObject) Instantiate(Resources.Load(Notes.PREFAB_PATH), transform))
				.GetComponent<Notes>();
		}
		notes.Clear();
	}

	public void FadeIn()
	{
		// Setting transparent first makes the following tween fade up from invisible.
		UpdateTextColor(TextState.Transparent);
		UpdateTextColor(TextState.Default, true);
	}

	public void Hide()
	{
		Text.text = "";
		CurrentBgState = BackgroundState.Default;
		SetState(State.Empty);
	}

	public void Fill()
	{
		Text.text = number;
		SetState(State.Filled);
	}

	public void SetHintState()
	{
		Text.text = number;
		SetState(State.Hint);
	}

	public void Hint()
	{
		notes.Clear();
		SetHintState();
		onHint?.Invoke(this);
		SoundsManager.Instance.PlaySound(Sound.CLICK_BUTTON);
	}

	public void Wrong(string wrongNumber)
	{
		Text.text = wrongNumber;
		SetState(State.Wrong);
	}


	/// <summary>
	/// In notes mode the digit goes to the notes. Otherwise the notes are hidden and the digit is
	/// compared with the solution: a match fills the cell and anything else marks it wrong.
	/// </summary>
	public void NumberButtonClick(string clickedNumber, bool notesEnabled)
	{
		SoundsManager.Instance.PlaySound(Sound.CLICK_NUMBER);

		if (notesEnabled)
		{
			CurrentBgState = BackgroundState.Selected;
			AddNote(clickedNumber);
			onNotes?.Invoke(this, clickedNumber);
		}
		else
		{
			notes.Hide();
			if (number == clickedNumber)
			{
				Fill();
				onFilled?.Invoke(this);
			}
			else
			{
				// Pressing the same wrong digit again on a cell already in Wrong state changes
				// nothing and raises no second onWrong.
				if (state != State.Wrong || Text.text != clickedNumber)
				{
					Wrong(clickedNumber);
					onWrong?.Invoke(this, clickedNumber);
				}
			}
		}
	}

	public void FadeInNotes()
	{
		// Given digits never show notes, and cells without a notes object are skipped.
		if (notes == null
		    || state == State.FilledOnInit)
		{
			return;
		}

		notes.FadeIn(FADE_IN_DELAY_MODIFIER * (Mathf.Abs(column - 4) + Mathf.Abs(row - 4)));
	}

	/// <summary>
	/// The state follows whether any note remains after the click, so it can fall back to Empty.
	/// </summary>
	public void AddNote(string clickedNumber)
	{
		Text.text = "";
		notes.Click(clickedNumber);
		SetState(notes.HasAnyNumber ? State.Notes : State.Empty);
	}

	public void RemoveNote(string number)
	{
		notes.Remove(number);
		SetState(notes.HasAnyNumber ? State.Notes : State.Empty);
	}

	/// <summary>
	/// Notes cells highlight the matching note, and cells showing a different digit drop their
	/// highlight. On a match, a wrong entry keeps the Wrong color while AutoCheck is on; otherwise
	/// the board's selected cell gets Selected and every other cell gets Highlighted.
	/// </summary>
	public void HighlightNumber(string number)
	{
		if (state == State.Notes)
		{
			notes.HighlightNumber(number);
		}
		else if (Text.text != number)
		{
			UnhighlightNumber();
		}
		else
		{
			if (state == State.Wrong && Settings.AutoCheck)
			{
				UpdateTextColor(TextState.Wrong);
			}
			else
				UpdateTextColor(this == UIController.Instance.board.selectedCell
					? TextState.Selected
					: TextState.Highlighted);
		}
	}

	/// <summary>
	/// Restores the state's resting text color: only Filled and Wrong differ, while FilledOnInit,
	/// Hint, Notes and Empty use Default. It also clears note highlights and hides the outline.
	/// </summary>
	public void UnhighlightNumber()
	{
		switch (state)
		{
			case State.Filled:
				UpdateTextColor(TextState.Filled);
				break;
			case State.Wrong:
				UpdateTextColor(TextState.Wrong);
				break;
			default:
				UpdateTextColor(TextState.Default);
				break;
		}

		notes.UnhighlightNumber();
		Outline.enabled = false;
	}

	/// <summary>
	/// Following GameManager.IsNotes, wrong entries match only outside notes mode and notes match
	/// only inside it; filled, hint and given cells never match.
	/// </summary>
	public bool HasNumber(string number)
	{
		switch (state)
		{
			case State.Wrong:
				return !GameManager.Instance.IsNotes
				       && Text.text == number;

			case State.Notes:
				return GameManager.Instance.IsNotes
				       && notes.HasNumber(number);

			default:
				return false;
		}
	}

	private void SetState(State newState)
	{
		// Skipping an unchanged state keeps onStateChanged from firing for no-op updates.
		if (state == newState)
		{
			return;
		}

		state = newState;
		onStateChanged?.Invoke(this);
	}


	//--------------------------------------------------------------------------------------
	private enum BackgroundState
	{
		Default,
		Highlighted,
		Selected
	}

	public enum State
	{
		Empty,
		Filled,
		Wrong,
		Notes,
		FilledOnInit,
		Hint
	}

	/// <summary>
	/// Transition is set only while a fade tween runs and has no color case of its own.
	/// </summary>
	private enum TextState
	{
		Default,
		Highlighted,
		Filled,
		Wrong,
		Transition,
		Selected,
		Transparent
	}
}
