/*
 * Scene-wide access point that owns the current Game, forwards cell events to it, and keeps
 * session values such as the selected cell, elapsed time, notes mode and difficulty in
 * PlayerPrefs. NewGame creates a game and saves it right away; otherwise the saved "game" key is
 * loaded on first access. Progress and error counts raise onGameAlmostEnded, a third error with
 * the errors limit on loses the game, and GameEnd drops both the cached and the saved game.
 */
using Evergreen.Interaction.PlayerPrefStorageSys;
using Sudoku;
using UnityEngine;
using UnityEngine.Events;
using Evergreen.Interaction.PlayerPrefStorageSys.DefaultsManagement;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Number of unfilled cells left at which the game counts as almost ended.
	/// </summary>
	private const int EMPTY_CELL_THRESHOLD = 10;
	
	[SerializeField]
	private PlayerPrefKey difficultyKey;

	private static GameManager instance;

	public LevelManager levelManager;

	private Game game;

	private int currentDifficulty;

	public UnityEvent onGameEnded;

	public UnityEvent onNewGameStarted;

	public UnityEvent onGameAlmostEnded;

	public static GameManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<GameManager>();
			}

			return instance;
		}
	}

	public bool IsAvailableLevelForResume => Game != null;

	public Game Game
	{
		get
		{
			// Loads only when nothing is cached and a save exists. A loaded game with fewer than
			// 10 cells left raises onGameAlmostEnded at once.
			if (game == null && PlayerPrefs.HasKey("game"))
			{
				game = Game.Load();
				if (game.emptyCells.Count - game.filledCells.Count < EMPTY_CELL_THRESHOLD)
				{
					onGameAlmostEnded.Invoke();
				}
			}

			return game;
		}
	}

	public int SelectedCellId
	{
		get
		{
			if (PlayerPrefs.HasKey("SelectedCell"))
			{
				return PlayerPrefs.GetInt("SelectedCell");
			}

			// -1 stands for no selection, the same value CellUnselected stores.
			return -1;
		}
		set { PlayerPrefs.SetInt("SelectedCell", value); }
	}

	public float Time
	{
		get
		{
			if (PlayerPrefs.HasKey("Time"))
			{
				return PlayerPrefs.GetFloat("Time");
			}

			return 0f;
		}
		set { PlayerPrefs.SetFloat("Time", value); }
	}

	public bool IsNotes
	{
		get { return PlayerPrefs.HasKey("IsNotes") && PlayerPrefs.GetInt("IsNotes") == 1; }
		set { PlayerPrefs.SetInt("IsNotes", value ? 1 : 0); }
	}

	public int CurrentDifficulty
	{
		get
		{
			// Reads the stored difficulty on every access, falling back to the configured default
			// for difficultyKey.
			currentDifficulty = PlayerPrefs.GetInt(difficultyKey.Key, DefaultsStorage.Instance.GetIntDefault(difficultyKey));
			return currentDifficulty;
		}
		set
		{
			currentDifficulty = value;
			PlayerPrefs.SetInt(difficultyKey.Key, value);
		}
	}
	
	public void GameEnd()
	{
		game = null;
		PlayerPrefs.DeleteKey("game");
		onGameEnded.Invoke();
	}

	public void NewGame()
	{
		game = new Game(CurrentDifficulty);
		Save();
		Statistics.Instance.GameStarted();
		onNewGameStarted.Invoke();
	}

	public void NewGame(int difficulty)
	{
		game = new Game(difficulty);
		game.NewHistory();
		Save();
		Statistics.Instance.GameStarted();
		onNewGameStarted.Invoke();
	}

	public void Save()
	{
		if (game != null)
		{
			game.Save();
		}
	}

	public void CellSelected(int cellId)
	{
		SelectedCellId = cellId;
	}

	public void CellUnselected()
	{
		SelectedCellId = -1;
	}

	public void CellFilled(int cellId)
	{
		game.CellFilled(cellId);
		// Fires when exactly 10 cells remain, for example 50 empty and 40 filled, so it signals as
		// progress reaches that mark.
		if (game.emptyCells.Count - EMPTY_CELL_THRESHOLD == game.filledCells.Count)
		{
			onGameAlmostEnded.Invoke();
		}
	}

	public void CellHint(int cellId)
	{
		game.CellHint(cellId);
	}

	public void CellCleared(int cellId)
	{
		game.CellCleared(cellId);
	}

	public void CellWrong(int cellId, string number)
	{
		game.CellWrong(cellId, number);
		game.errors++;
		UIController.Instance.UpdateErrorsLimit();

		if (!Settings.ErrorsLimit)
		{
			return;
		}

		// Exact comparisons raise the warning at the second error and the loss at the third.
		if (game.errors == 3)
		{
			UIController.Instance.GameLost();
		}
		else if (game.errors == 2)
		{
			onGameAlmostEnded.Invoke();
		}
	}

	public void Hint()
	{
		game.hints--;
	}

	public void NotesChanged(int cellId, string number)
	{
		game.NotesChanged(cellId, number);
	}

	public void Undo()
	{
		game.Undo();
		Save();
	}

	private void OnDestroy()
	{
		// Notes mode is switched off when this object is destroyed, so it does not carry over.
		IsNotes = false;
	}
}
