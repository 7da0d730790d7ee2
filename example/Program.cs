/*
 * Runs the game without a window. It registers the scenes that are built in code, loads the main
 * menu, lets it settle and prints the screen. It then reads commands from standard input one line
 * at a time, skipping blank lines and lines that start with '#'. Each command is echoed and handed
 * to Run, and the result is either an error line or the new screen. Run turns each command into
 * button presses or finger input, each followed by engine frames. PrintScreen reads the shared
 * Panels and Buttons lists from Scenes and the engine's live components.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the engine's part: builds the scenes, runs frames, feeds the finger's input from the commands
/// on standard input, one a line, and prints the screen as text after each.
/// </summary>
static class Program
{
    static void Main()
    {
        // The invariant culture makes float.Parse in drag and wait, and ToString("0.00") in the
        // printout, use a dot whatever the machine's locale is.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        Settle();
        PrintScreen();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || parts[0].StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            string error = Run(parts[0], parts.Skip(1).ToArray());
            if (error != null)
            {
                Console.WriteLine(error);
                continue;
            }
            PrintScreen();
        }
    }

    static string Run(string command, string[] args)
    {
        switch (command)
        {
            case "click":
                // When no button matches, FirstOrDefault gives the default tuple, whose press is
                // null, so the check below is on press and not on the tuple.
                var button = Scenes.Buttons.FirstOrDefault(b => b.name == args[0] && b.obj.activeInHierarchy);
                if (button.press == null)
                {
                    return "no button " + args[0] + " shows";
                }
                button.press();
                break;
            case "level":
                // The level number is compared as text, so "03" does not match level 3.
                LevelButton level = Engine.All<LevelButton>().FirstOrDefault(b => b.levelNumber.ToString() == args[0]);
                if (level == null)
                {
                    return "no level button " + args[0] + " shows";
                }
                level.SelectLevel();
                break;
            case "trace":
                GamePlayManager gm = Engine.All<GamePlayManager>().FirstOrDefault();
                // Each argument "R,C" becomes a row and a column. TileAt gives null for a cell off
                // the board or for a scene without a GamePlayManager.
                var tiles = args.Select(a => a.Split(',').Select(int.Parse).ToArray()).Select(rc => TileAt(gm, rc[0], rc[1])).ToList();
                if (tiles.Count == 0 || tiles.Contains(null))
                {
                    return "no tile at one of those cells";
                }
                // The finger is held down on each tile in turn, one frame each. TouchRaycaster
                // sees the press on the first tile and the moves onto the rest. The next line
                // lifts it on the last tile, which plays the word: "trace 0,0 0,1" takes three
                // frames.
                tiles.ForEach(t => Finger(Camera.main.WorldToScreenPoint(t.transform.position), true));
                Finger(Camera.main.WorldToScreenPoint(tiles.Last().transform.position), false);
                break;
            case "drag":
                // The finger moves DY pixels in six frames and lifts on the sixth, still moving.
                float dy = float.Parse(args[0]);
                // With dy = 120, the finger is held at offsets 0, 20, 40, 60, 80 and 100 and is
                // lifted at 120, giving seven frames in all.
                for (int i = 0; i <= 6; i++)
                {
                    Finger(new Vector3(Camera.Width / 2, Camera.Height / 2 + dy * i / 6), i < 6);
                }
                break;
            case "tap":
                // The finger touches the middle of the screen and lifts before the next frame.
                Input.Tap(new Vector3(Camera.Width / 2, Camera.Height / 2));
                Engine.Frame();
                break;
            case "wait":
                // Wait returns before Settle, so only the asked time passes before the screen is
                // printed.
                for (float end = Time.time + float.Parse(args[0]); Time.time < end;)
                {
                    Engine.Frame();
                }
                return null;
            default:
                return "commands: click NAME, level N, trace R,C R,C ..., drag DY, tap, wait S";
        }
        Settle();
        return null;
    }

    static Tile TileAt(GamePlayManager gm, int row, int col)
    {
        // The null-conditional lets trace in a scene without a game manager end in the "no tile"
        // message.
        var board = gm?.gameBoardData;
        bool inside = board != null && row >= 0 && col >= 0 && row < board.GetLength(0) && col < board.GetLength(1);
        return inside ? board[row, col] : null;
    }

    static void Finger(Vector3 screenPosition, bool down)
    {
        Input.SetFinger(screenPosition, down);
        Engine.Frame();
    }

    /// <summary>
    /// Runs frames for half a second, on while a scene load, an Invoke or a tween with a completion
    /// waits, and for half a second after a scene loads.
    /// </summary>
    static void Settle()
    {
        float end = Time.time + 0.5f;
        int loads = Engine.LoadCount;
        // The cap of 900 frames ends the loop even if something stays busy. A load seen in any
        // frame restarts the half-second count from that frame.
        for (int frame = 0; frame < 900 && (Time.time < end || Engine.Busy || DOTween.Busy); frame++)
        {
            Engine.Frame();
            if (Engine.LoadCount != loads)
            {
                loads = Engine.LoadCount;
                end = Time.time + 0.5f;
            }
        }
    }

    static void PrintScreen()
    {
        var s = new StringBuilder("=== " + Engine.SceneName + " ===\n");
        foreach (GameObject panel in Scenes.Panels.Where(p => p.activeInHierarchy))
        {
            Graphic g = panel.GetComponent<Graphic>();
            // An alpha is printed only while it is below 1, for example "[FadePanel alpha 0.40]".
            s.Append("[" + panel.name + (g != null && g.alpha < 1 ? " alpha " + g.alpha.ToString("0.00") : "") + "]\n");
        }
        // Components under a Tile or a LevelButton are skipped here.
        foreach (Component c in Engine.All<Component>().Where(c => !Owned(c.transform)))
        {
            string text = (c as Text)?.text ?? (c as TextMesh)?.text;
            if (!string.IsNullOrEmpty(text))
            {
                s.Append(c.name + ": " + text + "\n");
            }
            if (c is ProgressBar bar)
            {
                s.Append(c.name + ": " + (bar.Value * 100).ToString("0") + "%\n");
            }
            if (c is ExcitingBitAnimation bit)
            {
                s.Append(c.name + " at " + bit.transform.localPosition.x.ToString("0") + "," + bit.transform.localPosition.y.ToString("0") + "\n");
            }
        }
        GamePlayManager gm = Engine.All<GamePlayManager>().FirstOrDefault();
        if (gm?.gameBoardData != null)
        {
            s.Append("level " + gm.levelNumber + " board (row: cells, letter and uses left, *N the hint's order):\n");
            for (int r = 0; r < gm.gameBoardData.GetLength(0); r++)
            {
                // Even rows sit half a tile to the right.
                s.Append(r + ": " + (r % 2 == 0 ? "   " : ""));
                for (int c = 0; c < gm.gameBoardData.GetLength(1); c++)
                {
                    Tile t = gm.gameBoardData[r, c];
                    string hint = t != null && t.hintText.gameObject.activeSelf ? "*" + t.hintText.text : "";
                    // Each cell prints its letter, then the index of its colour in usesColors
                    // (which is its uses left), then any hint order, padded to six characters:
                    // "A2*1". An empty cell prints " .", and a colour not in the array gives -1.
                    s.Append((t == null ? " ." : t.letterText.text + Array.IndexOf(t.usesColors, t.sprite.color) + hint).PadRight(6));
                }
                s.Append("\n");
            }
        }
        var levelButtons = Engine.All<LevelButton>();
        foreach (LevelButton b in levelButtons)
        {
            Image im = b.GetComponent<Image>();
            // Completed is tested first and current second; any other colour counts as locked.
            string state = im.color.Equals(b.completedColor) ? "completed" : im.color.Equals(b.currentColor) ? "current" : "locked";
            s.Append("level button " + b.levelNumber + ": \"" + b.levelText.text + "\" " + state + (b.lockImg.activeSelf ? " (lock)" : "")
                + " at " + b.transform.localPosition.x.ToString("0") + "," + b.transform.localPosition.y.ToString("0") + "\n");
        }
        // Only the level list has level buttons, so the camera's scroll height is printed only
        // there.
        if (levelButtons.Count > 0)
        {
            s.Append("camera y: " + Camera.main.transform.position.y.ToString("0.00") + "\n");
        }
        s.Append("buttons: " + string.Join(" ", Scenes.Buttons.Where(b => b.obj.activeInHierarchy).Select(b => b.name)) + "\n");
        Console.Write(s);
    }

    // Texts on tiles and level buttons are printed with the board and the level list.
    static bool Owned(Transform t) => t != null && (t.GetComponent<Tile>() != null || t.GetComponent<LevelButton>() != null || Owned(t.parent));
}
