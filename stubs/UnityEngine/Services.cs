// Stand-in for the Unity engine: input, saved preferences, the log and quitting. The host sets the
// input and stops when the game quits.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine;

public static class Input
{
    static HashSet<string> pressed = new HashSet<string>(), down = new HashSet<string>();
    static Dictionary<string, float> axes = new Dictionary<string, float>();

    public static bool GetKeyDown(string name) { return down.Contains(name); }
    public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString().ToLowerInvariant()); }
    public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float value) ? value : 0; }
    public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

    /// <summary>
    /// The host presses a key by name ("space"): it is down in the next frame alone.
    /// </summary>
    public static void Press(string name) { pressed.Add(name); }
    public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

    internal static void NextFrame()
    {
        down = pressed;
        pressed = new HashSet<string>();
    }
}

/// <summary>
/// Kept in a small file in the working folder, so that what is saved outlives the run.
/// </summary>
public static class PlayerPrefs
{
    const string path = "PlayerPrefs.txt";

    public static int GetInt(string key, int defaultValue)
    {
        string line = Lines().FirstOrDefault(l => l.StartsWith(key + "="));
        return line == null ? defaultValue : int.Parse(line.Substring(key.Length + 1));
    }

    public static void SetInt(string key, int value)
    {
        File.WriteAllLines(path, Lines().Where(l => !l.StartsWith(key + "=")).Append(key + "=" + value));
    }

    static string[] Lines() { return File.Exists(path) ? File.ReadAllLines(path) : new string[0]; }
}

public static class Debug
{
    public static void Log(object message) { System.Console.WriteLine(message); }
}

public static class Application
{
    /// <summary>
    /// Set by Quit, for the host to stop.
    /// </summary>
    public static bool hasQuit;
    public static void Quit() { hasQuit = true; }
}
