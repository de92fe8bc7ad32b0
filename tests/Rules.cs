/*
 * Every test but the time-format one begins with Fresh.Start, so its body runs in a fresh load and
 * the outer call returns at once. Each test builds a Play, drives it with commands or direct
 * calls, and then checks game state, scene objects or logged output. Together they cover undo
 * history, error counting, level-file pairing, statistics, time formats, screen-type bounds,
 * notes, stored defaults, back-key order, dropdown options and difficulty widgets.
 */
using System;
using System.Linq;
using Evergreen.i18n;
using Evergreen.Interaction.PlayerPrefStorageSys;
using Evergreen.Interaction.PlayerPrefStorageSys.DefaultsManagement;
using Host;
using Sudoku;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules, branches and error paths that the features rest on.
    /// </summary>
    public class Rules
    {
        private const string Container = Play.Container;
        private const string Popup = Play.Popup;

        [Fact]
        public void HistoryUndoesWrongEntriesFillsAndNotesAndANewMoveDropsUndoneSteps()
        {
            // Start answers true in the outer call once the fresh run has finished, so the rest
            // runs only inside the fresh load.
            if (Fresh.Start(this)) return;
            var play = new Play();
            var game = GameManager.Instance.Game;
            var cell = play.First(Cell.State.Empty);
            var index = play.Get<Board>("Canvas/Board").cells.IndexOf(cell);
            var wrong = play.WrongDigit(cell);
            play.Enter(cell, wrong);
            // Tapping the same wrong digit again clears the cell back to Empty.
            play.Do("tap Canvas/Portrait/Numbers/" + wrong);
            Assert.Equal(Cell.State.Empty, cell.state);
            play.Enter(cell, wrong);
            play.Do("tap Canvas/Portrait/Numbers/" + play.Answer(cell));
            Assert.Contains(index, game.filledCells);

            // The first undo takes back the fill and brings back the wrong entry. The second undo
            // takes back the wrong entry itself.
            play.Do("tap Canvas/Portrait/Undo");
            Assert.DoesNotContain(index, game.filledCells);
            Assert.Equal(wrong, game.wrongCells[index]);
            Assert.Equal(Cell.State.Wrong, cell.state);
            play.Do("tap Canvas/Portrait/Undo");
            Assert.Equal("", game.wrongCells[index]);
            Assert.Equal(Cell.State.Empty, cell.state);
            Assert.Equal(4, game.history.Count);

            play.Do("tap Canvas/Portrait/Notes");
            play.Enter(cell, "3");
            // Entering a note after two undos leaves 3 steps, not 5, so the new move dropped the
            // two undone steps: 4 - 2 + 1 = 3.
            Assert.Equal(3, game.history.Count);
            Assert.Equal(new[] { "3" }, game.notes[index].numbers);
            play.Do("tap Canvas/Portrait/Undo");
            Assert.Empty(game.notes[index].numbers);
            Assert.Equal("", cell.NotesData);
        }

        [Fact]
        public void ErrorsAreCountedWithoutLosingWhenTheLimitIsOff()
        {
            if (Fresh.Start(this)) return;
            // ErrorsLimit 0 turns the limit off.
            var play = new Play(Play.Prefs("\"ErrorsLimit\":0"));
            string screen = null;
            for (var i = 0; i < 3; i++)
            {
                // Each wrong entry leaves its cell Wrong, so each pass finds the next Empty cell.
                var cell = play.First(Cell.State.Empty);
                screen = play.Enter(cell, play.WrongDigit(cell));
            }
            Assert.Equal(3, GameManager.Instance.Game.errors);
            Assert.DoesNotContain("Mistakes", screen);
            // "open: -" means no window is open after three errors, so no loss screen appeared.
            Assert.Contains("open: -", screen);
        }

        [Fact]
        public void LevelManagerPairsLinesInEitherOrderAndRejectsWrongOnes()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            var levels = play.Get<LevelManager>("Systems/LevelManager");
            var pool = levels.levels2;
            // Lines in order: a pair; "123" is rejected; an answer ending in "\r" is rejected; a
            // pair given answer first; a level whose answer comes after a repeated level0, which
            // is rejected; then a level from levels3 that has no answer and must not appear.
            levels.levels1Text = new TextAsset(string.Join("\n",
                pool[0].level, pool[0].answer, "123", pool[1].answer + "\r", pool[1].answer, pool[1].level,
                pool[2].level, pool[0].level, pool[2].answer, levels.levels3[0].level));
            play.Do("menu Systems/LevelManager Load Level");
            // Pairs are compared as level plus answer, so a swapped or mixed-up pair would fail.
            Assert.Equal(pool.Select(l => l.level + l.answer), levels.levels1.Select(l => l.level + l.answer));
            var log = play.Output.ToString();
            Assert.Contains("[error] [LevelManager] String is not correct: 123", log);
            Assert.Contains("[error] [LevelManager] String is not correct: " + pool[1].answer + "\r", log);
            Assert.Contains("[error] [LevelManager] Level already has a level: " + pool[0].level, log);
        }

        [Fact]
        public void StatisticsKeepTheBestTheMeanOfWinsAndTheLongestStreakPastALoss()
        {
            if (Fresh.Start(this)) return;
            new Play();
            var statistics = Statistics.Instance;
            statistics.GameComplete(100);
            statistics.GameComplete(50);
            var easy = statistics.stats[0];
            // Wins of 100 and 50 give best 50, mean (100 + 50) / 2 = 75 and streak 2.
            Assert.Equal((50f, 75f, 2), (easy.bestTime, easy.averageTime, easy.longestWinStreak));
            statistics.GameLost(10);
            // The loss counts as a game but leaves the longest streak at 2.
            Assert.Equal((2, 3), (easy.longestWinStreak, easy.gamesCompleted));
            statistics.GameComplete(30);
            // The mean uses wins only: (100 + 50 + 30) / 3 = 60, with the loss of 10 left out. The
            // new streak of 1 does not lower the longest.
            Assert.Equal((30f, 60f, 2), (easy.bestTime, easy.averageTime, easy.longestWinStreak));
            var saved = Statistics.Load().stats;
            Assert.Equal((30f, 60f, 4), (saved[0].bestTime, saved[0].averageTime, saved[0].gamesCompleted));
            // Another difficulty that was never played keeps float.MaxValue as its best time.
            Assert.Equal(float.MaxValue, saved[1].bestTime);
        }

        [Fact]
        public void TimesAreTruncatedToSecondsWithHoursOnlyInStatistics()
        {
            // 3725.9 s becomes 3725 s, that is 1 h 2 min 5 s. Timer shows no hours, so the same
            // time reads as 62:05.
            Assert.Equal("1:02:05", Statistics.TimeHelperString(3725.9f));
            Assert.Equal("2:05", Statistics.TimeHelperString(125.9f));
            Assert.Equal("62:05", Timer.GetFormattedTime(3725.9f));
            // 59.99 is cut to 59, not rounded up to 1:00.
            Assert.Equal("0:59", Timer.GetFormattedTime(59.99f));
        }

        [Fact]
        public void ScreenTypeBoundsGoByTheLongSideOverTheShortSide()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            // Long side over short side: 1.383 is a tablet and 1.384 is 16x10, even in landscape
            // (1384 × 1000). The next bounds lie between 1.649 and 1.651, and between 1.827 and
            // 1.829.
            foreach (var (width, height, type) in new[]
                     {
                         (1000, 1383, ScreenType.Tablet), (1384, 1000, ScreenType.Mobile16x10), (1000, 1649, ScreenType.Mobile16x10),
                         (1000, 1651, ScreenType.Mobile16x9), (1000, 1827, ScreenType.Mobile16x9), (1000, 1829, ScreenType.Mobile2x1)
                     })
            {
                play.Do($"screen {width} {height}");
                Assert.Equal(type, OrientationManager.screenType);
                Assert.Equal(width > height ? Orientation.Landscape : Orientation.Portrait, OrientationManager.currentOrientation);
            }
        }

        [Fact]
        public void NotesHideUnderAnEntryComeBackOnEraseAndHighlightTheChosenDigit()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            var given = play.First(Cell.State.FilledOnInit);
            var digit = given.Text.text;
            // Picks a second digit that differs from the given cell's digit.
            var other = digit == "9" ? "8" : "9";
            var cell = play.First(Cell.State.Empty);
            play.Do("tap Canvas/Portrait/Notes");
            play.Enter(cell, digit);
            // Adds the other digit as a note too, then turns notes mode off.
            play.Do("tap Canvas/Portrait/Numbers/" + other, "tap Canvas/Portrait/Notes");
            var notes = cell.transform.GetComponentsInChildren<Notes>()[0].notes;
            // Tapping a given cell highlights that digit among other cells' notes.
            play.Tap(given);
            Assert.Equal(UIDesignHelper.HighlightText, notes[int.Parse(digit) - 1].color);
            Assert.Equal(UIDesignHelper.NormalGrey, notes[int.Parse(other) - 1].color);

            // A wrong entry hides the notes. Erasing brings both back, sorted, in the cell and in
            // game.notes.
            play.Enter(cell, play.WrongDigit(cell));
            Assert.Equal("", cell.NotesData);
            Assert.All(notes, note => Assert.Equal(UIDesignHelper.Invisible, note.color));
            play.Do("tap Canvas/Portrait/Erase");
            Assert.Equal(string.Concat(new[] { digit, other }.OrderBy(d => d)), cell.NotesData);
            Assert.Equal(new[] { digit, other }.OrderBy(d => d), GameManager.Instance.Game.notes[play.Get<Board>("Canvas/Board").cells.IndexOf(cell)].numbers.OrderBy(d => d));
        }

        [Fact]
        public void DefaultsAreLookedUpByKeyAndMissingKeysGiveTheTypeDefault()
        {
            if (Fresh.Start(this)) return;
            new Play();
            var storage = DefaultsStorage.Instance;
            // Builds a key asset whose key field is set to the given name.
            PlayerPrefKey Key(string key) => ScriptableObject.CreateInstance<PlayerPrefKey>().Set("key", key);
            Assert.Equal((1, 0.8f, "Player"), (storage.GetIntDefault(Key("Timed")), storage.GetFloatDefault(Key("Volume")), storage.GetStringDefault(Key("PlayerName"))));
            Assert.Equal((0, 0f, null), (storage.GetIntDefault(Key("Missing")), storage.GetFloatDefault(Key("Missing")), storage.GetStringDefault(Key("Missing"))));
            // Two int entries that share key A make ValidateConfig throw.
            JsonUtility.FromJsonOverwrite("{\"intEntries\":[{\"key\":\"A\",\"value\":1},{\"key\":\"A\",\"value\":2}]}", storage);
            Assert.Throws<ArgumentException>(storage.ValidateConfig);
        }

        [Fact]
        public void BackKeyGoesByPriorityNotByTheOrderHandlersWereEnabled()
        {
            if (Fresh.Start(this)) return;
            var play = new Play(platform: RuntimePlatform.Android);
            // The rater opens before the settings popup and screen. The wait gives the settings
            // screen time to open.
            play.Do("menu Canvas/RateUs Show rater", "tap Canvas/Top/Menu", $"tap {Popup}Settings", "wait 0.5");
            Assert.Contains("open: SettingsPopup, SettingsScreen, RateUs/Window", play.Do("show"));
            // The first back closes RateUs/Window even though it was opened first, and the rater
            // logs "Shown: False". The second back closes SettingsScreen.
            Assert.Contains("open: SettingsPopup, SettingsScreen\n", play.Do("back") + "\n");
            Assert.Contains("Shown: False", play.Output.ToString());
            Assert.Contains("open: SettingsPopup\n", play.Do("back", "wait 0.5") + "\n");
        }

        [Fact]
        public void TranslatableDropdownRenamesAddsAndTrimsOptions()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            play.Do("tap Canvas/Top/Menu", $"tap {Popup}Settings");
            var dropdown = play.Get<TranslatableDropdown>(Container + "Language");
            // Going from five options to two must drop the extra three and show "x", the first, in
            // the caption.
            dropdown.UpdateOptions("a;b;c;d;e");
            Assert.Equal("a;b;c;d;e", dropdown.GetParsedOptions());
            dropdown.UpdateOptions("x;y");
            Assert.Equal("x;y", dropdown.GetParsedOptions());
            Assert.Equal("x", play.Get<Text>(Container + "Language/Caption").text);
            // The dropdown reports out of date for "languages" until UpdateTranslation replaces
            // the options with the translated list.
            Assert.False(dropdown.IsUpToDate("languages"));
            dropdown.UpdateTranslation("languages");
            Assert.True(dropdown.IsUpToDate("languages"));
            Assert.Equal("English;German", dropdown.GetParsedOptions());
        }

        [Fact]
        public void DifficultyWidgetsLightUpToTheChosenSliceOrOnlyIt()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            var popup = play.Get<DifficultyWidget>(Popup + "Difficulty");
            var statistics = play.Get<DifficultyWidget>("Canvas/StatisticsScreen/Background/Container/Difficulty");
            // Both widgets get Difficulty 2. The popup lights slices 1 to 3, while the statistics
            // widget lights only slice 3.
            popup.Difficulty = 2;
            statistics.Difficulty = 2;
            string Lit(string path) => string.Concat(Enumerable.Range(1, 5)
                .Select(i => play.Get<Image>($"{path}Difficulty/Slice{i}").color.Equals(UIDesignHelper.ActiveUi) ? "x" : "-"));
            Assert.Equal("xxx--", Lit(Popup));
            Assert.Equal("--x--", Lit("Canvas/StatisticsScreen/Background/Container/"));
            Assert.Equal("Hard", play.Get<Text>(Popup + "Difficulty/Label3").text);
            // The popup sets Label3 to "Hard" and keeps Label1 inactive.
            Assert.False(play.Session.Find(Popup + "Difficulty/Label1").activeSelf);
        }
    }
}
