using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The one shared helper: builds a scene or boots the host, runs commands and keeps what they print.
static class World
{
    public static void Scene(Action build)
    {
        Engine.Reset();
        Engine.RegisterScene("Test", build);
        Engine.LoadScene("Test", false);
    }

    // Boots the host on a fresh PlayerPrefs file, optionally seeded with "type key value" lines.
    public static string Boot(params string[] prefs)
    {
        string file = Path.GetTempFileName();
        File.WriteAllLines(file, prefs);
        OnePF.OpenIAB.requested.Clear();
        return Run(() => Host.Start(file));
    }

    public static string Run(params string[] commands)
    {
        return Run(() => { foreach (var c in commands) Host.Run(c); });
    }

    static string Run(Action act)
    {
        var old = Console.Out;
        var text = new StringWriter();
        Console.SetOut(text);
        try { act(); } finally { Console.SetOut(old); }
        return text.ToString();
    }

    // Runs the host as a child process, for a quit that ends the process.
    public static string Process(string file, string commands, out int exitCode)
    {
        var start = new ProcessStartInfo("dotnet", typeof(Host).Assembly.Location)
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
        };
        start.Environment["PREFS_FILE"] = file;
        using var process = System.Diagnostics.Process.Start(start);
        process.StandardInput.Write(commands.Replace(";", "\n"));
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        exitCode = process.ExitCode;
        return output;
    }

    // Boots, then starts a level as menu.cs does: the choices in GlobalStore, then the Game scene.
    public static DontDestroy Level(string control = "keys", int heli = 0, int level = 1, int frames = 90, params string[] prefs)
    {
        Boot(prefs);
        Run("frames 2");
        var store = Store;
        store.control_type = control;
        store.current_heli = heli;
        store.current_level = level;
        Application.LoadLevel("Game");
        Run("frames " + frames);
        return store;
    }
    public static GameObject Find(string name) { return GameObject.Find(name); }
    public static bool Shown(string name) { return Find(name).renderer.enabled; }
    public static GameObject Child(string parent, string name) { return menu.FindChild(Find(parent), name); }
    public static DontDestroy Store { get { return Find("GlobalStore").GetComponent<DontDestroy>(); } }
}
