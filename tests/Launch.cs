using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The engine's state is static: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// A fresh start of the player for a test: the previous scene unloaded, the game's statics as a
// new process has them, prefs empty unless kept, and what is printed captured.
internal sealed class Launch
{
    readonly StringWriter output = new StringWriter();
    readonly Player player;

    internal Launch(string culture = "en-US", bool keepPrefs = false)
    {
        Engine.Unload();
        if (!keepPrefs)
            PlayerPrefs.DeleteAll();
        typeof(IAPManager).GetField("isBillingSupported", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Engine.QuitRequested = false;
        Time.time = 0;
        Time.frameCount = 0;
        Time.timeScale = 1;
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        Console.SetOut(output);
        player = new Player();
    }

    // What was printed since the last call.
    internal string Printed()
    {
        string printed = output.ToString();
        output.GetStringBuilder().Clear();
        return printed;
    }

    // Types the commands, one a line; gives what was printed since the last call.
    internal string Run(string commands)
    {
        foreach (string line in commands.Split('\n'))
            player.Run(line);
        return Printed();
    }

    // What `show` prints of that object, without its name.
    internal string Shown(string name)
    {
        string line = Run("show").Split('\n').First(shown => shown.StartsWith(name + ": "));
        return line.Substring(name.Length + 2).TrimEnd();
    }

    internal GameObject this[string name]
    {
        get { return player.Scene.Find(name); }
    }
}
