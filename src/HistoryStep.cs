/*
 * Groups the actions that Game.Undo reverts together as one step.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HistoryStep
{
	public List<HistoryAction> actions = new List<HistoryAction>();
}
