/*
 * Keeps per-difficulty game records and lifetime totals, and reports games to analytics. The
 * instance is loaded lazily from JSON under the "statistics" PlayerPrefs key, or built with five
 * fresh slots, and CurrentStatistics picks the slot for the game's current difficulty. Each start,
 * win or loss updates that slot and the totals, saves the whole object as JSON and sends an
 * analytics event.
 */
using UnityEngine;

using Evergreen.Analytics;

public class Statistics
{
	private const string TOTAL_FINISHES_KEY = "total_finishes";
	private const string TOTAL_STARTS_KEY = "total_starts";
	private const string TOTAL_WINS_KEY = "total_wins";

	/// <summary>
	/// Built once and reused for every start event.
	/// </summary>
	private static readonly GenericAnalyticsEvent gameStartAnalytics = new GenericAnalyticsEvent()
			.Parameter("st1", "gameplay")
			.Parameter("name", "game_started")
			.Parameter("value", 1);

	private static Statistics instance = null;

	public static Statistics Instance
	{
		get
		{
			if (instance == null)
				instance = Load();

			return instance;
		}
	}

	/// <summary>
	/// Totals sit under their own PlayerPrefs keys; JsonUtility writes only instance fields, so
	/// they are not part of the saved JSON.
	/// </summary>
	public static int TotalFinishes
	{
		get
		{
			return PlayerPrefs.GetInt(TOTAL_FINISHES_KEY, 0);
		}

		set
		{
			PlayerPrefs.SetInt(TOTAL_FINISHES_KEY, value);
		}
	}

	public static int TotalStarts
	{
		get
		{
			return PlayerPrefs.GetInt(TOTAL_STARTS_KEY, 0);
		}

		set
		{
			PlayerPrefs.SetInt(TOTAL_STARTS_KEY, value);
		}
	}

	public static int TotalWins
	{
		get
		{
			return PlayerPrefs.GetInt(TOTAL_WINS_KEY, 0);
		}

		set
		{
			PlayerPrefs.SetInt(TOTAL_WINS_KEY, value);
		}
	}

	/// <summary>
	/// A new Statistics has five null slots; Load's fresh branch fills them, and loading from JSON
	/// sets the array from the saved data.
	/// </summary>
	public StatisticsPerDifficulty[] stats = new StatisticsPerDifficulty[5];

	public StatisticsPerDifficulty CurrentStatistics
	{
		get
		{
			return stats[GameManager.Instance.CurrentDifficulty];
		}
	}

	public void GameComplete(float time)
	{
		// bestTime starts at float.MaxValue, so the first win's time always becomes the best.
		CurrentStatistics.bestTime = Mathf.Min(CurrentStatistics.bestTime, time);

		// Running mean over the games won: gamesFinished starts at 1, so it counts this win too. A
		// 200 s mean over 3 wins plus a 100 s win gives (600 + 100) / 4 = 175. The count is
		// incremented only after the mean, so the order matters.
		CurrentStatistics.averageTime = (CurrentStatistics.averageTime * (CurrentStatistics.gamesFinished - 1) + time) / CurrentStatistics.gamesFinished;
		CurrentStatistics.gamesCompleted++;
		CurrentStatistics.gamesFinished++;
		CurrentStatistics.currentWinStreak++;
		// With streak 3 and longest 5, one more win gives streak 4 and longest still 5.
		CurrentStatistics.longestWinStreak = Mathf.Max(CurrentStatistics.longestWinStreak, CurrentStatistics.currentWinStreak);

		TotalFinishes++;
		TotalWins++;

		Save();

		SendFinishedGameAnalytics((int)time);
	}

	/// <summary>
	/// A loss resets the current streak and counts toward gamesCompleted, but not toward the
	/// running mean, which counts wins only.
	/// </summary>
	public void GameLost(float time)
	{
		CurrentStatistics.currentWinStreak = 0;
		CurrentStatistics.gamesCompleted++;

		TotalFinishes++;

		Save();

		SendFinishedGameAnalytics((int)time);
	}

	public void GameStarted()
	{
		CurrentStatistics.gamesStarted++;
		TotalStarts++;

		Save();

		gameStartAnalytics.SendEvent();
	}

	void Save()
	{
		PlayerPrefs.SetString("statistics", JsonUtility.ToJson(this));
	}

	public static Statistics Load()
	{
		if (PlayerPrefs.HasKey("statistics"))
		{
			return JsonUtility.FromJson<Statistics>(PlayerPrefs.GetString("statistics"));
		}
		else
		{
			Statistics instance = new Statistics();

			for (int i = 0; i < 5; i++)
			{
				instance.stats[i] = new StatisticsPerDifficulty();
			}

			return instance;
		}
	}

	[System.Serializable]
	public class StatisticsPerDifficulty
	{
		public int gamesCompleted = 0;
		public int gamesStarted = 0;
		/// <summary>
		/// Starts at 1, not 0: one more than the games won.
		/// </summary>
		public int gamesFinished = 1;
		public float bestTime = float.MaxValue;
		public float averageTime = 0;

		public int currentWinStreak = 0;
		public int longestWinStreak = 0;
	}

	#region Time

	/// <summary>
	/// Truncates to whole seconds and drops the hours field when it is zero: 95.7 gives 1:35, and
	/// 3725 gives 1:02:05.
	/// </summary>
	public static string TimeHelperString(float time)
	{
		int hours = (int)time / 3600;
		int minutes = (int)((time - hours * 3600) / 60.0f);
		int seconds = (int)time - hours * 3600 - minutes * 60;

		string result;

		if (hours == 0)
			result = string.Format("{0}:{1:00}", minutes, seconds);
		else
			result = string.Format("{0}:{1:00}:{2:00}", hours, minutes, seconds);

		return result;
	}

	#endregion

	#region Analytics

	/// <summary>
	/// The caller's int cast truncates the time, so 95.7 s is reported as 95.
	/// </summary>
	private void SendFinishedGameAnalytics(int gameTime)
	{
		new GenericAnalyticsEvent()
			.Parameter("st1", "gameplay")
			.Parameter("name", "game_finished")
			.Parameter("value", gameTime)
			.SendEvent();
	}

	#endregion
}
