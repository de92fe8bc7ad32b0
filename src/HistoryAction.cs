/*
 * Records one cell change for undo: the cell index, its data before and after, and whether each
 * side held notes rather than a number.
 */
using System;
using UnityEngine;

[System.Serializable]
public class HistoryAction
{
	public int cellId;

	public string beforeData;

	public string afterData;

	public bool beforeNotesState;

	public bool afterNotesState;

	public HistoryAction()
	{
	}

	public HistoryAction(int cellId, string oldData, bool oldNotes, string newData, bool newNotes)
	{
		this.cellId = cellId;
		beforeData = oldData;
		beforeNotesState = oldNotes;
		afterData = newData;
		afterNotesState = newNotes;
	}
}
