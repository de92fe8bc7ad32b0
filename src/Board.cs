/*
 * Holds the ordered sudoku cells, rebuilds their look from the saved game kept by GameManager, and
 * turns player input and cell events into undo history, saves, highlighting and a victory check.
 * Init must run before input: on its first call it subscribes to every cell's events once, then
 * replays answer, empty, filled, hint, wrong and notes data into cells by index. Input goes
 * NumberButtonClick, Erase or Hint into Cell methods, whose events come back to the handlers here,
 * which report the cell's list index to GameManager. Saved indexes and history cell ids all use
 * positions in this list, so its order, set by OrderBoard, must stay fixed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Board : MonoBehaviour
{
    /// <summary>
    /// List position is the index passed to GameManager and stored in history; OrderBoard sorts it
    /// by LevelIndex.
    /// </summary>
    public List<Cell> cells;
    public Cell selectedCell;

    public event Action onVictory;
    public event Action onSelected;
    public event Action<Cell> onCellStateChanged;

    /// <summary>
    /// Keeps Init from subscribing the handlers again on a later call, which would run each handler
    /// several times per event.
    /// </summary>
    private bool isCallbacksSet;

    /// <summary>
    /// Makes the sort runnable from the component's context menu in the Unity inspector.
    /// </summary>
    [ContextMenu("Order Board")]
    public void OrderBoard()
    {
        cells.Sort((c1, c2) => c1.LevelIndex.CompareTo(c2.LevelIndex));
    }

    public void Init(bool newGame)
    {
        if (!isCallbacksSet)
            SetCallbacks();

        // Runs answer.Length times, so cells must hold at least that many entries; each cell takes
        // the answer character at its own LevelIndex, e.g. LevelIndex 10 gets answer[10].
        for (int i = 0; i < GameManager.Instance.Game.level.answer.Length; ++i)
            cells[i].Init(GameManager.Instance.Game.level.answer[cells[i].LevelIndex].ToString());

        // States are replayed in order hidden, filled, hint, wrong, notes, so later lists act on
        // cells already set by earlier ones.
        for (int i = 0; i < GameManager.Instance.Game.emptyCells.Count; ++i)
            cells[GameManager.Instance.Game.emptyCells[i]].Hide();

        for (int i = 0; i < GameManager.Instance.Game.filledCells.Count; ++i)
            cells[GameManager.Instance.Game.filledCells[i]].Fill();

        for (int i = 0; i < GameManager.Instance.Game.hintCells.Count; ++i)
            cells[GameManager.Instance.Game.hintCells[i]].SetHintState();

        for (int i = 0; i < GameManager.Instance.Game.wrongCells.Length; ++i)
        {
            // A wrong value is skipped for a cell already Filled, and a null or empty entry means
            // the cell has no wrong value.
            if (cells[i].state != Cell.State.Filled && !string.IsNullOrEmpty(GameManager.Instance.Game.wrongCells[i]))
                cells[i].Wrong(GameManager.Instance.Game.wrongCells[i]);

        }

        for (int i = 0; i < GameManager.Instance.Game.notes.Length; ++i)
        {
            // A null notes entry means that cell has no notes.
            if (GameManager.Instance.Game.notes[i] != null)
                for (int j = 0; j < GameManager.Instance.Game.notes[i].numbers.Count; ++j)
                    cells[i].AddNote(GameManager.Instance.Game.notes[i].numbers[j]);

        }

        selectedCell = null;

        // A new game fades every cell and its notes in; a resumed game only clears highlighting,
        // which also tells GameManager nothing is selected.
        if (newGame)
        {
            for (int i = 0; i < cells.Count; ++i)
            {
                cells[i].FadeIn();
                cells[i].FadeInNotes();
            }
        }
        else
            ClearCells();
    }

    /// <summary>
    /// Linear scan with x as column and y as row; returns null when no cell matches.
    /// </summary>
    public Cell GetCellByCoords(int x, int y)
    {
        for (int i = 0; i < cells.Count; ++i)

        {
            if (cells[i].column == x && cells[i].row == y)
                return cells[i];
        }

        return null;
    }

    public void NumberButtonClick(string number, bool notes)
    {
        if (selectedCell == null)
            return;

        // Pressing the digit a wrong cell already shows, outside notes mode, erases it instead of
        // entering it again.
        if (selectedCell.state == Cell.State.Wrong && number == selectedCell.Text.text && !notes)
            Erase();
        else
        {
            HistoryStep step = new HistoryStep();
            HistoryAction act;

            // With AutoClear on, records in the same step the note removals for peers in the same
            // row, column or block, using the selected cell's current number; e.g. notes "37" lose
            // "3" to become "7" and stay in notes, while notes "3" become "" with afterNotesState
            // false.
            if (Sudoku.Settings.AutoClear)
            {
                //ищем клетки которые нужно автоматически почистить после ввода
                for (int i = 0; i < cells.Count; ++i)
                {
                    if (cells[i].state == Cell.State.Notes)
                    {
                        if (selectedCell.row == cells[i].row
                            || selectedCell.column == cells[i].column
                            || selectedCell.cell == cells[i].cell)
                        {
                            if (cells[i].NotesData.Contains(selectedCell.number))
                            {
                                HistoryAction ha = new HistoryAction();
                                ha.cellId = i;
                                ha.beforeNotesState = true;
                                ha.beforeData = cells[i].NotesData;
                                ha.afterNotesState = cells[i].NotesData.Length > 1;
                                ha.afterData = cells[i].NotesData.Replace(selectedCell.number, "");
                                step.actions.Add(ha);
                            }
                        }
                    }
                }
            }

            // The selected cell's own action is added last, after any peer actions.
            act = new HistoryAction();
            act.cellId = cells.IndexOf(selectedCell);
            act.beforeNotesState = selectedCell.state == Cell.State.Notes;
            // Before-data is the notes string when the cell is in notes mode, otherwise its
            // displayed text.
            act.beforeData = act.beforeNotesState ? selectedCell.NotesData : selectedCell.Text.text;
            act.afterNotesState = notes;



            if (act.afterNotesState)
            {
                if (act.beforeNotesState)
                {
                    //в notes если есть такой то убираем его если нет добавляем
                    if (selectedCell.NotesData.Contains(number))
                    {
                        act.afterData = selectedCell.NotesData.Replace(number, "");
                    }
                    else
                    {
                        act.afterData = selectedCell.NotesData + number;
                    }
                }
                else
                {
                    // Switching a value cell into notes drops the value and starts the notes with
                    // just this digit.
                    act.afterData = number;
                }


            }
            else
                act.afterData = act.beforeData == number ? "" : number;


            step.actions.Add(act);
            // History is stored before the cell changes; the cell call below can raise events
            // handled by the methods further down.
            GameManager.Instance.Game.UpdateHistory(step);


            selectedCell.NumberButtonClick(number, notes);

            GameManager.Instance.Save();
        }
    }

    public void Hint()
    {
        if (selectedCell == null)
            return;

        // State updates and victory checks happen in OnCellHint when the cell raises its hint
        // event.
        selectedCell.Hint();

        GameManager.Instance.Save();
    }

    public void Erase()
    {
        if (selectedCell == null)
            return;

        // Erase always ends with an empty, non-notes cell, and the undo action keeps what it held
        // before.
        HistoryAction act = new HistoryAction();
        act.cellId = cells.IndexOf(selectedCell);
        act.beforeNotesState = selectedCell.state == Cell.State.Notes;
        act.beforeData = act.beforeNotesState ? selectedCell.NotesData : selectedCell.Text.text;
        act.afterData = "";
        act.afterNotesState = false;
        GameManager.Instance.Game.UpdateHistory(act);

        selectedCell.Erase();


        // Highlighting is rebuilt and the cell reselected so the board still shows the selection
        // after erasing.
        ClearCells();
        HighlightCells(selectedCell);
        selectedCell.Select();

        GameManager.Instance.CellSelected(cells.IndexOf(selectedCell));

        GameManager.Instance.Save();
    }

    void OnCellSelected(Cell newCell)
    {
        // Reselecting the current cell does nothing, so no extra select event reaches GameManager.
        if (selectedCell == newCell)
            return;

        selectedCell = newCell;
        onSelected();

        ClearCells();

        HighlightCells(newCell);

        GameManager.Instance.CellSelected(cells.IndexOf(newCell));
    }

    void SetCallbacks()
    {
        foreach (Cell cell in cells)
        {
            cell.onSelected += OnCellSelected;
            cell.onFilled += OnCellFilled;
            cell.onHint += OnCellHint;
            cell.onClear += OnCellCleared;
            cell.onWrong += OnCellWrong;
            cell.onNotes += OnNotesChanged;
            // Adds the board event's delegate as it is at this moment, so only handlers already
            // subscribed to onCellStateChanged before Init receive these forwarded calls.
            cell.onStateChanged += onCellStateChanged;
            cell.highlighNumber += OnHighlightNumber;
        }

        isCallbacksSet = true;
    }

    void ClearCells()
    {
        foreach (Cell cell in cells)
        {
            cell.Clear();
        }

        GameManager.Instance.CellUnselected();
    }

    void OnHighlightNumber(string number)
    {
        foreach (Cell cell in cells)
        {
            cell.HighlightNumber(number);

        }
    }

    /// <summary>
    /// Marks every cell sharing a column, row or block with the given cell, including the cell
    /// itself.
    /// </summary>
    void HighlightCells(Cell newCell)
    {
        foreach (Cell cell in cells)
        {
            if (cell.column == newCell.column
                || cell.row == newCell.row
                || cell.cell == newCell.cell)
                cell.Highlight();
        }
    }

    void OnCellFilled(Cell newCell)
    {
        GameManager.Instance.CellFilled(cells.IndexOf(newCell));
        onCellStateChanged?.Invoke(newCell);

        // With AutoCheck on, a fill also drops the selection and all highlighting.
        if (Sudoku.Settings.AutoCheck)
        {
            selectedCell = null;
            ClearCells();
        }

        // One pass clears matching notes when AutoClear is on and checks that every cell is
        // correctly filled; victory fires only if all are.
        bool isAllCorrect = true;
        for (int i = 0; i < cells.Count; ++i)
        {
            if (Sudoku.Settings.AutoClear)
            {
                cells[i].AutoClearNotes(newCell, i);
            }
            isAllCorrect = isAllCorrect && cells[i].IsCorrectlyFilled;
        }

        if (isAllCorrect)
            onVictory?.Invoke();
    }



    void OnCellHint(Cell newCell)
    {
        GameManager.Instance.CellHint(cells.IndexOf(newCell));
        onCellStateChanged?.Invoke(newCell);

        // A hint always drops the selection, unlike a fill, which does so only with AutoCheck.
        selectedCell = null;
        ClearCells();

        bool isAllCorrect = true;
        for (int i = 0; i < cells.Count; ++i)
        {
            if (Sudoku.Settings.AutoClear)
            {
                cells[i].AutoClearNotes(newCell, i);
            }
            isAllCorrect = isAllCorrect && cells[i].IsCorrectlyFilled;
        }

        if (isAllCorrect)
            onVictory?.Invoke();
    }

    void OnCellCleared(Cell newCell)
    {
        GameManager.Instance.CellCleared(cells.IndexOf(newCell));
    }

    void OnCellWrong(Cell newCell, string number)
    {
        GameManager.Instance.CellWrong(cells.IndexOf(newCell), number);

        // Highlights the wrongly entered digit across the board.
        OnHighlightNumber(number);
    }

    void OnNotesChanged(Cell newCell, string number)
    {
        GameManager.Instance.NotesChanged(cells.IndexOf(newCell), number);

        // A notes change removes any digit highlighting from all cells.
        foreach (Cell cell in cells)
            cell.UnhighlightNumber();
    }

    /// <summary>
    /// False when a Filled or FilledOnInit cell in the same row, column or block already holds the
    /// number.
    /// </summary>
    bool IsNotePossible(Cell currentCell, string number)
    {
        for (int i = 0; i < cells.Count; ++i)
        {
            if (cells[i].state == Cell.State.Filled || cells[i].state == Cell.State.FilledOnInit)
            {
                if (cells[i].number == number)
                {
                    if (cells[i].row == currentCell.row || cells[i].column == currentCell.column || cells[i].cell == currentCell.cell)
                        return false;
                }
            }
        }

        return true;
    }

    string GetInitNotes(Cell cell)
    {
        // Starts from every digit and replaces each digit given at start by a peer with "0"; peers
        // holding 2 and 7 give "103456089".
        string result = "123456789";

        for (int i = 0; i < cells.Count; ++i)
        {
            if (cells[i].row == cell.row || cells[i].column == cell.column || cells[i].cell == cell.cell)
            {
                if (cells[i].state == Cell.State.FilledOnInit)
                    result = result.Replace(cells[i].Text.text, "0");
            }
        }


        return result;
    }

    void AutoClearCellNotes(Cell newCell, int cellIndex)
    {
        if (cells[cellIndex].state == Cell.State.Notes)
        {
            if (newCell.row == cells[cellIndex].row
                || newCell.column == cells[cellIndex].column
                || newCell.cell == cells[cellIndex].cell)
            {
                if (cells[cellIndex].NotesData.Contains(newCell.number))
                {
                    // GameManager is told about the note change before the note is removed from
                    // the cell.
                    GameManager.Instance.NotesChanged(cellIndex, newCell.number);
                    cells[cellIndex].RemoveNote(newCell.number);
                }
            }
        }
    }
}
