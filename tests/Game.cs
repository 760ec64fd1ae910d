using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's state is global: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A fresh scene of the host on a fresh data folder, driven through the host's commands.</summary>
public sealed class Game : IDisposable
{
    public readonly string data = Path.Combine(Path.GetTempPath(), "sotc-test-" + Guid.NewGuid().ToString("N"));
    public readonly List<string> output = new List<string>();
    public Host host;

    public Game(int seed = 1)
    {
        EngineLoop.output = output.Add;
        UnityEngine.Random.InitState(seed);
        host = new Host(data);
    }

    /// <summary>A new game started on file 1, run for a second, its hull repaired.</summary>
    public static Game Started(int seed = 1)
    {
        var g = new Game(seed);
        g.Do("click BtnStart", "wait 1");
        g.Ship.Hull = g.Ship.MaxHull;
        return g;
    }

    /// <summary>Puts the ship at rest at a point of the world and runs a few frames.</summary>
    public Game Place(float x, float y)
    {
        Ship.transform.position = new Vector3(x, y, 0);
        Ship.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        return Do("wait 0.1");
    }

    /// <summary>Starts the host again on the same data folder, as a second run of the program.</summary>
    public void Restart()
    {
        host.Quit();
        NoExceptions();
        output.Clear();
        host = new Host(data);
    }

    public Game Do(params string[] commands)
    {
        foreach (string c in commands)
        {
            host.Execute(c);
        }
        return this;
    }

    /// <summary>Opens the in-game menu if it is closed, then the named tab (INVENTORY, SHOP, SETTINGS, LOG).</summary>
    public Game Tab(string name)
    {
        if (GameObject.Find("Menu/MenuWindow") == null)
        {
            Do("click BtnMenu", "wait 0.5");
        }
        return Do("click Btn" + name);
    }

    public T Get<T>(string path)
    {
        return GameObject.Find(path).GetComponent<T>();
    }

    public string Text(string path)
    {
        return Get<Text>(path).text;
    }

    public LvMan Lv { get { return host.root.GetComponent<LvMan>(); } }
    public SaveMan Save { get { return host.root.GetComponent<SaveMan>(); } }
    public ShopMan Shop { get { return host.root.GetComponent<ShopMan>(); } }
    public InvMan Inv { get { return host.root.GetComponent<InvMan>(); } }
    public PlMan Ship { get { return Lv.plMan; } }

    public List<string> Notes { get { return output.Where(l => l.StartsWith("Note: ")).Select(l => l.Substring(6)).ToList(); } }

    void NoExceptions()
    {
        Assert.True(!output.Any(l => l.StartsWith("Exception")), string.Join("\n", output.Where(l => l.StartsWith("Exception"))));
    }

    public void Dispose()
    {
        NoExceptions();
        EngineLoop.output = Console.WriteLine;
        Directory.Delete(data, true);
    }
}
