// The host's part: reads the player's typed commands and turns them into taps, keys, waits and contacts.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Typed commands: tap, doubletap, key, wait, hit, enter, show. Each runs ~0.1 s of frames after it.</summary>
public static class Commands
{
    public const float StepSeconds = 0.1f;

    public static void Run(string line)
    {
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        int scenes = EngineHost.LoadedScenes.Count;
        try
        {
            Do(words);
            EngineHost.Run(StepSeconds);
        }
        catch (Exception e)
        {
            // Unity logs a script's exception and plays on; so does the host.
            Console.WriteLine(e.GetBaseException().GetType().Name + ": " + e.GetBaseException().Message);
        }
        for (int i = scenes; i < EngineHost.LoadedScenes.Count; i++)
            Console.WriteLine("Scene: " + EngineHost.LoadedScenes[i]);
    }

    static void Do(string[] words)
    {
        string cmd = words[0].ToLowerInvariant();
        if (cmd == "show") { Show(); return; }
        if (words.Length < 2) { Console.WriteLine("Usage: tap|doubletap NAME, key escape, wait SECONDS, hit|enter NAME OTHER, show"); return; }
        switch (cmd)
        {
            case "wait":
                float s;
                if (float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out s)) EngineHost.Run(s);
                else Console.WriteLine("Not a number: " + words[1]);
                return;
            case "key":
                KeyCode key;
                if (Enum.TryParse(words[1], true, out key)) EngineHost.PressKey(key);
                else Console.WriteLine("Unknown key: " + words[1]);
                return;
        }
        if (cmd != "tap" && cmd != "doubletap" && cmd != "hit" && cmd != "enter") { Console.WriteLine("Unknown command: " + cmd); return; }
        var go = Find(words[1]);
        if (go == null) return;
        if (cmd == "tap" || cmd == "doubletap")
        {
            if (!go.activeInHierarchy) Console.WriteLine(words[1] + " is hidden");
            else EngineHost.Tap(go, cmd == "tap" ? 1 : 2);
            return;
        }
        if (words.Length < 3) { Console.WriteLine("Usage: " + cmd + " NAME OTHER"); return; }
        var other = Find(words[2]);
        if (other == null) return;
        if (cmd == "hit") EngineHost.Hit(go, other);
        else EngineHost.Enter(go, other);
    }

    static GameObject Find(string name)
    {
        var go = EngineHost.FindAny(name);
        if (go == null) Console.WriteLine("No object named " + name);
        return go;
    }

    /// <summary>Prints "name: text" for every visible Text, then the Toggles that are on.</summary>
    public static void Show()
    {
        var on = new List<string>();
        var all = EngineHost.AllObjects();
        var count = new Dictionary<string, int>();
        foreach (var go in all) count[go.name] = count.ContainsKey(go.name) ? count[go.name] + 1 : 1;
        foreach (var go in all)
        {
            if (!go.activeInHierarchy) continue;
            var text = go.GetComponent<Text>();
            if (text != null && text.enabled) Console.WriteLine(Label(go, count) + ": " + text.text);
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null && toggle.isOn) on.Add(go.name);
        }
        Console.WriteLine("On: " + (on.Count > 0 ? string.Join(", ", on) : "(none)"));
    }

    // Children that share a name (each tab's "Text") are told apart by their parent's name.
    static string Label(GameObject go, Dictionary<string, int> count)
    {
        var parent = go.transform.parent;
        return count[go.name] == 1 || parent == null ? go.name : parent.name + "/" + go.name;
    }
}
