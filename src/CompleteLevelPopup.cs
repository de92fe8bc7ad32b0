/*
 * Fills the level-complete popup's labels with the difficulty name, this run's time and the best
 * time for that difficulty.
 */
using Sudoku;
using UnityEngine;
using UnityEngine.UI;

public class CompleteLevelPopup : MonoBehaviour
{
    [SerializeField]
    private Text difficulty;

    [SerializeField]
    private Text currentTime;

    [SerializeField]
    private Text bestTime;

    public void Init()
    {
        difficulty.text = UIController.Instance.CurrentDifficultyText;
        currentTime.text = Statistics.TimeHelperString(GameManager.Instance.Time);
        // The best time is read as stored when Init runs, so it includes this run only if
        // Statistics.GameComplete ran first.
        bestTime.text = Statistics.TimeHelperString(Statistics.Instance.CurrentStatistics.bestTime);
    }
}
