/*
 * Runs a game session from standard input with no engine window. Main picks a data folder, and the
 * constructor resets the engine loop, sets the application paths and builds the scene. Each input
 * line is then echoed and handed to Execute. Every scene command ends by advancing the loop
 * through Wait, which also prints any note objects that have appeared under Menu/NoteHolder since
 * the last check. The printed set keeps a note from being printed twice. The pressed set makes a
 * run of drag commands send pointer-down once, until an up command clears it. Show walks the
 * active hierarchy to print what the screen holds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: loads the scene, steps the player loop and reads typed commands, one a
/// line; notes and log lines print as they appear.
/// </summary>
public class Host
{
    /// <summary>
    /// Root object returned by Scene.Build; PrintNotes and Show start their lookups from it, so it
    /// is set before the first Wait.
    /// </summary>
    public GameObject root;
    /// <summary>
    /// Notes already printed; HashSet.Add returns false for one seen before, which is how
    /// PrintNotes skips it.
    /// </summary>
    HashSet<GameObject> printed = new HashSet<GameObject>();
    /// <summary>
    /// Objects under a drag: added on the first drag of an object, removed by up.
    /// </summary>
    HashSet<GameObject> pressed = new HashSet<GameObject>();

    /// <summary>A fresh scene on the given data folder, run for its first frames.</summary>
    public Host(string dataPath)
    {
        // Made before the path is handed to Application, so the save code finds an existing
        // folder; CreateDirectory does nothing when the folder already exists.
        Directory.CreateDirectory(dataPath);
        // Reset comes before Scene.Build, so the new scene is built on a freshly reset loop.
        EngineLoop.Reset();
        Application.persistentDataPath = dataPath;
        Application.version = "1.0.3";
        root = Scene.Build();
        // Runs the first frames: 0.1 s becomes Round(0.1 / Time.fixedDeltaTime) steps, for example
        // 5 with a 0.02 s step.
        Wait(0.1f);
    }

    public void Wait(float seconds)
    {
        // Rounding rather than truncating makes Wait(Time.fixedDeltaTime) give exactly one step
        // despite float error; anything under half a step gives zero frames.
        int frames = (int)Math.Round(seconds / Time.fixedDeltaTime);
        // Printing before the loop also catches notes made by the command that just ran, even when
        // frames is zero.
        PrintNotes();
        for (int i = 0; i < frames; i++)
        {
            EngineLoop.Step();
            PrintNotes();
        }
    }

    void PrintNotes()
    {
        foreach (Transform note in root.transform.Find("Menu/NoteHolder"))
        {
            if (printed.Add(note.gameObject))
            {
                EngineLoop.Print("Note: " + note.GetComponent<Text>().text);
            }
        }
    }

    static bool Interactable(Transform t)
    {
        // Walks from the object up through every parent; any CanvasGroup on the way with
        // interactable false blocks the press.
        for (; t != null; t = t.parent)
        {
            CanvasGroup g = t.GetComponent<CanvasGroup>();
            if (g != null && !g.interactable)
            {
                return false;
            }
        }
        return true;
    }

    GameObject Target(string path)
    {
        // The path is a hierarchy path such as Menu/MenuConst/BtnMenu; the message reports it as
        // missing when it is not found as an active object.
        GameObject go = GameObject.Find(path);
        if (go == null)
        {
            EngineLoop.Print("No active object at " + path);
        }
        return go;
    }

    /// <summary>
    /// A handler's exception is logged instead of thrown, so the remaining handlers and the command
    /// loop go on.
    /// </summary>
    static void Safely(Action a)
    {
        try
        {
            a();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>Runs one typed command.</summary>
    public void Execute(string line)
    {
        // Empty entries are removed, so repeated spaces do no harm; a blank line or one starting
        // with # does nothing.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#"))
        {
            return;
        }
        // num(i) parses word i with the invariant culture, so 0.5 reads the same on any locale.
        Func<int, float> num = i => float.Parse(w[i], CultureInfo.InvariantCulture);
        GameObject go;
        switch (w[0])
        {
            case "click":
                go = Target(w[1]);
                // Invokes only when the object has a Button and no ancestor group blocks it; a
                // missing object was already reported by Target.
                if (go != null && go.GetComponent<Button>() != null && Interactable(go.transform))
                {
                    go.GetComponent<Button>().onClick.Invoke();
                }
                else if (go != null)
                {
                    EngineLoop.Print("Not a button that can be pressed: " + w[1]);
                }
                // Each scene command advances one fixed step, so listeners' effects and the next
                // frame's updates land before the next command runs.
                Wait(Time.fixedDeltaTime);
                break;
            case "key":
                // key NAME VALUE hands the named input a float value; the following step lets
                // scripts read it.
                Input.Set(w[1], num(2));
                Wait(Time.fixedDeltaTime);
                break;
            case "drag":
                go = Target(w[1]);
                if (go != null)
                {
                    // drag PATH X Y: the first drag of an object sends pointer-down and every drag
                    // sends OnDrag, both handed the same event data at (X, Y).
                    var data = new PointerEventData { position = new Vector2(num(2), num(3)) };
                    if (pressed.Add(go))
                    {
                        foreach (var h in go.GetComponents<IPointerDownHandler>())
                        {
                            Safely(() => h.OnPointerDown(data));
                        }
                    }
                    foreach (var h in go.GetComponents<IDragHandler>())
                    {
                        Safely(() => h.OnDrag(data));
                    }
                }
                Wait(Time.fixedDeltaTime);
                break;
            case "up":
                go = Target(w[1]);
                if (go != null)
                {
                    // Removing the object lets its next drag send pointer-down again; the up event
                    // reports the object's own position, not the last drag point.
                    pressed.Remove(go);
                    var data = new PointerEventData { position = go.transform.position };
                    foreach (var h in go.GetComponents<IPointerUpHandler>())
                    {
                        Safely(() => h.OnPointerUp(data));
                    }
                }
                Wait(Time.fixedDeltaTime);
                break;
            case "slide":
                go = Target(w[1]);
                if (go != null)
                {
                    // slide PATH VALUE assigns the value of the Slider on the object, so the
                    // object must carry one.
                    go.GetComponent<Slider>().value = num(2);
                }
                Wait(Time.fixedDeltaTime);
                break;
            case "wait":
                // wait SECONDS runs Round(seconds / fixed step) steps, for example 50 steps for
                // "wait 1" at 0.02 s.
                Wait(num(1));
                break;
            case "show":
                Show();
                break;
            default:
                EngineLoop.Print("Unknown command: " + w[0] + " (click, key, drag, up, wait, slide, show)");
                break;
        }
    }

    /// <summary>Prints every active Text and Button with its path: what the screen shows.</summary>
    public void Show()
    {
        // Starting from the children leaves the root's own name out of every printed path.
        foreach (Transform child in root.transform)
        {
            Show(child, child.name);
        }
    }

    // Paths are shown below the root.
    void Show(Transform t, string path)
    {
        // An inactive object and everything beneath it are skipped, since activeInHierarchy is
        // then false for the whole branch.
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        // Only this object's own CanvasGroup is checked: at alpha 0 the line still prints, but is
        // marked hidden.
        string hidden = t.GetComponent<CanvasGroup>() != null && t.GetComponent<CanvasGroup>().alpha == 0 ? " (hidden)" : "";
        Button b = t.GetComponent<Button>();
        Text label = t.GetComponent<Text>();
        // A button prints with the caption from its child named Text, as Scene.Btn builds it; the
        // else branch below skips that same child so the caption is not printed twice, and it also
        // skips disabled Text components.
        if (b != null)
        {
            Text inner = t.Find("Text") == null ? null : t.Find("Text").GetComponent<Text>();
            EngineLoop.Print("[button] " + path + (inner != null && inner.gameObject.activeInHierarchy ? " \"" + inner.text + "\"" : "") + hidden);
        }
        else if (label != null && label.enabled && !(t.parent != null && t.parent.GetComponent<Button>() != null && t.name == "Text"))
        {
            // Line breaks become " / " so each entry stays on one output line.
            EngineLoop.Print(path + ": " + label.text.Replace("\n", " / ") + hidden);
        }
        // Recursion continues below buttons too, so labels such as a Cost under a buy button still
        // print.
        foreach (Transform child in t)
        {
            Show(child, path + "/" + child.name);
        }
    }

    public void Quit()
    {
        EngineLoop.Quit();
    }

    /// <summary>The data folder: --data DIR, else GAME_DATA_PATH, else the user's folder for the game.</summary>
    static string DataPath(string[] args)
    {
        // --data counts only when a value follows it; a trailing --data falls through to the
        // environment variable.
        int i = Array.IndexOf(args, "--data");
        if (i >= 0 && i + 1 < args.Length)
        {
            return args[i + 1];
        }
        string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
        // An empty variable counts as unset.
        if (!string.IsNullOrEmpty(env))
        {
            return env;
        }
        // Last fallback is a folder under .config/unity3d in the user's profile.
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "ExampleStudio", "SecretOfTheCores");
    }

    public static void Main(string[] args)
    {
        var host = new Host(DataPath(args));
        host.Show();
        string line;
        // Reads until end of input; echoing each line with "> " shows which command produced the
        // lines after it.
        while ((line = Console.ReadLine()) != null)
        {
            EngineLoop.Print("> " + line);
            host.Execute(line);
        }
        // Runs once input ends, after the last command.
        host.Quit();
    }
}
