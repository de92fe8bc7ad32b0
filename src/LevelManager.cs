/*
 * Holds five difficulty lists of puzzles, each a puzzle string paired with its solution, and picks
 * one at random for a given difficulty. The lists are serialized on the component, and the
 * inspector context action parses a text asset of 81-character lines into them. Levels bundles the
 * five lists in order at first access, so index 0 is levels1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    [Serializable]
    public class LevelData
    {
        public string level;
        public string answer;

        public bool Correct
        {
            get
            {
                return !(string.IsNullOrEmpty(level) || string.IsNullOrEmpty(answer));
            }
        }

        /// <summary>
        /// Lines of any length other than 81 are logged and dropped, so blank lines are skipped. A
        /// line containing '0' fills level and any other fills answer; a second line of the same
        /// kind is logged and dropped, so the two halves may come in either order.
        /// </summary>
        public void UploadString(string levelString)
        {
            if (levelString.Length != 81)
            {
                Debug.LogError("[LevelManager] String is not correct: " + levelString);
                return;
            }

            if (levelString.Contains("0"))
            {
                if (string.IsNullOrEmpty(level))
                {
                    level = levelString;
                    return;
                }
                else
                {
                    Debug.LogError("[LevelManager] Level already has a level: " + levelString);
                    return;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(answer))
                {
                    answer = levelString;
                    return;
                }
                else
                {
                    Debug.LogError("[LevelManager] Level already has an answer: " + levelString);
                    return;
                }
            }
        }
    }

    public TextAsset levels1Text;
    public TextAsset levels2Text;
    public TextAsset levels3Text;
    public TextAsset levels4Text;
    public TextAsset levels5Text;

    private List<List<LevelData>> levels = null;

    private List<List<LevelData>> Levels
    {
        get
        {
            if (levels == null)
            {
                levels = new List<List<LevelData>>();

                levels.Add(levels1);
                levels.Add(levels2);
                levels.Add(levels3);
                levels.Add(levels4);
                levels.Add(levels5);
            }
            return levels;
        }
    }

    public List<LevelData> levels1;
    public List<LevelData> levels2;
    public List<LevelData> levels3;
    public List<LevelData> levels4;
    public List<LevelData> levels5;

    [ContextMenu("Load Level")]
    public void LoadLevel()
    {
        levels1 = LoadLevels(levels1Text);
    }

    List<LevelData> LoadLevels(TextAsset levelsText)
    {
        List<LevelData> list = new List<LevelData>();

        string[] levelsStrings = levelsText.text.Split('\n');
        // Pairs come from consecutive lines. For P1, A1, P2, A2: P1 and A1 complete the first
        // pair, P2 pushes it to the list and starts the second, and A2 completes that one.
        LevelData levelData = new LevelData();
        for (int i = 0; i < levelsStrings.Length; i++)
        {
            if (levelData.Correct == false)
            {
                levelData.UploadString(levelsStrings[i]);
            }
            else
            {
                list.Add(levelData);
                levelData = new LevelData();
                levelData.UploadString(levelsStrings[i]);
            }
        }

        // The last pair has no following line to push it, so it is added here if complete.
        if (levelData.Correct && list.Contains(levelData) == false)
        {
            list.Add(levelData);
        }

        return list;
    }

    public LevelData SelectPuzzle(int difficulty)
    {
        // Random.Range with ints excludes the maximum, so any entry can be chosen; difficulty must
        // be 0 to 4 and that list must be non-empty.
        return Levels[difficulty][UnityEngine.Random.Range(0, Levels[difficulty].Count)];
    }
}
