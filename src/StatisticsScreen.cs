/*
 * Shows one difficulty's statistics in four text fields, refreshing them whenever the difficulty
 * widget reports a change and, on Init, for the game's current difficulty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StatisticsScreen : FullScreen
{
	public DifficultyWidget difficultyWidget;

	[SerializeField] private Text gamesCompleted;
	[SerializeField] private Text bestTime;
	[SerializeField] private Text averageTime;
	[SerializeField] private Text longestWinStreak;


	// Start is called before the first frame update
	void Start()
	{
		// The widget passes the chosen difficulty, which SetStatistics uses as the index into
		// Statistics.Instance.stats.
		difficultyWidget.onValueChanged += SetStatistics;
	}

	void SetStatistics(int difficulty)
	{
		var diffStats = Statistics.Instance.stats[difficulty];
		gamesCompleted.text = diffStats.gamesCompleted.ToString();
		// A best time of Single.MaxValue and an average time of 0 are shown as "-" instead of a
		// formatted time.
		bestTime.text = diffStats.bestTime != Single.MaxValue ? Statistics.TimeHelperString(diffStats.bestTime) : "-";
		averageTime.text = Math.Abs(diffStats.averageTime - 0) != 0 ? Statistics.TimeHelperString(diffStats.averageTime) : "-";
		longestWinStreak.text = diffStats.longestWinStreak.ToString();
	}

	public override void Init()
	{
		difficultyWidget.Difficulty = GameManager.Instance.CurrentDifficulty;
		SetStatistics(GameManager.Instance.CurrentDifficulty);
	}
}
