/*
 * Drives the game headlessly from a console. It reads the data folder and XR flag from the
 * arguments, loads scene 0 and advances ten frames, then reads one command per line from standard
 * input until the engine reports a quit request or input ends. Each command sets Rewired player 0
 * buttons or axes, Unity keys, or UI controls, then advances frames through EngineHost so the game
 * reacts before the next line is read. Parse errors in a command are printed and the loop keeps
 * going.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// dotnet run --project host [--data <folder>] [--xr]
// Loads the build's first scene, runs frames and takes one command per line on standard input.
public static class Program
{
    const string Help =
        "commands: press <Action> | hold <Action> | release <Action> | axis <Action> <value> |\n" +
        "          key <KeyCode> | holdkey <KeyCode> | releasekey <KeyCode> |\n" +
        "          click <Button> | set <Slider|Dropdown|Toggle> <value> | get <Slider|Dropdown|Toggle> |\n" +
        "          frames <N> | state | buttons | help | quit\n" +
        "actions:  MenuButton MenuBackButton Interact Jump Sprint MoveHorizontal MoveVertical LookHorizontal LookVertical\n" +
        "          ResetCheckpoint ResetInitialLevelCheckpoint DebugModifier";

    public static int Main(string[] args)
    {
        // The default is a "data" folder beside the executable; --data replaces it.
        string data = Path.Combine(AppContext.BaseDirectory, "data");
        bool xr = false;
        for (int i = 0; i < args.Length; i++)
        {
            // A trailing --data with no value fails this test and falls through to the usage
            // error, which exits with code 2.
            if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--xr") xr = true;
            else { Console.Error.WriteLine("usage: dotnet run --project host [--data <folder>] [--xr]"); return 2; }
        }

        GameScenes.Setup(data, xr);
        Console.WriteLine("data folder: " + EngineHost.PersistentDataPath);
        Console.WriteLine(Help);
        SceneManager.LoadScene(0);
        // The ten frames run before the first command is read.
        EngineHost.RunFrames(10);
        Console.WriteLine("> intro screen: 'click PlayTheGame' to start; 'state' and 'buttons' show where you are");

        string line;
        // The loop stops on a quit request, for example from the quit command, or when ReadLine
        // returns null at end of input.
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with # are skipped, so a piped script can hold its
            // own comments.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            // A null separator array splits on any whitespace, and empty entries are dropped.
            try { Run(line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)); }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        // If input ends without a quit, the same exit path as the quit command still runs.
        if (!EngineHost.QuitRequested) Quit();
        Console.WriteLine("quit");
        return 0;
    }

    /// <summary>
    /// Player 0 is looked up again on every access.
    /// </summary>
    static Player RewiredPlayer => ReInput.players.GetPlayer(0);

    static void Run(string[] a)
    {
        // Only the command word is lower-cased; arguments keep their case. A command that lacks
        // its argument fails its when guard and reaches the unknown-command branch.
        string cmd = a[0].ToLowerInvariant();
        string arg = a.Length > 1 ? a[1] : null;
        switch (cmd)
        {
            case "press" when arg != null:
                // The button is down for one frame and up for the next, so "press Jump" advances
                // two frames in total.
                RewiredPlayer.SetButton(arg, true); EngineHost.RunFrame(); RewiredPlayer.SetButton(arg, false); EngineHost.RunFrame();
                break;
            case "hold" when arg != null: RewiredPlayer.SetButton(arg, true); EngineHost.RunFrame(); break;
            case "release" when arg != null: RewiredPlayer.SetButton(arg, false); EngineHost.RunFrame(); break;
            case "axis" when a.Length > 2:
                // The invariant culture makes "0.5" parse the same under any locale. The axis
                // keeps this value until another axis command changes it.
                RewiredPlayer.SetAxis(arg, float.Parse(a[2], CultureInfo.InvariantCulture)); EngineHost.RunFrame();
                break;
            case "key" when arg != null:
                var key = ParseKey(arg);
                Input.SetKey(key, true); EngineHost.RunFrame(); Input.SetKey(key, false); EngineHost.RunFrame();
                break;
            case "holdkey" when arg != null: Input.SetKey(ParseKey(arg), true); EngineHost.RunFrame(); break;
            case "releasekey" when arg != null: Input.SetKey(ParseKey(arg), false); EngineHost.RunFrame(); break;
            case "click" when arg != null: Click(arg); break;
            case "set" when a.Length > 2: Set(arg, a[2]); break;
            case "get" when arg != null: Console.WriteLine(Get(arg)); break;
            case "frames" when arg != null: EngineHost.RunFrames(int.Parse(arg)); break;
            case "state": Console.WriteLine(State()); break;
            case "buttons": Console.WriteLine("buttons: " + string.Join(" ", ActiveButtons().Select(b => b.name))); break;
            case "help": Console.WriteLine(Help); break;
            case "quit": Quit(); break;
            default: Console.WriteLine("unknown command: " + string.Join(" ", a) + " (type 'help')"); break;
        }
    }

    // The game's own exit (what its Exit Game button and TA_ExitGame call): saves settings and progress, then Application.Quit.
    static void Quit()
    {
        // The game's own exit is used only when a player manager with a menu manager exists.
        // Otherwise, for example on a scene without a player, Application.Quit is called directly.
        if (Player_Manager.Instance != null && Player_Manager.Instance.Common?.MenuManager != null) GameplayChanger.ExitGame();
        else Application.Quit();
    }

    /// <summary>
    /// Matching ignores case. An unknown name throws, and Main reports the error.
    /// </summary>
    static KeyCode ParseKey(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

    /// <summary>
    /// Hidden or non-interactable buttons are left out, so click and buttons only see what a player
    /// could press.
    /// </summary>
    static Selectable[] ActiveButtons() =>
        UnityEngine.Object.FindObjectsOfType<Button>().Where(b => b.IsActive() && b.IsInteractable()).Cast<Selectable>().ToArray();

    // The EventSystem's part of a mouse click on a named button.
    static void Click(string name)
    {
        // The first button whose name matches, ignoring case, is used.
        var button = ActiveButtons().FirstOrDefault(b => string.Equals(b.name, name, StringComparison.OrdinalIgnoreCase));
        if (button == null) { Console.WriteLine("no active button '" + name + "'; buttons: " + string.Join(" ", ActiveButtons().Select(b => b.name))); return; }
        // One PointerEventData object is passed through enter, down, up and click in that order.
        // After that, one frame runs.
        var data = new PointerEventData(EventSystem.current);
        ExecuteEvents.Execute(button.gameObject, data, ExecuteEvents.pointerEnterHandler);
        ExecuteEvents.Execute(button.gameObject, data, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(button.gameObject, data, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.Execute(button.gameObject, data, ExecuteEvents.pointerClickHandler);
        EngineHost.RunFrame();
    }

    // Changes a visible slider, dropdown or toggle as the player would drag/pick/tick it.
    static void Set(string name, string value)
    {
        // Unlike Click, this search only requires the control to be active, not interactable.
        var control = UnityEngine.Object.FindObjectsOfType<Selectable>()
            .FirstOrDefault(s => s.IsActive() && string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase));
        switch (control)
        {
            case Slider s: s.value = float.Parse(value, CultureInfo.InvariantCulture); break;
            // The dropdown value is an option index. bool.Parse accepts "true" or "false" in any
            // case.
            case Dropdown d: d.value = int.Parse(value); break;
            case Toggle t: t.isOn = bool.Parse(value); break;
            default:
                Console.WriteLine("no visible slider, dropdown or toggle '" + name + "'; visible: " + string.Join(" ",
                    UnityEngine.Object.FindObjectsOfType<Selectable>().Where(x => x.IsActive() && !(x is Button)).Select(x => x.name)));
                return;
        }
        // The echoed value is the text that was typed, not the value read back from the control.
        Console.WriteLine(name + " = " + value);
        EngineHost.RunFrame();
    }

    static string Get(string name)
    {
        var control = UnityEngine.Object.FindObjectsOfType<Selectable>()
            .FirstOrDefault(s => s.IsActive() && string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase));
        switch (control)
        {
            case Slider s: return name + " = " + s.value.ToString(CultureInfo.InvariantCulture);
            // The caption text, when present, shows the label of the selected option next to its
            // index.
            case Dropdown d: return name + " = " + d.value + (d.captionText != null ? " (" + d.captionText.text + ")" : "");
            case Toggle t: return name + " = " + t.isOn;
            default: return "no visible slider, dropdown or toggle '" + name + "'";
        }
    }

    public static string State()
    {
        var pm = Player_Manager.Instance;
        // Each part of the summary falls back to "none" or "-" when no player manager exists, so
        // state works on scenes without a player.
        var menu = pm != null && pm.Common != null ? pm.Common.MenuManager : null;
        string pos = pm != null ? pm.transform.position.ToString() : "-";
        return "scene: " + SceneManager.GetActiveScene().name +
               " | player: " + (pm != null && pm.CurrentState != null ? pm.CurrentState.GetType().Name : "none") + " at " + pos +
               " | menu: " + (menu != null ? menu.CurrentMenu.ToString() : "none") +
               " | timeScale: " + Time.timeScale.ToString(CultureInfo.InvariantCulture) +
               " | frame: " + Time.frameCount;
    }
}
