/*
 * Each Play sets up one run of the game. It sends console output into Output, points the
 * PlayerPrefs and remote-config environment variables at the given or new files, sets the
 * platform, and then builds the Session. Tests drive that session with text commands through Do
 * and its tap helpers, and reach scene objects by path. Console output, the environment variables
 * and Application.platform belong to the whole process, so a new Play replaces whatever an earlier
 * one set.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// A run of the game as host/ starts it, with its own PlayerPrefs file, played by commands.
    /// </summary>
    public class Play
    {
        public const string Container = "Canvas/SettingsScreen/Background/Container/";
        public const string Popup = "Canvas/SettingsPopup/Background/Container/";

        public readonly Session Session;
        public readonly StringWriter Output = new StringWriter();

        public Play(string prefs = null, string remote = null, RuntimePlatform? platform = null)
        {
            // Logged lines collect here, so tests can search them after the commands have run.
            Console.SetOut(Output);
            // With no prefs given, the run gets a new temp path that has no file behind it yet.
            Environment.SetEnvironmentVariable("SUDOKU_PLAYERPREFS", prefs ?? NewFile());
            // A null value removes the variable, so no remote config is set unless one is passed.
            Environment.SetEnvironmentVariable("SUDOKU_REMOTE_CONFIG", remote);
            Application.platform = platform ?? RuntimePlatform.LinuxPlayer;
            // The Session is created last, so the environment and platform above are already set
            // when it starts.
            Session = new Session();
        }

        public static string NewFile(string content = null)
        {
            // The Guid keeps each test's file apart from every other test's file.
            var path = Path.Combine(Path.GetTempPath(), "sudoku-" + Guid.NewGuid() + ".json");
            if (content != null)
            {
                File.WriteAllText(path, content);
            }
            return path;
        }

        /// <summary>
        /// A PlayerPrefs file that holds the given ints, as a run before this one left them.
        /// </summary>
        public static string Prefs(string ints) => NewFile("{\"ints\":{" + ints + "},\"floats\":{},\"strings\":{}}");

        /// <summary>
        /// Returns the screen text from the last command only, or null when no commands are given.
        /// </summary>
        public string Do(params string[] commands)
        {
            string screen = null;
            foreach (var command in commands)
            {
                screen = Session.Run(command);
            }
            return screen;
        }

        public T Get<T>(string path) => Session.Find(path).GetComponent<T>();

        public Cell Cell(int row, int column) => Get<Cell>($"Canvas/Board/R{row}C{column}");

        /// <summary>
        /// Takes cells in board order. First throws InvalidOperationException when fewer than
        /// skip+1 cells have that state.
        /// </summary>
        public Cell First(Cell.State state, int skip = 0) =>
            Get<Board>("Canvas/Board").cells.Where(c => c.state == state).Skip(skip).First();

        public string Answer(Cell cell) => GameManager.Instance.Game.level.answer[cell.LevelIndex].ToString();

        /// <summary>
        /// Gives any digit but the answer: "1" unless the answer is 1, in which case "2".
        /// </summary>
        public string WrongDigit(Cell cell) => Answer(cell) == "1" ? "2" : "1";

        /// <summary>
        /// Cell row and column count from zero, but board paths count from one, hence the +1.
        /// </summary>
        public string Tap(Cell cell) => Do($"tap Canvas/Board/R{cell.row + 1}C{cell.column + 1}");

        public string Enter(Cell cell, string digit) => Do($"tap Canvas/Board/R{cell.row + 1}C{cell.column + 1}", "tap Canvas/Portrait/Numbers/" + digit);
    }
}
