/*
 * Builds the game's whole UI in code. BuildAssets runs first and creates the shared assets:
 * player-pref keys, color keys, the two themes, a Settings asset and a notes prefab, the latter
 * two registered in Resources. Build then makes an inactive Scene root holding an event system,
 * systems and a canvas with the board, control panels, popups and full screens, filling serialized
 * fields by name through the Serialized.Set extension and hooking buttons to game methods. A
 * separate inactive Loading object holds a config loader whose end listener swaps Loading for
 * Scene. The small helpers at the bottom create each recurring kind of node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evergreen.i18n;
using Evergreen.Interaction;
using Evergreen.Interaction.BackButton;
using Evergreen.Interaction.GDPR;
using Evergreen.Interaction.PlayerPrefStorageSys;
using Evergreen.Interaction.PlayerPrefStorageSys.DefaultsManagement;
using Evergreen.Interaction.PlayerPrefStorageSys.UI;
using Evergreen.Rater;
using Evergreen.UUI.Colors;
using HUF.Utils.Configs.API;
using Sudoku;
using Sudoku.Analytics;
using Sudoku.Scripts.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Builds the game's scene in code, as the lost scene held it: the objects under an inactive root,
    /// their serialized fields set, and the controls wired to the methods the code offers for them.
    /// </summary>
    public class SceneBuilder
    {
        /// <summary>
        /// Player-pref key assets by pref name, created in BuildAssets; Build and
        /// BuildSettingsScreen look names up here, so BuildAssets must run first, and an unknown
        /// name throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<string, PlayerPrefKey> keys = new Dictionary<string, PlayerPrefKey>();
        /// <summary>
        /// Fourteen color key assets by name; the twelve not starting with Theme go to the design
        /// helper, ThemeSelected and ThemeDefault to the theme buttons, and Session reads
        /// ThemeSelected back through ColorKeys.
        /// </summary>
        private readonly Dictionary<string, ColorKey> colorKeys = new Dictionary<string, ColorKey>();

        public IReadOnlyDictionary<string, ColorKey> ColorKeys => colorKeys;

        /// <summary>
        /// Inactive from creation until the loader's end listener activates it; Session resolves
        /// every command path from this root.
        /// </summary>
        public GameObject Scene { get; private set; }
        /// <summary>
        /// Holds only the ConfigLoader; Session activates it once after Build, and its end listener
        /// deactivates it again.
        /// </summary>
        public GameObject Loading { get; private set; }
        /// <summary>
        /// The Canvas object's RectTransform, which Session sizes and scales on every resize and
        /// uses as the origin for areas.
        /// </summary>
        public RectTransform Canvas { get; private set; }
        /// <summary>
        /// Light then Dark, in BuildAssets order; Build makes Themes[0] active and the settings
        /// screen adds one theme button per entry in this order.
        /// </summary>
        public List<ColorBroker> Themes { get; } = new List<ColorBroker>();

        /// <summary>
        /// Pointer-down of a difficulty slice: its widget and index.
        /// </summary>
        public Dictionary<GameObject, (DifficultyWidget widget, int index)> Slices { get; } = new Dictionary<GameObject, (DifficultyWidget, int)>();

        /// <summary>
        /// Returns this so the constructor call can be chained. Every lookup in keys and colorKeys
        /// below depends on BuildAssets having filled them, and the root is deactivated before any
        /// child exists, so the whole tree stays inactive while its fields are set.
        /// </summary>
        public SceneBuilder Build()
        {
            BuildAssets();
            Scene = new GameObject("Scene");
            Scene.SetActive(false);
            Node("EventSystem", Scene, typeof(EventSystem));
            var systems = Node("Systems", Scene);
            var canvas = Node("Canvas", Scene, typeof(Canvas), typeof(GameManager), typeof(QuitHandler), typeof(GravityController));
            Canvas = (RectTransform)canvas.transform;

            var levels = Node("LevelManager", systems, typeof(LevelManager)).GetComponent<LevelManager>();
            // The Levels text holds JSON whose values overwrite the new LevelManager's fields;
            // Levels1 is assigned as the text asset itself.
            JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("Levels").text, levels);
            levels.levels1Text = Resources.Load<TextAsset>("Levels1");
            // Set returns the same GameManager, so its public fields can be assigned on the
            // result.
            var gameManager = canvas.GetComponent<GameManager>().Set("difficultyKey", keys["Difficulty"]);
            gameManager.levelManager = levels;
            gameManager.onGameAlmostEnded.AddListener(() => Console.WriteLine("[game] almost ended"));

            var sounds = Node("Sounds", systems, typeof(AudioSource), typeof(SoundsManager)).GetComponent<SoundsManager>();
            sounds.Set("source", sounds.GetComponent<AudioSource>());
            // Each clip name doubles as the SoundsManager field it fills, so a name with no
            // matching field throws MissingFieldException; the clips are empty AudioClips named
            // after their field.
            foreach (var clip in new[] { "clickButton", "clickNumber", "erase", "notesOn", "notesOff", "win" })
            {
                sounds.Set(clip, new AudioClip { name = clip });
            }

            var design = Node("Design", systems, typeof(UIDesignHelper)).GetComponent<UIDesignHelper>();
            // Field names come from the key names: WrongText becomes wrongTextKey and
            // SelectCellTextOutline becomes selectCellTextOutlineKey; each of the twelve must name
            // a UIDesignHelper field, or Set throws MissingFieldException.
            foreach (var key in colorKeys.Keys.Where(k => !k.StartsWith("Theme")))
            {
                design.Set(char.ToLower(key[0]) + key.Substring(1) + "Key", colorKeys[key]);
            }

            var strings = Node("Strings", systems);
            var ui = Node("UI", systems, typeof(UIController)).GetComponent<UIController>();
            // The five difficulty names become TranslatableStrings under the Strings node in order
            // easy to master, so array index 0 is easy and 4 is master.
            ui.Set("difficultyTranslations", new[] { "easy", "medium", "hard", "expert", "master" }.Select(k => String(strings, k)).ToArray());

            var top = Stretch(Node("Top", canvas));
            // The menu button has no label key and opens the settings popup;
            // SettingsPopupTransformAdjuster is later given its transform.
            var menu = MakeButton(top, "Menu", null, () => ui.ShowSettings(true));
            ((RectTransform)menu.transform).sizeDelta = new Vector2(120, 120);
            ((RectTransform)menu.transform).anchoredPosition = new Vector2(0, -83);
            ui.Set("difficultyText", Node("Difficulty", top, typeof(Text)).GetComponent<Text>());
            var timer = Node("Timer", top, typeof(Timer)).GetComponent<Timer>();
            ui.Set("timer", timer.Set("text", timer.GetComponent<Text>()));

            var board = BuildBoard(canvas);
            ui.board = board.GetComponent<Board>();
            // Both control panels exist at once and each fills its own prefixed set of
            // UIController fields. The portrait panel is then anchored along the canvas's top edge
            // with its pivot at its own bottom and 560 units of height, so at anchored position
            // zero it lies just above that edge; the landscape panel only gets a size of 800 by
            // 1000.
            var portrait = BuildControls(canvas, "Portrait", Orientation.Portrait, ui, strings);
            var landscape = BuildControls(canvas, "Landscape", Orientation.Landscape, ui, strings);
            ((RectTransform)portrait.transform).anchorMin = new Vector2(0, 1);
            ((RectTransform)portrait.transform).anchorMax = new Vector2(1, 1);
            ((RectTransform)portrait.transform).pivot = new Vector2(0.5f, 0);
            ((RectTransform)portrait.transform).sizeDelta = new Vector2(0, 560);
            ((RectTransform)landscape.transform).sizeDelta = new Vector2(800, 1000);

            // The popup's container comes back through the out parameter because the Settings,
            // Statistics and HowToPlay buttons can only be added to it once those screens exist,
            // further down.
            var popup = BuildSettingsPopup(canvas, ui, menu, out var popupContainer);
            ui.Set("newGamePopup", BuildNewGamePopup(canvas, ui));
            // The lost and complete popups start hidden, and the New game button of each calls
            // ui.Restart.
            var lost = Stretch(Node("LostPopup", canvas));
            Label(lost, "Message", "lost");
            MakeButton(lost, "NewGame", "new_game", ui.Restart);
            lost.SetActive(false);
            ui.Set("lostGamePopup", lost);
            var complete = Stretch(Node("CompletePopup", canvas, typeof(CompleteLevelPopup)));
            Label(complete, "Message", "complete");
            // The popup's difficulty, current time and best time are separate Text nodes next to
            // its translated message.
            complete.GetComponent<CompleteLevelPopup>()
                .Set("difficulty", Node("Difficulty", complete, typeof(Text)).GetComponent<Text>())
                .Set("currentTime", Node("Time", complete, typeof(Text)).GetComponent<Text>())
                .Set("bestTime", Node("Best", complete, typeof(Text)).GetComponent<Text>());
            MakeButton(complete, "NewGame", "new_game", ui.Restart);
            complete.SetActive(false);
            ui.Set("completeLevelPopup", complete.GetComponent<CompleteLevelPopup>());

            // Terms is built before the settings screen, whose Privacy button shows it.
            var terms = BuildTerms(canvas, strings);
            var settings = BuildSettingsScreen(canvas, terms.GetComponent<FullScreen>());
            var statistics = MakeFullScreen<StatisticsScreen>(canvas, "StatisticsScreen", out var stats);
            statistics.difficultyWidget = DifficultyWidget(stats, false);
            // Each pair is a StatisticsScreen field and a translation key; the row is named after
            // the key and holds a translated Label and a Value Text that the field points at.
            foreach (var (field, key) in new[] { ("gamesCompleted", "games"), ("bestTime", "best_time"), ("averageTime", "average_time"), ("longestWinStreak", "win_streak") })
            {
                var row = Node(key, stats);
                Label(row, "Label", key);
                statistics.Set(field, Node("Value", row, typeof(Text)).GetComponent<Text>());
            }
            // Back-button priorities used here: 1 for the settings popup, 2 for full screens, 3
            // for Terms, 4 for the rate window's Later and 5 for the new-game popup's No.
            CloseButton(stats, () => statistics.Show(false), 2);
            var howToPlay = MakeFullScreen<HowToPlayScreen>(canvas, "HowToPlay", out var rules);
            var scroll = Node("Scroll", rules, typeof(ScrollRect));
            Label(scroll, "Rules", "rules");
            howToPlay.Set("scrollView", scroll.GetComponent<ScrollRect>());
            CloseButton(rules, () => howToPlay.Show(false), 2);
            BuildRateUs(canvas);

            // Added after the popup's difficulty widget, New game and Close, so these three follow
            // them in the container.
            MakeButton(popupContainer, "Settings", "settings", () => settings.Show(true));
            MakeButton(popupContainer, "Statistics", "statistics", () => statistics.Show(true));
            MakeButton(popupContainer, "HowToPlay", "how_to_play", () => howToPlay.Show(true));
            ui.Set("settingsPopup", popup).Set("settingsScreen", settings).Set("statisticsScreen", statistics);

            // The orientation manager is added to the canvas directly. Its dependent controls are
            // both panels and each panel's Mistakes widget, the first ErrorsLimitWidget found
            // under it.
            var orientation = canvas.AddComponent<OrientationManager>();
            ui.orientationManager = orientation;
            orientation.Set("screenDependentControls", new List<ScreenDependancy>
            {
                portrait.GetComponent<ScreenDependancy>(), landscape.GetComponent<ScreenDependancy>(),
                portrait.transform.GetComponentsInChildren<ErrorsLimitWidget>()[0], landscape.transform.GetComponentsInChildren<ErrorsLimitWidget>()[0]
            });
            // Eight adjusters: the board, both panels, the settings popup and the four full
            // screens, Terms included.
            orientation.Set("transformAdjusters", new List<TransformAdjuster>
            {
                board.GetComponent<TransformAdjuster>(), portrait.GetComponent<TransformAdjuster>(), landscape.GetComponent<TransformAdjuster>(),
                popup.GetComponent<TransformAdjuster>(), settings.GetComponent<TransformAdjuster>(), statistics.GetComponent<TransformAdjuster>(),
                howToPlay.GetComponent<TransformAdjuster>(), terms.GetComponent<TransformAdjuster>()
            });

            // Kept apart from Scene so it can run while Scene is inactive. The loader gets
            // DefaultsStorage.Instance as the only entry of its remotesToLoad list, and when
            // loading ends it hides itself and shows the scene.
            Loading = new GameObject("Loading");
            Loading.SetActive(false);
            var loader = Loading.AddComponent<ConfigLoader>();
            loader.Set("remotesToLoad", new List<AbstractConfig> { DefaultsStorage.Instance });
            loader.OnLoadingEnded.AddListener(() =>
            {
                Loading.SetActive(false);
                Scene.SetActive(true);
            });
            // Light becomes the active theme before anything is shown.
            Themes[0].SetActive();
            return this;
        }

        /// <summary>
        /// Creates the assets the scene refers to; it must run before any node is built, since
        /// Build reads keys, colorKeys and Themes.
        /// </summary>
        private void BuildAssets()
        {
            foreach (var key in new[] { "Difficulty", "Timed", "ErrorsLimit", "AutoFill", "AutoClear", "AutoCheck", "LeftHanded", "Sound", "Vibration", "Volume", "PlayerName", "FontSize" })
            {
                // Each key asset's key field equals its dictionary name, e.g. keys["Timed"] stores
                // Timed.
                keys[key] = ScriptableObject.CreateInstance<PlayerPrefKey>().Set("key", key);
            }
            // The Settings asset takes seven of the keys and is registered in Resources as
            // Settings; Vibration, Volume, PlayerName and FontSize are left for the settings
            // screen's pref controls, and Difficulty for the GameManager.
            var settings = ScriptableObject.CreateInstance<Settings>()
                .Set("timedKey", keys["Timed"]).Set("errorLimitKey", keys["ErrorsLimit"]).Set("autofillKey", keys["AutoFill"])
                .Set("autoclearKey", keys["AutoClear"]).Set("autocheckKey", keys["AutoCheck"]).Set("leftHandedKey", keys["LeftHanded"])
                .Set("soundKey", keys["Sound"]);
            Resources.Register("Settings", settings);

            // The defaults asset is filled from the Defaults JSON and is kept in no field here.
            var defaults = ScriptableObject.CreateInstance<DefaultsStorage>();
            defaults.name = "Defaults Storage";
            JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("Defaults").text, defaults);

            foreach (var key in new[] { "WrongText", "NormalGrey", "ActiveUi", "DisabledUi", "Background", "HighlightText", "NormalText", "HighlightCell", "NormalCell", "SelectCell", "SelectCellText", "SelectCellTextOutline", "ThemeSelected", "ThemeDefault" })
            {
                colorKeys[key] = ScriptableObject.CreateInstance<ColorKey>();
                colorKeys[key].name = key;
            }
            // Each theme is a color broker named Light or Dark whose fields come from the JSON
            // under Themes/.
            foreach (var name in new[] { "Light", "Dark" })
            {
                var theme = ScriptableObject.CreateInstance<ColorBroker>();
                theme.name = name;
                JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>("Themes/" + name).text, theme);
                Themes.Add(theme);
            }

            // The notes prefab is registered at Notes.PREFAB_PATH and gets nine Text children
            // named 1 to 9; each shows its own name, so a list index is the digit minus one.
            var notes = new GameObject("Notes", typeof(RectTransform));
            Resources.Register(Notes.PREFAB_PATH, notes);
            notes.AddComponent<Notes>().notes = Enumerable.Range(1, 9)
                .Select(i => Node(i.ToString(), notes, typeof(Text)).GetComponent<Text>())
                .ToList();
            notes.GetComponent<Notes>().notes.ForEach(n => n.text = n.name);
        }

        /// <summary>
        /// 81 cells, listed in LevelIndex order (column * 9 + row).
        /// </summary>
        private GameObject BuildBoard(GameObject canvas)
        {
            var go = Node("Board", canvas, typeof(AspectRatioFitter), typeof(BoardTransformAdjuster), typeof(Board));
            ((RectTransform)go.transform).pivot = new Vector2(0.5f, 1);
            var board = go.GetComponent<Board>();
            // The column loop is outer, so a cell's list index is column * 9 + row: R5C8 has row 4
            // and column 7 and sits at 7 * 9 + 4 = 67. Names are 1-based, the row and column
            // fields 0-based.
            for (var column = 0; column < 9; column++)
            {
                for (var row = 0; row < 9; row++)
                {
                    var cell = Node($"R{row + 1}C{column + 1}", go, typeof(Image), typeof(Button), typeof(Cell)).GetComponent<Cell>();
                    cell.row = row;
                    cell.column = column;
                    // The box index counts 3 by 3 boxes left to right, top to bottom: row 4,
                    // column 7 gives 4 / 3 * 3 + 7 / 3 = 3 + 2 = 5.
                    cell.cell = row / 3 * 3 + column / 3;
                    Node("Text", cell.gameObject, typeof(Text), typeof(Outline));
                    board.cells.Add(cell);
                }
            }
            return go;
        }

        private GameObject BuildControls(GameObject canvas, string name, Orientation orientation, UIController ui, GameObject strings)
        {
            // A Portrait panel gets BottomButtonsTransformAdjuster and any other orientation
            // LandscapeButtonsTransformAdjuster.
            var panel = Node(name, canvas, typeof(ScreenDependancy), orientation == Orientation.Portrait ? typeof(BottomButtonsTransformAdjuster) : typeof(LandscapeButtonsTransformAdjuster));
            panel.GetComponent<ScreenDependancy>().orientation = orientation;
            // The lower-cased name prefixes the UIController fields, so Portrait fills
            // portraitNumberToggles, portraitHintButton and so on, while the errors widget field
            // takes the name as given: errorsLimitWidgetPortrait.
            var prefix = name.ToLower();
            var mistakes = Node("Mistakes", panel, typeof(Text), typeof(ErrorsLimitWidget)).GetComponent<ErrorsLimitWidget>();
            mistakes.orientation = orientation;
            mistakes.Set("text", mistakes.GetComponent<Text>()).Set("templateString", String(strings, "mistakes"));
            var undo = MakeButton(panel, "Undo", "undo", ui.UndoClick);
            var erase = MakeButton(panel, "Erase", "erase", ui.Erase);
            var notes = Node("Notes", panel, typeof(Toggle));
            notes.GetComponent<Toggle>().onValueChanged.AddListener(ui.NotesChanged);
            var hint = MakeButton(panel, "Hint", "hint", ui.Hint);
            // At this point the hint button's only Text is its Label, because the badge and its
            // Count text are added after, so index 0 picks the label for the disabler along with
            // the button's image.
            hint.AddComponent<ButtonDisabler>().disablingGraphics = new List<Graphic> { hint.GetComponent<Image>(), hint.transform.GetComponentsInChildren<Text>()[0] };
            var badge = Node("Badge", hint, typeof(Image));
            var numbers = Node("Numbers", panel);
            var toggles = new List<NumberToggle>();
            // Digits 1 to 9 in order; each toggle's name, number and text are the digit, its
            // Background image is the button's target graphic, and a click calls the toggle's own
            // OnClick.
            for (var i = 1; i <= 9; i++)
            {
                var toggle = Node(i.ToString(), numbers, typeof(NumberToggle), typeof(Button)).GetComponent<NumberToggle>();
                toggle.number = i.ToString();
                toggle.GetComponent<Text>().text = toggle.number;
                toggle.GetComponent<Button>().targetGraphic = Node("Background", toggle.gameObject, typeof(Image)).GetComponent<Image>();
                toggle.GetComponent<Button>().onClick.AddListener(toggle.OnClick);
                toggles.Add(toggle.Set("numberText", toggle.GetComponent<Text>()));
            }
            ui.Set(prefix + "NumberToggles", toggles)
                .Set(prefix + "NotesToggle", notes.GetComponent<Toggle>())
                .Set(prefix + "NotesText", Label(notes, "Label", "notes"))
                .Set(prefix + "NotesIcon", Node("Icon", notes, typeof(Image)).GetComponent<Image>())
                .Set(prefix + "EraseButton", erase.GetComponent<Button>())
                .Set(prefix + "UndoButton", undo.GetComponent<Button>())
                .Set(prefix + "HintButton", hint.GetComponent<Button>())
                .Set(prefix + "HintLabel", badge)
                .Set(prefix + "HintText", Node("Count", badge, typeof(Text)).GetComponent<Text>())
                .Set("errorsLimitWidget" + name, mistakes);
            return panel;
        }

        private SettingsPopup BuildSettingsPopup(GameObject canvas, UIController ui, GameObject menu, out GameObject container)
        {
            // Stretched over the canvas: a full-size Fade image and a 1020 by 1150 Background,
            // whose stretched Container holds the popup's controls.
            var go = Stretch(Node("SettingsPopup", canvas, typeof(SettingsPopup), typeof(SettingsPopupTransformAdjuster)));
            var fade = Stretch(Node("Fade", go, typeof(RawImage)));
            var background = Node("Background", go);
            ((RectTransform)background.transform).sizeDelta = new Vector2(1020, 1150);
            container = Stretch(Node("Container", background));
            var popup = go.GetComponent<SettingsPopup>().Set("background", background.transform).Set("fade", fade.GetComponent<RawImage>());
            // The adjuster gets the menu button, background and container transforms.
            go.GetComponent<SettingsPopupTransformAdjuster>().Set("menuBtn", menu.transform).Set("background", background.transform).Set("container", container.transform);
            // This difficulty widget is accumulative; the statistics screen's is not.
            popup.difficultyWidget = DifficultyWidget(container, true);
            MakeButton(container, "NewGame", "new_game", popup.NewGame);
            CloseButton(container, () => ui.ShowSettings(false), 1);
            go.SetActive(false);
            return popup;
        }

        private GameObject BuildNewGamePopup(GameObject canvas, UIController ui)
        {
            var go = Stretch(Node("NewGamePopup", canvas));
            Label(go, "Question", "new_game_question");
            MakeButton(go, "Yes", "yes", ui.Restart);
            // No only hides the popup and also answers the back button at priority 5; Yes restarts
            // through the UIController.
            MakeButton(go, "No", "no", () => go.SetActive(false)).AddComponent<BackButtonConnector>().Set("priority", 5);
            go.SetActive(false);
            return go;
        }

        private SettingsScreen BuildSettingsScreen(GameObject canvas, FullScreen terms)
        {
            var go = Stretch(Node("SettingsScreen", canvas, typeof(SettingsScreen), typeof(FullScreenTransformAdjuster)));
            var container = Frame(go, out var fade, out var background);
            var screen = go.GetComponent<SettingsScreen>().Set("background", background).Set("fade", fade);
            // Each pair is a SettingsScreen field and a translation key; the switch node is the
            // field name capitalized, so errorsLimit becomes ErrorsLimit, labelled errors_limit.
            foreach (var (field, key) in new[] { ("timed", "timed"), ("errorsLimit", "errors_limit"), ("autoFill", "auto_fill"), ("autoClear", "auto_clear"), ("autoCheck", "auto_check"), ("leftHanded", "left_handed"), ("sound", "sound") })
            {
                var button = Switch(container, char.ToUpper(field[0]) + field.Substring(1), key);
                // The SettingsEventParams on each switch is what Session reads to print it as on
                // or off.
                button.gameObject.AddComponent<SettingsEventParams>();
                screen.Set(field, button);
            }
            // The ads switch carries the game's AdConsentMediator and is assigned to no
            // SettingsScreen field.
            Switch(container, "Ads", "ads_consent").gameObject.AddComponent<Sudoku.AdConsentMediator>();
            // One button per theme, named Light or Dark with label keys light and dark and no
            // click action passed; its Outline image and both theme color keys go to the
            // ThemeButton.
            foreach (var theme in Themes)
            {
                var button = MakeButton(container, theme.name, theme.name.ToLower(), null).AddComponent<ThemeButton>();
                button.Set("outlineImage", Node("Outline", button.gameObject, typeof(Image)).GetComponent<Image>())
                    .Set("theme", theme).Set("selectedColorKey", colorKeys["ThemeSelected"]).Set("defaultColorKey", colorKeys["ThemeDefault"]);
            }
            // The dropdown index selects from en and de in that order and goes to SwitchLanguage
            // on every change; the mediator translates the languages key.
            var language = Node("Language", container, typeof(TranslatableDropdown), typeof(LanguageSetter), typeof(LanguageSwitcher));
            language.GetComponent<TranslationMediator>().Set("key", "languages");
            language.GetComponent<Dropdown>().captionText = Node("Caption", language, typeof(Text)).GetComponent<Text>();
            language.GetComponent<LanguageSetter>().Set("dropdown", language.GetComponent<Dropdown>());
            language.GetComponent<LanguageSwitcher>().Set("languages", new[] { "en", "de" });
            language.GetComponent<Dropdown>().onValueChanged.AddListener(language.GetComponent<LanguageSwitcher>().SwitchLanguage);
            MakeButton(container, "Privacy", "privacy", () => terms.Show(true));

            // Four pref controls, each bound to its key asset; the font size dropdown offers
            // Small, Medium and Large as indices 0 to 2.
            var prefs = Node("Prefs", container);
            Node("Vibration", prefs, typeof(TogglePlayerPref)).GetComponent<PlayerPrefMediator>().Set("playerPrefKey", keys["Vibration"]);
            Node("Volume", prefs, typeof(SliderPlayerPref)).GetComponent<PlayerPrefMediator>().Set("playerPrefKey", keys["Volume"]);
            Node("PlayerName", prefs, typeof(InputFieldPlayerPref)).GetComponent<PlayerPrefMediator>().Set("playerPrefKey", keys["PlayerName"]);
            var fontSize = Node("FontSize", prefs, typeof(DropDownPlayerPref));
            fontSize.GetComponent<PlayerPrefMediator>().Set("playerPrefKey", keys["FontSize"]);
            fontSize.GetComponent<Dropdown>().captionText = Node("Caption", fontSize, typeof(Text)).GetComponent<Text>();
            fontSize.GetComponent<Dropdown>().options.AddRange(new[] { "Small", "Medium", "Large" }.Select(o => new Dropdown.OptionData(o)));

            CloseButton(container, () => screen.Show(false), 2);
            go.SetActive(false);
            return screen;
        }

        private GameObject BuildTerms(GameObject canvas, GameObject strings)
        {
            // Terms is a plain FullScreen; the terms window starts in mode 0 with both GDPR texts
            // and a TextMeshPro title.
            var screen = MakeFullScreen<FullScreen>(canvas, "Terms", out var container);
            var go = screen.gameObject;
            var window = go.AddComponent<TermsAndConditionsWindow>().Set("currentMode", 0)
                .Set("currentGdprText", String(strings, "gdpr_current")).Set("updatedGdprText", String(strings, "gdpr_updated"))
                .Set("titleText", Node("Title", container, typeof(TextMeshProUGUI)).GetComponent<TMP_Text>());
            Node("Text", container, typeof(TranslatableTextMP)).GetComponent<TranslationMediator>().Set("key", "gdpr_text");
            // The Info text starts hidden; the More button gets it as its target along with the
            // more and less info strings, its TMP label and its own Button.
            var info = Node("Info", container, typeof(TranslatableTextMP));
            info.GetComponent<TranslationMediator>().Set("key", "gdpr_info");
            info.SetActive(false);
            var more = MakeButton(container, "More", null, null);
            more.AddComponent<MoreInfoButton>().Set("moreInfoText", String(strings, "more_info")).Set("lessInfoText", String(strings, "less_info"))
                .Set("text", Node("Label", more, typeof(TextMeshProUGUI)).GetComponent<TMP_Text>()).Set("myButton", more.GetComponent<Button>()).Set("target", info);
            // The link button is labelled with the privacy key and calls OpenBrowser on click.
            var link = MakeButton(container, "Link", "privacy", null).AddComponent<LinkButton>().Set("redirectUrl", "https://example.com/privacy");
            link.GetComponent<Button>().onClick.AddListener(link.OpenBrowser);
            var consent = Node("Consent", container, typeof(Toggle), typeof(Evergreen.Interaction.AdConsentMediator));
            Label(consent, "Label", "ads_consent");
            // Accept and Close both only hide the screen; Close also answers the back button at
            // priority 3.
            window.Set("acceptButton", MakeButton(container, "Accept", "accept", () => screen.Show(false)))
                .Set("closeButton", CloseButton(container, () => screen.Show(false), 3));
            return go;
        }

        private void BuildRateUs(GameObject canvas)
        {
            // The RateUs root is neither stretched nor hidden; only its stretched Window starts
            // inactive, which is why Session lists RateUs/Window as the panel.
            var go = Node("RateUs", canvas, typeof(RateUsWindow), typeof(StoreLinkDispatcher));
            go.GetComponent<StoreLinkDispatcher>().Set("iOSAppID", "1234567890");
            var window = Stretch(Node("Window", go, typeof(InstantAnimationProvider)));
            var rater = go.GetComponent<RateUsWindow>().Set("state", window.GetComponent<InstantAnimationProvider>());
            Label(window, "Question", "rate_question");
            // Rate opens the store rating page, then marks the app rated and hides the window;
            // Later marks it unrated and hides it.
            MakeButton(window, "Rate", "rate", () =>
            {
                go.GetComponent<StoreLinkDispatcher>().OpenRatingPage();
                rater.MarkRated();
                rater.Hide();
            });
            MakeButton(window, "Later", "later", () =>
            {
                rater.MarkUnrated();
                rater.Hide();
            }).AddComponent<BackButtonConnector>().Set("priority", 4);
            window.SetActive(false);
        }

        /// <summary>
        /// Adds T with a FullScreenTransformAdjuster, builds the frame, hides the screen and sets
        /// the background and fade fields, which Set also finds on a base class.
        /// </summary>
        private T MakeFullScreen<T>(GameObject canvas, string name, out GameObject container) where T : FullScreen
        {
            var go = Stretch(Node(name, canvas, typeof(T), typeof(FullScreenTransformAdjuster)));
            container = Frame(go, out var fade, out var background);
            go.SetActive(false);
            return go.GetComponent<T>().Set("background", background).Set("fade", fade);
        }

        /// <summary>
        /// A full screen's fade, sliding background and container.
        /// </summary>
        private static GameObject Frame(GameObject go, out RawImage fade, out RectTransform background)
        {
            // The caller must already have added a FullScreenTransformAdjuster to go, as both
            // callers do; it receives the background and container.
            fade = Stretch(Node("Fade", go, typeof(RawImage))).GetComponent<RawImage>();
            background = (RectTransform)Stretch(Node("Background", go)).transform;
            var container = Stretch(Node("Container", background.gameObject));
            go.GetComponent<FullScreenTransformAdjuster>().Set("background", background).Set("container", container.transform);
            return container;
        }

        private DifficultyWidget DifficultyWidget(GameObject parent, bool accumulative)
        {
            var go = Node("Difficulty", parent, typeof(DifficultyWidget));
            var widget = go.GetComponent<DifficultyWidget>();
            widget.accumulative = accumulative;
            var slices = new List<Graphic>();
            var labels = new List<GameObject>();
            for (var i = 0; i < 5; i++)
            {
                // The loop variable is copied first because a for loop's variable is shared by
                // every iteration, so a lambda capturing i would see 5 for all five slices.
                var index = i;
                var slice = MakeButton(go, "Slice" + (i + 1), null, () => widget.OnSliceTouch(index));
                // Session's drag command looks slices up here to learn their widget and index.
                Slices[slice] = (widget, i);
                slices.Add(slice.GetComponent<Image>());
                labels.Add(Node("Label" + (i + 1), go, typeof(Text)));
            }
            return widget.Set("slices", slices).Set("labels", labels);
        }

        private SettingsButton Switch(GameObject parent, string name, string key)
        {
            var go = Node(name, parent, typeof(Button), typeof(SettingsButton));
            Label(go, "Label", key);
            var mark = Node("Mark", go, typeof(Image));
            var button = go.GetComponent<SettingsButton>()
                .Set("markBackground", mark.GetComponent<Image>())
                .Set("markForeground", Node("Knob", mark, typeof(Image)).GetComponent<Image>())
                .Set("onTransform", Node("On", mark).transform)
                .Set("offTransform", Node("Off", mark).transform);
            // Children of Mark are Knob, On and Off in that order, so indices 1 and 2 place On 30
            // units right and Off 30 units left.
            mark.transform.GetChild(1).localPosition = new Vector3(30, 0, 0);
            mark.transform.GetChild(2).localPosition = new Vector3(-30, 0, 0);
            go.GetComponent<Button>().onClick.AddListener(button.OnClick);
            return button;
        }

        /// <summary>
        /// Each call adds a new node named after the key under strings, even when the key repeats,
        /// as mistakes does for the two panels.
        /// </summary>
        private static TranslatableString String(GameObject strings, string key)
        {
            var go = Node(key, strings, typeof(TranslatableString));
            go.GetComponent<TranslationMediator>().Set("key", key);
            return go.GetComponent<TranslatableString>();
        }

        private static Text Label(GameObject parent, string name, string key)
        {
            var go = Node(name, parent, typeof(TranslatableText));
            go.GetComponent<TranslationMediator>().Set("key", key);
            return go.GetComponent<Text>();
        }

        /// <summary>
        /// A null key leaves the button unlabelled and a null onClick adds no listener; every
        /// button uses its own Image as target graphic.
        /// </summary>
        private static GameObject MakeButton(GameObject parent, string name, string key, Action onClick)
        {
            var go = Node(name, parent, typeof(Image), typeof(Button));
            go.GetComponent<Button>().targetGraphic = go.GetComponent<Image>();
            if (key != null)
            {
                Label(go, "Label", key);
            }
            if (onClick != null)
            {
                // The Action is wrapped in a lambda because the button's event takes UnityAction,
                // a different delegate type.
                go.GetComponent<Button>().onClick.AddListener(() => onClick());
            }
            return go;
        }

        /// <summary>
        /// Close buttons are labelled close and carry a back-button connector with the given
        /// priority.
        /// </summary>
        private static GameObject CloseButton(GameObject parent, Action onClick, int priority)
        {
            var go = MakeButton(parent, "Close", "close", onClick);
            go.AddComponent<BackButtonConnector>().Set("priority", priority);
            return go;
        }

        /// <summary>
        /// Makes go fill its parent: anchors at both corners and no size difference.
        /// </summary>
        private static GameObject Stretch(GameObject go)
        {
            var rect = (RectTransform)go.transform;
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.sizeDelta = Vector2.zero;
            return go;
        }

        /// <summary>
        /// A UI object under parent, its components added once it has its place.
        /// </summary>
        private static GameObject Node(string name, GameObject parent, params Type[] components)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform);
            foreach (var type in components)
            {
                go.AddComponent(type);
            }
            return go;
        }
    }

    /// <summary>
    /// Extension used throughout the builder to reach serialized fields, public or private, by
    /// name.
    /// </summary>
    public static class Serialized
    {
        /// <summary>
        /// Sets a serialized field, private ones of base classes included, as a scene load does.
        /// </summary>
        public static T Set<T>(this T target, string field, object value)
        {
            // The search runs from the runtime type up through each base type with DeclaredOnly,
            // so private fields of base classes are found too, and a field declared on the more
            // derived type wins.
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (info != null)
                {
                    // Enum fields accept any value Enum.ToObject accepts, such as an int; other
                    // values are stored as given, so a value of the wrong type makes SetValue
                    // throw ArgumentException.
                    info.SetValue(target, info.FieldType.IsEnum ? Enum.ToObject(info.FieldType, value) : value);
                    return target;
                }
            }
            // No type in the chain declares the field.
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }
}
