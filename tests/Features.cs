/*
 * Drives the Sudoku game end to end through a Play session, one Fact for each feature. Each test
 * acts through text commands given to Play.Do and through the Tap, Enter and First helpers, then
 * asserts on the screen text Do returns, on the Output log and on the game's singletons. Most
 * tests begin with Fresh.Start(this) and return at once when it gives true. Tests whose state must
 * outlive a run put each run's steps in a public static method. They call those methods in turn
 * through Fresh.Call with one shared prefs path, so the later call checks what the earlier one
 * stored.
 */
using System.IO;
using System.Linq;
using Evergreen.i18n;
using Evergreen.Interaction.PlayerPrefStorageSys.DefaultsManagement;
using HUF.Ads.API;
using Services;
using Sudoku;
using Sudoku.Analytics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One test a feature, played from the start as host/ builds the game.
    /// </summary>
    public class Features
    {
        /// <summary>
        /// Path prefixes used to build tap, select and Get paths into the settings screen and the
        /// settings popup.
        /// </summary>
        private const string Container = Play.Container;
        private const string Popup = Play.Popup;

        /// <summary>
        /// ToList takes the unsolved cells before any entry, so entering answers cannot change the
        /// set that is being walked. Entering every remaining answer is how the tests win a game.
        /// </summary>
        private static void Win(Play play)
        {
            foreach (var cell in play.Get<Board>("Canvas/Board").cells.Where(c => !c.IsCorrectlyFilled).ToList())
            {
                play.Enter(cell, play.Answer(cell));
            }
        }

        [Fact]
        public void NewGameComesFromThePoolOfTheStoredDifficultyWithAutoFilledNotes()
        {
            if (Fresh.Start(this)) return;
            // Stored difficulty 3 must draw its level from levels4 and show "Expert". Difficulty 2
            // shows "Hard" and 4 shows "Master" in later tests, so the pool number is the
            // difficulty plus one.
            var play = new Play(Play.Prefs("\"Difficulty\":3,\"AutoFill\":1"));
            var game = GameManager.Instance.Game;
            Assert.Contains(play.Get<LevelManager>("Systems/LevelManager").levels4, level => level.level == game.level.level);
            // With AutoFill on, a cell already holds notes at start. A hint on it must clear them.
            var hinted = play.First(Cell.State.Notes);
            play.Tap(hinted);
            play.Do("tap Canvas/Portrait/Hint");
            Assert.Contains("Top/Difficulty: Expert", play.Do("wait 3"));
            Assert.Equal("", hinted.NotesData);
            var cells = play.Get<Board>("Canvas/Board").cells;
            foreach (var cell in cells.Where(c => c != hinted))
            {
                var given = game.level.level[cell.LevelIndex];
                Assert.Equal(given == '0' ? "" : given.ToString(), cell.Text.text);
                // The hinted cell counts as a given here because the hint filled it, so its digit
                // must be gone from its peers' notes. Peers share the row, column or cell value.
                var givens = cells.Where(o => (o.state == Cell.State.FilledOnInit || o == hinted) && (o.row == cell.row || o.column == cell.column || o.cell == cell.cell));
                // The expected notes are the digits no peer shows. For example, if peers show 1, 3
                // and 5, the notes must be "246789".
                var candidates = string.Concat("123456789".Where(d => givens.All(o => o.Text.text != d.ToString())));
                Assert.Equal(given == '0' ? candidates : "", cell.NotesData);
            }
        }

        [Fact]
        public void SavedGameResumesInTheNextRunAsItWas()
        {
            var prefs = Play.NewFile();
            // The first run's last screen, taken before quitting, must be shown unchanged by a
            // fresh run on the same prefs file.
            var played = (string)Fresh.Call(GetType(), nameof(PlayAndQuit), prefs);
            Assert.Equal(played, (string)Fresh.Call(GetType(), nameof(Resume), prefs));
        }

        public static string PlayAndQuit(string prefs)
        {
            var play = new Play(prefs);
            var wrong = play.First(Cell.State.Empty);
            // Both wrong entries count, giving "Mistakes: 2/3". The second cell still holds its
            // wrong digit when Hint is tapped, and the assert below shows it still becomes a Hint
            // cell.
            play.Enter(wrong, play.WrongDigit(wrong));
            var hinted = play.First(Cell.State.Empty);
            play.Enter(hinted, play.WrongDigit(hinted));
            play.Do("tap Canvas/Portrait/Hint");
            var noted = play.First(Cell.State.Empty);
            // In notes mode, entering 1 and tapping 2 give the still-selected cell the notes 1 and
            // 2. Notes mode is then turned off before the cell is tapped again.
            play.Do("tap Canvas/Portrait/Notes");
            play.Enter(noted, "1");
            play.Do("tap Canvas/Portrait/Numbers/2", "tap Canvas/Portrait/Notes");
            play.Tap(noted);
            // One and a half seconds show as "0:01", so the timer shows whole seconds.
            var screen = play.Do("wait 1.5");
            Assert.Equal(Cell.State.Hint, hinted.state);
            Assert.Contains("Mistakes: 2/3", screen);
            Assert.Contains("Count: 2", screen);
            // The hint count shows 2 because one of the three hints a game has been used.
            Assert.Contains("Timer: 0:01", screen);
            play.Do("quit");
            return screen;
        }

        public static string Resume(string prefs) => new Play(prefs).Do("show");

        [Fact]
        public void SelectingACellHighlightsItsRowColumnBoxAndDigit()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            var cells = play.Get<Board>("Canvas/Board").cells;
            var empty = play.First(Cell.State.Empty);
            var screen = play.Tap(empty);
            foreach (var cell in cells)
            {
                var shares = cell.row == empty.row || cell.column == empty.column || cell.cell == empty.cell;
                // The selected cell, its peers and every other cell each get their own colour.
                Assert.Equal(cell == empty ? UIDesignHelper.SelectCell : shares ? UIDesignHelper.HighlightCell : UIDesignHelper.NormalCell, cell.GetComponent<Image>().color);
            }
            // On an empty selected cell no digit is disabled, so the list after "disabled:" is
            // empty. Erase has nothing to clear.
            Assert.Contains("Portrait/Numbers disabled: \n", screen);
            Assert.Contains("Portrait/Erase: disabled", screen);

            var given = play.First(Cell.State.FilledOnInit);
            screen = play.Tap(given);
            // A given cell cannot be changed, so every digit and Hint are disabled. Other givens
            // with the same digit get the highlight text colour.
            Assert.Contains("Portrait/Numbers disabled: 1 2 3 4 5 6 7 8 9", screen);
            Assert.Contains("Portrait/Hint: disabled", screen);
            foreach (var same in cells.Where(c => c != given && c.state == Cell.State.FilledOnInit && c.Text.text == given.Text.text))
            {
                Assert.Equal(UIDesignHelper.HighlightText, same.Text.color);
            }
        }

        [Fact]
        public void RightDigitsFillWrongOnesCountAndTheLastOneWins()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            var cell = play.First(Cell.State.Empty);
            var screen = play.Enter(cell, play.WrongDigit(cell));
            Assert.Equal(Cell.State.Wrong, cell.state);
            Assert.Contains("Mistakes: 1/3", screen);
            // Entering the answer over a wrong digit replaces it and makes the cell Filled.
            play.Enter(cell, play.Answer(cell));
            Assert.Equal(Cell.State.Filled, cell.state);
            Win(play);
            screen = play.Do("wait 1");
            Assert.Contains("open: CompletePopup", screen);
            Assert.Contains("CompletePopup/Difficulty: Easy", screen);
            var time = Statistics.TimeHelperString(GameManager.Instance.Time);
            Assert.Contains("CompletePopup/Time: " + time, screen);
            // Best equals this game's time because this is the first completed Easy game, counted
            // in stats[0].
            Assert.Contains("CompletePopup/Best: " + time, screen);
            Assert.Contains("[sound] win", play.Output.ToString());
            Assert.Equal(1, Statistics.Instance.stats[0].gamesCompleted);
            // A won game is cleared from the GameManager.
            Assert.Null(GameManager.Instance.Game);
        }

        [Fact]
        public void NotesTogglePencilMarksAndAutoClearRemovesAFilledDigit()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            var cell = play.First(Cell.State.Empty);
            var neighbour = play.Get<Board>("Canvas/Board").cells.First(c => c != cell && c.state == Cell.State.Empty && c.row == cell.row);
            var digit = play.Answer(cell);
            var other = play.Answer(neighbour);
            Assert.Contains("Portrait/Notes: on", play.Do("tap Canvas/Portrait/Notes"));
            // Enter puts the digit in as a note while notes mode is on. The neighbour stays
            // selected, so the next Numbers taps go to it.
            play.Enter(neighbour, digit);
            play.Do("tap Canvas/Portrait/Numbers/" + other);
            // Notes are kept in ascending order whatever the order they were entered. For example,
            // digit 7 and other 3 give "37".
            Assert.Equal(string.Concat(new[] { digit, other }.OrderBy(d => d)), neighbour.NotesData);
            play.Do("tap Canvas/Portrait/Numbers/" + other);
            // Tapping a noted digit again removes it.
            Assert.Equal(digit, neighbour.NotesData);
            play.Do("tap Canvas/Portrait/Notes");
            // Filling the answer removes that digit from the notes of a cell in the same row, and
            // the cell stays Empty.
            play.Enter(cell, digit);
            Assert.Equal("", neighbour.NotesData);
            Assert.Equal(Cell.State.Empty, neighbour.state);
        }

        [Fact]
        public void EraseClearsWrongFilledAndNotedCellsAndBringsHiddenNotesBack()
        {
            // AutoCheck is off for this test, yet the entry below still ends Wrong.
            var prefs = Play.Prefs("\"AutoCheck\":0");
            Fresh.Call(GetType(), nameof(EraseAndQuit), prefs);
            Assert.Contains("[.]", (string)Fresh.Call(GetType(), nameof(Resume), prefs));
        }

        public static string EraseAndQuit(string prefs)
        {
            var play = new Play(prefs);
            var cell = play.First(Cell.State.Empty);
            play.Do("tap Canvas/Portrait/Notes");
            play.Enter(cell, "5");
            play.Do("tap Canvas/Portrait/Erase");
            // Erase on a cell holding only notes clears them.
            Assert.Equal("", cell.NotesData);
            play.Do("tap Canvas/Portrait/Numbers/5", "tap Canvas/Portrait/Notes");
            // The typed digit differs from the answer: 8 when the answer is 7, otherwise 7. For
            // example, an answer of 3 gets 7.
            play.Do("tap Canvas/Portrait/Numbers/" + (play.Answer(cell) == "7" ? "8" : "7"));
            Assert.Equal(Cell.State.Wrong, cell.state);
            // A typed digit hides the cell's notes, and Erase brings the note 5 back instead of
            // deleting it.
            Assert.Equal("", cell.NotesData);
            var screen = play.Do("tap Canvas/Portrait/Erase");
            Assert.Equal("", cell.Text.text);
            Assert.Equal("5", cell.NotesData);
            // The restored notes leave the cell with something to erase, so Erase stays enabled.
            Assert.DoesNotContain("Portrait/Erase: disabled", screen);

            var filled = play.First(Cell.State.Empty);
            play.Enter(filled, play.Answer(filled));
            Assert.Equal(Cell.State.Filled, filled.state);
            // Erase also clears a correctly filled digit, returning the cell to Empty.
            play.Do("tap Canvas/Portrait/Erase");
            Assert.Equal(Cell.State.Empty, filled.state);
            Assert.Equal("", filled.Text.text);
            return play.Do("quit");
        }

        [Fact]
        public void UndoGoesBackStepByStepWithAutoClearedNotesInTheirStep()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            var cell = play.First(Cell.State.Empty);
            var neighbour = play.Get<Board>("Canvas/Board").cells.First(c => c != cell && c.state == Cell.State.Empty && c.column == cell.column);
            var digit = play.Answer(cell);
            play.Do("tap Canvas/Portrait/Notes");
            play.Enter(neighbour, digit);
            play.Do("tap Canvas/Portrait/Notes");
            play.Enter(cell, digit);
            Assert.Equal("", neighbour.NotesData);

            // The note cleared automatically belongs to the fill's step, so one undo removes the
            // digit and restores the note together.
            play.Do("tap Canvas/Portrait/Undo");
            Assert.Equal("", cell.Text.text);
            Assert.Equal(digit, neighbour.NotesData);
            // The second undo removes the note entry itself. With nothing left to undo, Undo is
            // disabled.
            var screen = play.Do("tap Canvas/Portrait/Undo");
            Assert.Equal("", neighbour.NotesData);
            Assert.Contains("Portrait/Undo: disabled", screen);
        }

        [Fact]
        public void ThreeHintsAGameWithTheCountShown()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            Assert.Contains("Portrait/Hint: disabled", play.Tap(play.First(Cell.State.FilledOnInit)));
            // The counter runs 2, 1, 0 as the hints used reach 1, 2, 3. After the third hint, Hint
            // is disabled instead of showing a count.
            for (var left = 2; left >= 0; left--)
            {
                var cell = play.First(Cell.State.Empty);
                play.Tap(cell);
                play.Do("tap Canvas/Portrait/Hint");
                Assert.Equal(Cell.State.Hint, cell.state);
                Assert.Equal(play.Answer(cell), cell.Text.text);
                // The count is checked only after selecting another empty cell, whose screen shows
                // whether Hint is still available.
                var screen = play.Tap(play.First(Cell.State.Empty));
                Assert.Contains(left > 0 ? "Count: " + left : "Portrait/Hint: disabled", screen);
            }
        }

        [Fact]
        public void ErrorsLimitWarnsAtTheSecondAndLosesAtTheThird()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            for (var i = 0; i < 3; i++)
            {
                var cell = play.First(Cell.State.Empty);
                var screen = play.Enter(cell, play.WrongDigit(cell));
                // The warning is first logged at the second mistake, i = 1. Output accumulates, so
                // it is still found at i = 2.
                Assert.Equal(i >= 1, play.Output.ToString().Contains("[game] almost ended"));
                // The third mistake opens LostPopup instead of showing "3/3".
                Assert.Contains(i < 2 ? $"Mistakes: {i + 1}/3" : "open: LostPopup", screen);
            }
            Assert.Equal(0, Statistics.Instance.stats[0].longestWinStreak);
            // A lost game counts as completed but leaves the win streak at 0.
            Assert.Equal(1, Statistics.Instance.stats[0].gamesCompleted);
            var again = play.Do("tap Canvas/LostPopup/NewGame");
            Assert.Contains("Mistakes: 0/3", again);
            // A new game from LostPopup resets the mistakes, and "-" shows that no popup is open.
            Assert.Contains("open: -", again);
        }

        [Fact]
        public void TimerGrowsWithFramesAndIsSaved()
        {
            if (Fresh.Start(this)) return;
            var prefs = Play.NewFile();
            var play = new Play(prefs);
            Assert.Contains("Top/Timer: 0:02", play.Do("wait 2"));
            // The waits add up: 2 + 61 = 63 seconds, shown as "1:03".
            Assert.Contains("Top/Timer: 1:03", play.Do("wait 61"));
            play.Do("quit");
            // The prefs file must hold the time as 63 followed by a decimal point, whatever the
            // fraction.
            Assert.Contains("\"Time\":63.", File.ReadAllText(prefs));
        }

        [Fact]
        public void SettingsPopupSlidesPicksDifficultyAndAsksBeforeANewGame()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            // The half-second wait lets the popup's tween finish, so the background's position can
            // be compared with the opened one.
            Assert.Contains("open: SettingsPopup", play.Do("tap Canvas/Top/Menu", "wait 0.5"));
            var adjuster = play.Get<SettingsPopupTransformAdjuster>("Canvas/SettingsPopup");
            Assert.Equal(adjuster.BackgroundOpened, play.Session.Find("Canvas/SettingsPopup/Background").transform.localPosition);
            var widget = play.Get<DifficultyWidget>(Popup + "Difficulty");
            play.Do($"tap {Popup}Difficulty/Slice3");
            // Slices are numbered from 1 and difficulties from 0: Slice3 gives 2. A drag ending on
            // Slice5 gives 4.
            Assert.Equal(2, widget.Difficulty);
            play.Do($"drag {Popup}Difficulty/Slice3 {Popup}Difficulty/Slice5");
            Assert.Equal(4, widget.Difficulty);
            Assert.Contains("open: NewGamePopup", play.Do($"tap {Popup}NewGame", "wait 0.5"));
            Assert.Contains("Top/Difficulty: Master", play.Do("tap Canvas/NewGamePopup/Yes"));
            Assert.Equal(4, GameManager.Instance.Game.difficulty);
        }

        [Fact]
        public void SettingsScreenSwitchesApplyAfterClosingWithANewGame()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            play.Do("tap Canvas/Top/Menu", $"tap {Popup}Settings", "wait 0.5");
            // Turning ErrorsLimit off, as the later asserts show, lets AutoCheck be switched off.
            // Tapping ErrorsLimit again turns AutoCheck back on and disables its switch.
            play.Do($"tap {Container}ErrorsLimit", $"tap {Container}AutoCheck");
            Assert.False(play.Get<SettingsButton>(Container + "AutoCheck").IsOn);
            play.Do($"tap {Container}ErrorsLimit");
            Assert.True(play.Get<SettingsButton>(Container + "AutoCheck").IsOn);
            // Screen lines name paths without the "Canvas/" that tap commands carry (compare
            // Portrait/Erase). Substring(7) drops seven leading characters to match.
            Assert.Contains(Container.Substring(7) + "AutoCheck: disabled", play.Do("show"));
            play.Do($"tap {Container}Timed", $"tap {Container}AutoFill", $"tap {Container}Sound", $"tap {Container}LeftHanded");
            // Sound takes effect at once, and LeftHanded at once moves the landscape board to left
            // 845 from the right-handed 5.
            Assert.False(Settings.Sound);
            Assert.Contains("Board: left 845, top 5", play.Do("screen 1920 1080"));
            // Closing settings after these changes asks for a new game. Timed and AutoFill only
            // apply once Yes starts it.
            Assert.Contains("open: SettingsPopup, NewGamePopup", play.Do($"tap {Container}Close", "wait 0.5"));
            var screen = play.Do("tap Canvas/NewGamePopup/Yes", "wait 3");
            Assert.False(Settings.Timed);
            Assert.True(Settings.AutoFill);
            Assert.DoesNotContain("Top/Timer", screen);
            Assert.Contains("notes: R", screen);
        }

        [Fact]
        public void StatisticsScreenShowsEachDifficulty()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            play.Do("menu Systems/UI Cheat Restart", "wait 2");
            Win(play);
            var time = Statistics.TimeHelperString(GameManager.Instance.Time);
            var screen = play.Do("tap Canvas/CompletePopup/NewGame", "menu Systems/UI Cheat Restart", "tap Canvas/Top/Menu", $"tap {Popup}Statistics", "wait 0.5");
            // The win's time is both best and average, so only one game was won. The streak is 1.
            var stats = "StatisticsScreen/Background/Container/";
            Assert.Contains(stats + "games/Value: 3", screen);
            Assert.Contains(stats + "best_time/Value: " + time, screen);
            Assert.Contains(stats + "average_time/Value: " + time, screen);
            Assert.Contains(stats + "win_streak/Value: 1", screen);
            // Slice2, a difficulty with no games, shows 0 and "-" for the missing best time.
            screen = play.Do($"tap Canvas/{stats}Difficulty/Slice2");
            Assert.Contains(stats + "games/Value: 0", screen);
            Assert.Contains(stats + "best_time/Value: -", screen);
        }

        [Fact]
        public void HowToPlayOpensScrolledToTheTopAndCloses()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            var scroll = play.Get<ScrollRect>("Canvas/HowToPlay/Background/Container/Scroll");
            Assert.Contains("open: SettingsPopup, HowToPlay", play.Do("tap Canvas/Top/Menu", $"tap {Popup}HowToPlay", "wait 0.5"));
            // Opening How to play scrolls to the top, 1. The 0.2 set below must be reset by the
            // next opening.
            Assert.Equal(1f, scroll.verticalNormalizedPosition);
            scroll.verticalNormalizedPosition = 0.2f;
            // The appended newline lets "SettingsPopup\n" match only when SettingsPopup ends the
            // open list, proving How to play closed even when that line ends the screen.
            Assert.Contains("open: SettingsPopup\n", play.Do("tap Canvas/HowToPlay/Background/Container/Close", "wait 0.5") + "\n");
            play.Do($"tap {Popup}HowToPlay");
            Assert.Equal(1f, scroll.verticalNormalizedPosition);
        }

        [Fact]
        public void LayoutFollowsOrientationScreenTypeAndHandedness()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            var screen = play.Do("show");
            // The default screen, 1080x1920 portrait, has room for a banner and shows only the
            // Portrait panel.
            Assert.Contains("layout: Portrait Mobile16x9, screen 1080x1920, banner space yes", screen);
            Assert.Contains("Board: left 10, top 170, 1060x1060", screen);
            Assert.Contains("Portrait: left 5, top 1340, 1070x560", screen);
            Assert.DoesNotContain("  Landscape:", screen);
            // The other sizes change the layout: 1536x2048 widens the board to 1140, and 1080x2160
            // moves it down to top 300. The 800x1600 screen leaves no banner space.
            Assert.Contains("Board: left 150, top 170, 1140x1140", play.Do("screen 1536 2048"));
            Assert.Contains("Board: left 10, top 300, 1060x1060", play.Do("screen 1080 2160"));
            Assert.Contains("banner space no", play.Do("screen 800 1600"));
            screen = play.Do("screen 1920 1080");
            Assert.Contains("layout: Landscape Mobile16x9", screen);
            Assert.Contains("Board: left 5, top 5, 1070x1070", screen);
            Assert.Contains("Landscape: left 1080, top 40, 835x1000", screen);
            Assert.DoesNotContain("  Portrait:", screen);
            Settings.LeftHanded = true;
            // The short wait lets the layout follow the LeftHanded change. The landscape panel
            // then moves from left 1080 to left 5, and the menu and popup follow.
            screen = play.Do("wait 0.1", "tap Canvas/Top/Menu", "wait 0.5");
            Assert.Contains("Landscape: left 5, top 40, 835x1000", screen);
            Assert.Contains("Top/Menu: left 1777", screen);
            Assert.Contains("SettingsPopup/Background: left 0", screen);
        }

        [Fact]
        public void TapsPlayTheirSoundsUnlessSoundIsOff()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            var cell = play.First(Cell.State.Empty);
            play.Enter(cell, play.WrongDigit(cell));
            play.Do("tap Canvas/Portrait/Erase", "tap Canvas/Portrait/Notes", "tap Canvas/Portrait/Notes", "tap Canvas/Top/Menu");
            // Substring(8) drops the "[sound] " prefix of each sound line.
            var sounds = string.Join(" ", play.Output.ToString().Split('\n').Where(l => l.StartsWith("[sound]")).Select(l => l.Substring(8)));
            // The wrong entry, Erase and Menu each give one sound, while each Notes tap gives its
            // sound twice.
            Assert.Equal("clickNumber erase notesOn notesOn notesOff notesOff clickButton", sounds);
            Settings.Sound = false;
            // Clearing Output leaves only sounds made after Sound was turned off, so none may
            // appear.
            play.Output.GetStringBuilder().Clear();
            play.Enter(cell, play.Answer(cell));
            Assert.DoesNotContain("[sound]", play.Output.ToString());
        }

        [Fact]
        public void ThemeButtonsRecolourTheGameAndOutlineTheActiveOne()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            var cell = play.First(Cell.State.Empty);
            var light = cell.GetComponent<Image>().color;
            var screen = play.Do("tap Canvas/Top/Menu", $"tap {Popup}Settings", $"tap {Container}Dark");
            Assert.Contains("theme Dark", screen);
            Assert.Contains("Container/Dark: outlined", screen);
            Assert.Contains("Container/Light: not outlined", screen);
            // UIDesignHelper's colours are read after the switch, so they hold the dark theme's
            // values. The colour captured before the switch must differ from them.
            Assert.NotEqual(light, cell.GetComponent<Image>().color);
            Assert.Equal(UIDesignHelper.NormalCell, cell.GetComponent<Image>().color);
            Assert.Equal(UIDesignHelper.NormalGrey, play.Get<Text>("Canvas/Portrait/Notes/Label").color);
            Assert.Equal(UIDesignHelper.ActiveUi, play.Get<Image>(Popup + "Difficulty/Slice1").color);
            Assert.Equal(UIDesignHelper.DisabledUi, play.Get<Text>("Canvas/Portrait/Numbers/1").color);
        }

        [Fact]
        public void LanguageDropdownTranslatesEverythingAndIsKept()
        {
            var prefs = Play.NewFile();
            var screen = (string)Fresh.Call(GetType(), nameof(SwitchToGerman), prefs);
            Assert.Contains("Top/Difficulty: Leicht", screen);
            Assert.Contains("Portrait/Mistakes: Fehler: 0/3", screen);
            Assert.Contains("Language/Caption: Deutsch", screen);
            Assert.Contains("Difficulty/Label1: Leicht", screen);
            Assert.Contains("Terms/Background/Container/Text: Wir und unsere Partner", screen);
            Assert.Contains("Top/Difficulty: Leicht", (string)Fresh.Call(GetType(), nameof(Resume), prefs));
        }

        public static string SwitchToGerman(string prefs)
        {
            var play = new Play(prefs);
            // Option 1 of the language dropdown is German. Privacy opens the Terms window so its
            // text can be checked too.
            play.Do("tap Canvas/Top/Menu", $"tap {Popup}Settings", $"select {Container}Language 1", $"tap {Container}Privacy");
            // The option names themselves are translated.
            Assert.Equal(new[] { "Englisch", "Deutsch" }, play.Get<Dropdown>(Container + "Language").options.Select(o => o.text));
            var screen = play.Do("show");
            play.Do("quit");
            return screen;
        }

        [Fact]
        public void ConsentSwitchAndGdprToggleStoreAndHandOnConsent()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            Assert.Contains("Container/Ads: on", play.Do("tap Canvas/Top/Menu", $"tap {Popup}Settings"));
            play.Do($"tap {Container}Ads");
            // Turning the Ads switch off clears consent at once and stores 0.
            Assert.False(HAds.Consent);
            Assert.Equal(0, PlayerPrefs.GetInt("AdsConsent"));
            play.Do($"tap {Container}Privacy");
            // Consent is true again after Privacy opens, so the Consent toggle below has a state
            // to clear.
            Assert.True(HAds.Consent);
            play.Do("tap Canvas/Terms/Background/Container/Consent");
            Assert.False(HAds.Consent);
            Assert.Equal(0, PlayerPrefs.GetInt("PersAdsConsent"));
        }

        [Fact]
        public void LoadingAppliesFetchedDefaultsOrStartsWithTheShippedOnes()
        {
            // The remote file sets Difficulty 2, shown as Hard, and Timed 0, which hides the
            // timer.
            var remote = Play.NewFile("{\"intEntries\":[{\"key\":\"Difficulty\",\"value\":2},{\"key\":\"Timed\",\"value\":0}]}");
            var fetched = (string)Fresh.Call(GetType(), nameof(Load), remote);
            Assert.Contains("[remote config] fetched", fetched);
            Assert.Contains("Top/Difficulty: Hard", fetched);
            Assert.DoesNotContain("Top/Timer", fetched);
            // A path that does not exist makes the fetch fail. The game then starts with Easy and
            // the timer, the shipped defaults.
            var failed = (string)Fresh.Call(GetType(), nameof(Load), remote + ".missing");
            Assert.Contains("[remote config] fetch failed", failed);
            Assert.Contains("Top/Difficulty: Easy", failed);
            Assert.Contains("Top/Timer: 0:00", failed);
        }

        public static string Load(string remote)
        {
            var play = new Play(remote: remote);
            // The log comes before the screen so the tests can find the remote config lines.
            return play.Output + play.Do("show");
        }

        [Fact]
        public void PlayerPrefControlsShowTheStoredValueOrTheDefaultAndStoreChanges()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            var prefs = Container + "Prefs/";
            var screen = play.Do("tap Canvas/Top/Menu", $"tap {Popup}Settings");
            Assert.Contains("Prefs/Vibration: on", screen);
            Assert.Contains("Prefs/Volume: 0.8", screen);
            Assert.Contains("Prefs/PlayerName: Player", screen);
            Assert.Contains("Prefs/FontSize/Caption: Medium", screen);
            // The volume slide asks for 3, but the stored value is 1 because the slider keeps its
            // value from 0 to 1.
            play.Do($"tap {prefs}Vibration", $"slide {prefs}Volume 3", $"type {prefs}PlayerName Ann", $"select {prefs}FontSize 2");
            Assert.Equal(0, PlayerPrefs.GetInt("Vibration"));
            Assert.Equal(1f, PlayerPrefs.GetFloat("Volume"));
            Assert.Equal("Ann", PlayerPrefs.GetString("PlayerName"));
            Assert.Equal(2, PlayerPrefs.GetInt("FontSize"));
        }

        [Fact]
        public void BackKeyGoesToTheHighestHandlerAndLastlyMovesTheTaskBackOnAndroid()
        {
            if (Fresh.Start(this)) return;
            var play = new Play(platform: RuntimePlatform.Android);
            play.Do("tap Canvas/Top/Menu", $"tap {Popup}Settings", "wait 0.5");
            // Each back closes only the highest handler: first the settings screen, leaving
            // SettingsPopup, then the popup. The third back, with nothing open, sends the task
            // back.
            Assert.Contains("open: SettingsPopup\n", play.Do("back", "wait 0.5") + "\n");
            Assert.Contains("open: -", play.Do("back", "wait 0.5"));
            play.Do("back");
            Assert.Contains("[device] currentActivity.moveTaskToBack(True)", play.Output.ToString());
            // On another platform a back with nothing open makes no device call.
            Application.platform = RuntimePlatform.LinuxPlayer;
            play.Output.GetStringBuilder().Clear();
            play.Do("back");
            Assert.DoesNotContain("[device]", play.Output.ToString());
        }

        [Fact]
        public void RateUsStoreLinksAndLinkButtons()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            // On the default platform of Play the rater stays closed and logs "Shown: False".
            // Android opens its window.
            Assert.Contains("open: -", play.Do("menu Canvas/RateUs Show rater"));
            Assert.Contains("Shown: False", play.Output.ToString());
            Application.platform = RuntimePlatform.Android;
            play.Output.GetStringBuilder().Clear();
            Assert.Contains("open: RateUs/Window", play.Do("menu Canvas/RateUs Show rater"));
            Assert.DoesNotContain("Shown", play.Output.ToString());
            // Rate closes the window, opens the Play store page and logs "Shown: True". On iPhone,
            // OpenRatingPage opens the App Store page instead.
            Assert.Contains("open: -", play.Do("tap Canvas/RateUs/Window/Rate"));
            Assert.Contains("[open url] https://play.google.com/store/apps/details?id=com.example.sudoku", play.Output.ToString());
            Assert.Contains("Shown: True", play.Output.ToString());
            Application.platform = RuntimePlatform.IPhonePlayer;
            play.Get<Evergreen.Rater.StoreLinkDispatcher>("Canvas/RateUs").OpenRatingPage();
            Assert.Contains("[open url] https://itunes.apple.com/us/app/id1234567890", play.Output.ToString());
            play.Do("tap Canvas/Top/Menu", $"tap {Popup}Settings", $"tap {Container}Privacy", "tap Canvas/Terms/Background/Container/Link");
            Assert.Contains("[open url] https://example.com/privacy", play.Output.ToString());
        }

        [Fact]
        public void TermsWindowShowsItsModeAndMoreInfoInTheCurrentLanguage()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            var terms = "Terms/Background/Container/";
            var screen = play.Do("tap Canvas/Top/Menu", $"tap {Popup}Settings", $"tap {Container}Privacy", "wait 0.5");
            Assert.Contains(terms + "Title: Privacy policy", screen);
            Assert.Contains(terms + "Close/Label", screen);
            // Opened from Privacy, the window has Close but no Accept.
            Assert.DoesNotContain(terms + "Accept", screen);
            Assert.Contains(terms + "More/Label: More info", screen);
            screen = play.Do($"tap Canvas/{terms}More");
            Assert.Contains(terms + "Info: You can change", screen);
            Assert.Contains(terms + "More/Label: Less info", screen);
            // Switching the language relabels the open window at the next show. The next More tap
            // hides the info and shows the German "more" label.
            TranslationManager.CurrentLanguage = "de";
            Assert.Contains(terms + "More/Label: Weniger anzeigen", play.Do("show"));
            screen = play.Do($"tap Canvas/{terms}More");
            Assert.DoesNotContain(terms + "Info", screen);
            Assert.Contains(terms + "More/Label: Mehr erfahren", screen);
        }

        [Fact]
        public void AnalyticsEventsAndSwitchParameters()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            // Starting the game logs exactly one event, game_started.
            Assert.Equal("st1=gameplay name=game_started value=1", string.Join(" ", AnalyticsService.Events.Single().Select(p => p.Key + "=" + p.Value)));
            play.Do("wait 2");
            var time = (int)GameManager.Instance.Time;
            play.Do("menu Systems/UI Cheat Restart");
            var finished = AnalyticsService.Events[1];
            Assert.Equal("game_finished", finished["name"]);
            // game_finished carries the elapsed time as whole seconds, taken as (int)Time. For
            // example, 2.3 seconds gives 2.
            Assert.Equal(time, finished["value"]);
            var timed = play.Get<SettingsEventParams>(Container + "Timed");
            Assert.Equal("True", timed.Value);
            play.Do("tap Canvas/Top/Menu", $"tap {Popup}Settings", $"tap {Container}Timed");
            // The Timed parameter's Value follows the switch, "True" then "False".
            Assert.Equal("False", timed.Value);
        }

        [Fact]
        public void EditorMenuItems()
        {
            if (Fresh.Start(this)) return;
            var play = new Play();
            var board = play.Get<Board>("Canvas/Board");
            board.cells.Reverse();
            // Order Board sorts the reversed cells back into LevelIndex order, 0 to 80.
            play.Do("menu Canvas/Board Order Board");
            Assert.Equal(Enumerable.Range(0, 81), board.cells.Select(c => c.LevelIndex));
            var levels = play.Get<LevelManager>("Systems/LevelManager");
            var pool = levels.levels1;
            levels.levels1 = null;
            // Load Level refills the emptied levels1 with the same levels, in the same order.
            play.Do("menu Systems/LevelManager Load Level");
            Assert.Equal(pool.Select(l => l.level + l.answer), levels.levels1.Select(l => l.level + l.answer));
            var started = Statistics.Instance.stats[0].gamesStarted;
            play.Do("menu Systems/UI Cheat Restart");
            // Cheat Restart counts a new started game in stats[0].
            Assert.Equal(started + 1, Statistics.Instance.stats[0].gamesStarted);
            play.Do("menu Canvas/RateUs Show rater");
            Assert.Contains("Shown: False", play.Output.ToString());
        }
    }
}
