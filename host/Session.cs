/*
 * Drives the built scene like a player with a text interface. The constructor builds the scene,
 * sizes the canvas to the current screen and starts loading; Run then parses one command, turns it
 * into a tap, drag, key, control value, context-menu call or screen change, runs frames and
 * answers with Show's text. Find resolves slash-separated paths from the scene root, and every
 * command target and Show rely on it. Show prints the layout, the areas of shown parts, a board
 * grid with notes and a recursive list of visible texts and control states.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Evergreen.UUI.Colors;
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
    /// The Unity player's part: loads the built scene, runs frames, turns typed commands into taps,
    /// keys and screen changes, and prints what the screen shows.
    /// </summary>
    public class Session
    {
        /// <summary>
        /// Paths under Canvas; Show lists those open and prints the area of each one's Background
        /// child when Find finds one.
        /// </summary>
        private static readonly string[] panels = { "SettingsPopup", "NewGamePopup", "LostPopup", "CompletePopup", "Terms", "SettingsScreen", "StatisticsScreen", "HowToPlay", "RateUs/Window" };

        /// <summary>
        /// Resize needs the built canvas, and the loading object is shown only after it, so its
        /// first frame runs with the sized screen.
        /// </summary>
        public Session()
        {
            Built = new SceneBuilder().Build();
            Resize(Screen.width, Screen.height);
            Built.Loading.SetActive(true);
            Frames(1);
        }

        public SceneBuilder Built { get; }

        /// <summary>
        /// Runs one command and answers with what the screen then shows, or why the command was refused.
        /// </summary>
        public string Run(string line)
        {
            // Splits off the command, then splits the argument into a path and the rest: slide
            // Canvas/A/Volume 0.5 gives path Canvas/A/Volume and rest 0.5. The path is looked up
            // for every command, even those that ignore it.
            var parts = line.Trim().Split(' ', 2);
            var argument = parts.Length > 1 ? parts[1].Trim() : "";
            var words = argument.Split(' ', 2);
            var (path, rest) = (words[0], words.Length > 1 ? words[1].Trim() : "");
            var target = Find(path);
            switch (parts[0])
            {
                case "tap":
                    if (target?.GetComponent<ISubmitHandler>() == null)
                    {
                        return "nothing to tap at " + path;
                    }
                    // The mouse button stays down through the submit and one frame, then is
                    // released.
                    Input.MouseButton(0, true);
                    ExecuteEvents.Execute(target, new BaseEventData(null), ExecuteEvents.submitHandler);
                    Frames(1);
                    Input.MouseButton(0, false);
                    break;
                case "drag":
                    // A path that is no slice yields the default tuple with a null widget, which
                    // the check below refuses.
                    var from = target != null && Built.Slices.TryGetValue(target, out var a) ? a : default;
                    var end = Find(rest);
                    var to = end != null && Built.Slices.TryGetValue(end, out var b) ? b : default;
                    if (from.widget == null || from.widget != to.widget || !target.activeInHierarchy)
                    {
                        return "drag goes from a shown difficulty slice to another of the same widget";
                    }
                    Input.MouseButton(0, true);
                    from.widget.OnSliceTouch(from.index);
                    Frames(1);
                    // Steps one index at a time toward the end slice with a frame after each: from
                    // 1 to 3 it touches 1, then enters 2 and 3; equal ends only touch.
                    for (var i = from.index; i != to.index;)
                    {
                        i += Math.Sign(to.index - from.index);
                        from.widget.OnSliceEnter(i);
                        Frames(1);
                    }
                    Input.MouseButton(0, false);
                    break;
                // Guarded cases apply only when the target has that control; otherwise the command
                // falls to the plain cases further down, which answer that there is no such
                // target.
                case "select" when target?.GetComponent<Dropdown>() != null:
                    target.GetComponent<Dropdown>().value = int.Parse(rest);
                    break;
                case "slide" when target?.GetComponent<Slider>() != null:
                    target.GetComponent<Slider>().value = float.Parse(rest, CultureInfo.InvariantCulture);
                    break;
                case "type" when target?.GetComponent<InputField>() != null:
                    target.GetComponent<InputField>().text = rest;
                    break;
                case "menu" when target != null:
                    // Collects every method, public or not, of the MonoBehaviours on the target
                    // itself whose ContextMenu item text equals rest, and invokes each without
                    // arguments.
                    var items = target.transform.GetComponentsInChildren<MonoBehaviour>().Where(b => b.gameObject == target)
                        .SelectMany(b => b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                            .Where(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == rest).Select(m => (b, m)))
                        .ToList();
                    if (items.Count == 0)
                    {
                        return $"no menu item \"{rest}\" at {path}";
                    }
                    items.ForEach(item => item.m.Invoke(item.b, null));
                    break;
                case "wait":
                    // Seconds times 60, less the frame run after the switch: wait 1 runs 59 plus 1
                    // frames, and wait 0 runs only that one.
                    Frames((int)Math.Round(float.Parse(argument, CultureInfo.InvariantCulture) * 60) - 1);
                    break;
                case "back":
                    Input.KeyUp(KeyCode.Escape);
                    break;
                case "screen":
                    Resize(int.Parse(path), int.Parse(rest));
                    break;
                case "tilt":
                    Input.deviceOrientation = Enum.Parse<DeviceOrientation>(argument, true);
                    break;
                case "show":
                    return Show();
                case "quit":
                    // Returns at once, without the closing frame and Show.
                    Player.Quit();
                    return "saved and quit";
                case "select":
                case "slide":
                case "type":
                case "menu":
                    return $"no {parts[0]} target at {path}";
                default:
                    return "unknown command: " + parts[0];
            }
            // One frame after every change lets the scene react before it is printed.
            Frames(1);
            return Show();
        }

        /// <summary>
        /// Each segment must name a direct child, and the first child with that name wins; a path
        /// that stops matching yields null.
        /// </summary>
        public GameObject Find(string path)
        {
            var node = Built.Scene.transform;
            foreach (var name in path.Split('/'))
            {
                node = Enumerable.Range(0, node.childCount).Select(node.GetChild).FirstOrDefault(child => child.name == name);
                if (node == null)
                {
                    return null;
                }
            }
            return node.gameObject;
        }

        public static void Frames(int count)
        {
            for (var i = 0; i < count; i++)
            {
                Player.Tick();
            }
        }

        /// <summary>
        /// Resizes the screen; the canvas scales as a canvas scaler that expands a reference of 1080 by
        /// 1920 (1920 by 1080 in landscape) would.
        /// </summary>
        private void Resize(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
            Screen.orientation = width > height ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait;
            // Scale is the smaller of short side over 1080 and long side over 1920, and the canvas
            // is the screen divided by it: 1440x2560 gives 4/3 and a 1080x1920 canvas, 1080x2400
            // gives 1 and a 1080x2400 canvas.
            var scale = Math.Min(Math.Min(width, height) / 1080f, Math.Max(width, height) / 1920f);
            Built.Canvas.sizeDelta = new Vector2(width / scale, height / scale);
            Built.Canvas.localScale = new Vector3(scale, scale, 1);
        }

        public string Show()
        {
            var screen = new StringBuilder();
            // Until the loader has activated the scene there is nothing to show.
            if (!Built.Scene.activeSelf)
            {
                return "loading";
            }
            screen.AppendLine($"layout: {OrientationManager.currentOrientation} {OrientationManager.screenType}, screen {Screen.width}x{Screen.height}, " +
                              $"banner space {(OrientationManager.BannerAvailableSpace ? "yes" : "no")}, theme {ColorBroker.GetActive()?.name}");
            foreach (var path in new[] { "Top/Menu", "Board", "Portrait", "Landscape" }.Concat(panels.Select(p => p + "/Background")))
            {
                var node = Find("Canvas/" + path);
                if (node != null && node.activeInHierarchy)
                {
                    screen.AppendLine($"  {path}: {Area((RectTransform)node.transform)}");
                }
            }
            ShowBoard(screen);
            ShowControls(Built.Canvas, "", screen);
            var open = panels.Where(p => Find("Canvas/" + p).activeInHierarchy).ToList();
            screen.Append("open: " + (open.Count > 0 ? string.Join(", ", open) : "-"));
            return screen.ToString();
        }

        /// <summary>
        /// Left, top, width and height in canvas units from the canvas's top left corner.
        /// </summary>
        private string Area(RectTransform rect)
        {
            Vector2 position = Vector2.zero;
            // Sums local positions up to the canvas, so rect must lie under it. With a canvas rect
            // at -540, -960, 1080x1920 and a 100x100 child at the origin with rect at -50, -50,
            // left is 0 - 50 + 540 = 490 and top 1920 - 960 - 0 + 50 - 100 = 910.
            for (var node = (Transform)rect; node != Built.Canvas; node = node.parent)
            {
                position += node.localPosition;
            }
            var area = rect.rect;
            var canvas = Built.Canvas.rect;
            return $"left {position.x + area.x - canvas.x:0}, top {canvas.height + canvas.y - position.y - area.y - area.height:0}, " +
                   $"{area.width:0}x{area.height:0}";
        }

        /// <summary>
        /// The board as the cells' Texts show it (a digit or a note while at least half opaque): [ ]
        /// around the selected cell, ! after a wrong entry, n for a cell that shows notes, listed below.
        /// </summary>
        private void ShowBoard(StringBuilder screen)
        {
            var board = Find("Canvas/Board").GetComponent<Board>();
            var notes = new StringBuilder();
            screen.AppendLine("     1  2  3   4  5  6   7  8  9");
            for (var row = 0; row < 9; row++)
            {
                screen.Append($" {row + 1}  ");
                for (var column = 0; column < 9; column++)
                {
                    var cell = board.cells.First(c => c.row == row && c.column == column);
                    var shown = string.Concat(cell.transform.GetComponentsInChildren<Notes>().SelectMany(n => n.notes).Where(t => t.color.a >= 0.5f).Select(t => t.text));
                    if (shown.Length > 0)
                    {
                        notes.Append($" R{row + 1}C{column + 1}:{shown}");
                    }
                    // A cell shows its digit only if its text is non-empty and at least half
                    // opaque, otherwise n when notes show and . when nothing does.
                    var text = cell.Text.text.Length > 0 && cell.Text.color.a >= 0.5f ? cell.Text.text : shown.Length > 0 ? "n" : ".";
                    var selected = board.selectedCell == cell;
                    screen.Append((selected ? "[" : " ") + text + (selected ? "]" : cell.state == Cell.State.Wrong ? "!" : " "));
                    screen.Append(column % 3 == 2 ? " " : "");
                }
                // After rows 3 and 6 the extra newline leaves a blank line between bands of boxes.
                screen.AppendLine(row % 3 == 2 && row < 8 ? "\n" : "");
            }
            screen.AppendLine("notes:" + (notes.Length > 0 ? notes.ToString() : " -"));
        }

        /// <summary>
        /// The shown texts and control states, and the controls that are disabled.
        /// </summary>
        private void ShowControls(Transform node, string path, StringBuilder screen)
        {
            for (var i = 0; i < node.childCount; i++)
            {
                var child = node.GetChild(i);
                var go = child.gameObject;
                var childPath = path + go.name;
                // An inactive node ends the walk for its subtree, and the board is printed by
                // ShowBoard instead.
                if (!go.activeSelf || go.name == "Board")
                {
                    continue;
                }
                // The number buttons are listed only by the names of those not interactable,
                // without walking into them.
                if (go.name == "Numbers")
                {
                    var disabled = Enumerable.Range(0, child.childCount).Select(child.GetChild).Where(t => !t.GetComponent<Button>().interactable).Select(t => t.name);
                    screen.AppendLine($"{childPath} disabled: {string.Join(" ", disabled)}");
                    continue;
                }
                // The first component found gives the value: Text, TMP text, then on or off from a
                // settings switch, a SettingsButton or a Toggle, then a slider value or input
                // text.
                var value = go.GetComponent<Text>()?.text ?? go.GetComponent<TMP_Text>()?.text
                    ?? (go.GetComponent<SettingsEventParams>() is SettingsEventParams setting ? (string)setting.Value == "True" ? "on" : "off" : null)
                    ?? (go.GetComponent<SettingsButton>() is SettingsButton button ? button.IsOn ? "on" : "off" : null)
                    ?? (go.GetComponent<Toggle>() is Toggle toggle ? toggle.isOn ? "on" : "off" : null)
                    ?? go.GetComponent<Slider>()?.value.ToString(CultureInfo.InvariantCulture)
                    ?? go.GetComponent<InputField>()?.text;
                // Theme buttons print whether their Outline image has the active theme's
                // ThemeSelected color, in place of their label.
                if (go.GetComponent<ThemeButton>() != null)
                {
                    var outline = Enumerable.Range(0, child.childCount).Select(child.GetChild).First(t => t.name == "Outline");
                    value = outline.GetComponent<Image>().color.Equals(ColorBroker.GetActive()?[Built.ColorKeys["ThemeSelected"]]) ? "outlined" : "not outlined";
                }
                if (!string.IsNullOrEmpty(value))
                {
                    screen.AppendLine($"{childPath}: {value}");
                }
                if (go.GetComponent<Selectable>() is Selectable selectable && !selectable.interactable)
                {
                    screen.AppendLine($"{childPath}: disabled");
                }
                ShowControls(child, childPath + "/", screen);
            }
        }
    }
}
