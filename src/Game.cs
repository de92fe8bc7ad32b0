/*
 * Holds one puzzle's progress as plain serializable data: the level string, which indices were
 * filled, hinted or entered wrongly, per-cell notes, hint and error counters, and an undo history.
 * The whole object is written to PlayerPrefs under "game" as JSON and read back from there. Cells
 * are addressed by flat index into the level string, with index % 9 as the row and index / 9 as
 * the column. History steps group actions, currentStepId points at the last applied step, and
 * adding a step discards any steps after it.
 */
using System;
using System.Collections.Generic;
using Sudoku;
using UnityEngine;

public class Game
{
	public int difficulty;

	public LevelManager.LevelData level;

	/// <summary>
	/// Indices whose level character is '0', fixed at creation; GameManager compares their count
	/// with filledCells to measure progress.
	/// </summary>
	public List<int> emptyCells;

	public List<int> filledCells;

	public List<int> hintCells;

	public List<HistoryStep> history = new List<HistoryStep>();

	/// <summary>
	/// Index of the last applied history step; -1 means nothing is left to undo.
	/// </summary>
	public int currentStepId = -1;

	public int hints = 3;

	/// <summary>
	/// The wrong digit entered at each index, or empty when none is recorded.
	/// </summary>
	public string[] wrongCells;

	public NotesData[] notes;

	public int errors = 0;

	public bool NotLastStep => currentStepId < history.Count - 1;

	public bool NotFirstStep => currentStepId > -1;

	public Game()
	{
		history = new List<HistoryStep>();
		currentStepId = -1;
	}

	public Game(int difficulty)
	{
		this.difficulty = difficulty;

		filledCells = new List<int>();

		hintCells = new List<int>();

		level = GameManager.Instance.levelManager.SelectPuzzle(difficulty);

		emptyCells = new List<int>();

		for (var i = 0; i < level.level.Length; i++)
		{
			if (level.level[i] == '0')
			{
				emptyCells.Add(i);
			}
		}

		wrongCells = new string[level.level.Length];

		notes = new NotesData[level.level.Length];

		// With AutoFill on, every blank cell starts with notes for the digits its row, column and
		// box don't already rule out.
		if (Settings.AutoFill)
		{
			for (var j = 0; j < level.level.Length; j++)
			{
				if (level.level[j] != '0')
				{
					continue;
				}

				notes[j] = new NotesData(GetFillNotes(j, level.level));
			}
		}

		GameManager.Instance.Time = 0f;
	}

	//Used by game initialization to fill all the necessary nodes
	private string GetFillNotes(int index, string level)
	{
		// Starts from all nine digits and replaces each one found among the given digits in the
		// same row, column or 3x3 box with '0'. Peers holding 5 and 7 give "123406089", and
		// NotesData keeps all nine characters, placeholders included.
		var notes = "123456789";

		var row = GetRow(index);
		var column = GetColumn(index);

		for (var i = 0; i < level.Length; i++)
		{
			if (level[i] == '0')
			{
				continue;
			}

			var tmpRow = GetRow(i);
			var tmpColumn = GetColumn(i);

			if (tmpRow == row || tmpColumn == column
			    || (GetRow(index) / 3 == GetRow(i) / 3
			        && GetColumn(index) / 3 == GetColumn(i) / 3))
			{
				notes = notes.Replace(level[i], '0');
			}
		}

		return notes;
	}

	private int GetRow(int index)
	{
		return index % 9;
	}

	private int GetColumn(int index)
	{
		return index / 9;
	}

	public void Save()
	{
		PlayerPrefs.SetString("game", JsonUtility.ToJson(this));
	}


	//--------------------------------------------------------------------------------
	public void NewHistory()
	{
		history = new List<HistoryStep>();
	}

	public void UpdateHistory(HistoryAction newAction)
	{
		//Prune steps/actions that couldve been performed after the player continued with different paths after undos
		for (var k = history.Count - 1; k > currentStepId; k--)
		{
			history.RemoveAt(k);
		}

		// A single action becomes its own one-action step.
		var historyStep = new HistoryStep();
		historyStep.actions.Add(newAction);
		history.Add(historyStep);

		currentStepId = history.Count - 1;
	}

	public void UpdateHistory(HistoryStep historyStep)
	{
		//Prune steps/actions that couldve been performed after the player continued with different paths after undos
		for (var k = history.Count - 1; k > currentStepId; k--)
		{
			history.RemoveAt(k);
		}

		history.Add(historyStep);

		currentStepId = history.Count - 1;
	}

	public static Game Load()
	{
		var game = JsonUtility.FromJson<Game>(PlayerPrefs.GetString("game"));
		game.SetHistory(game.history, game.currentStepId);
		return game;
	}

	public void CellFilled(int cellId)
	{
		filledCells.Add(cellId);
		notes[cellId] = new NotesData();
	}

	public void CellHint(int cellId)
	{
		hintCells.Add(cellId);
		wrongCells[cellId] = "";
		notes[cellId] = new NotesData();
	}

	public void CellCleared(int cellId)
	{
		filledCells.Remove(cellId);
		wrongCells[cellId] = "";
		notes[cellId] = new NotesData();
	}

	public void CellWrong(int cellId, string number)
	{
		wrongCells[cellId] = number;
		notes[cellId] = new NotesData();
	}

	/// <summary>
	/// Toggles number in the cell's saved notes, creating the entry on first use.
	/// </summary>
	public void NotesChanged(int cellId, string number)
	{
		if (notes[cellId] == null)
		{
			notes[cellId] = new NotesData
			{
				numbers =
				{
					number
				}
			};
		}
		else if (notes[cellId].numbers.Contains(number))
		{
			notes[cellId].numbers.Remove(number);
		}
		else
		{
			notes[cellId].numbers.Add(number);
		}
	}

	/// <summary>
	/// Requires currentStepId of at least 0, as NotFirstStep reports. It reverts each action of the
	/// current step, then moves the pointer back, so the step stays in the list until a new step
	/// replaces it.
	/// </summary>
	public void Undo()
	{
		var oldStep = history[currentStepId];

		foreach (var action in oldStep.actions)
		{
			UndoAction(action);
		}

		currentStepId--;
	}

	private void UndoAction(HistoryAction action)
	{
		// Empty beforeData means the cell was blank: a filled cell leaves filledCells, and any
		// other cell loses its wrong digit and notes.
		if (string.IsNullOrEmpty(action.beforeData))
		{
			if (filledCells.Contains(action.cellId))
			{
				filledCells.Remove(action.cellId);
			}
			else
			{
				wrongCells[action.cellId] = "";
				notes[action.cellId] = new NotesData();
			}
		}
		else if (action.beforeNotesState)
		{
			// A notes state before the action means beforeData holds the note digits, which are
			// rebuilt here.
			notes[action.cellId] = new NotesData(action.beforeData);
			wrongCells[action.cellId] = "";
		}
		else
		{
			// Otherwise beforeData is treated as a wrong digit and is put back after the notes and
			// any fill are cleared.
			notes[action.cellId] = new NotesData();

			if (filledCells.Contains(action.cellId))
			{
				filledCells.Remove(action.cellId);
			}

			wrongCells[action.cellId] = action.beforeData;
		}
	}

	public void SetHistory(List<HistoryStep> history, int currentStateId)
	{
		this.history = history;
		currentStepId = currentStateId;
	}

	//----------------------------------------------------------------
	[Serializable]
	public class NotesData
	{
		public List<string> numbers;

		public NotesData()
		{
			numbers = new List<string>();
		}

		/// <summary>
		/// Splits the string into one entry per character.
		/// </summary>
		public NotesData(string notesData)
		{
			numbers = new List<string>();
			for (var index = 0; index < notesData.Length; index++)
			{
				numbers.Add(notesData[index].ToString());
			}
		}
	}
}
