using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>Starts a level from the start's list and plays commands into it, as a player would.</summary>
static class Play
{
    /// <summary>
    /// The run and the processes it starts list their hosts in a temp folder of their own, so a
    /// game hosted by another process on the machine isn't seen.
    /// </summary>
    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void OwnTempFolder()
    {
        Environment.SetEnvironmentVariable("TMPDIR", Directory.CreateTempSubdirectory("game-tests").FullName);
    }

    public static void Level(string name)
    {
        Engine.Reset();
        // cInput's bindings last as long as the process; a test starts a new game.
        Clear(typeof(cInput), "entries");
        Clear(typeof(cInput), "axes");
        OptionsMenu.subMenu = OptionsMenu.SubMenu.Root;
        Levels.Register();
        Program.Load(name);
    }

    static void Clear(Type type, string field)
    {
        object collection = type.GetField(field, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        collection.GetType().GetMethod("Clear").Invoke(collection, null);
    }

    public static void Do(string commands)
    {
        foreach (string c in commands.Split(';')) Program.Run(c.Trim());
    }

    /// <summary>What the game printed while the action ran.</summary>
    public static string Output(Action action)
    {
        TextWriter old = Console.Out;
        StringWriter text = new StringWriter();
        Console.SetOut(text);
        try { action(); } finally { Console.SetOut(old); }
        return text.ToString();
    }

    /// <summary>The number of the nth control showing text, as the screen lists it.</summary>
    public static int Control(string text, int nth = 0)
    {
        foreach (string line in GUI.shown)
        {
            string shown = line.Split(new[] { ' ' }, 3)[2];
            if (shown.EndsWith(" (off)")) shown = shown.Substring(0, shown.Length - 6);
            if (shown == text && nth-- == 0) return int.Parse(line.Split(' ')[0].Substring(1));
        }
        throw new InvalidOperationException("no control " + text + " in " + string.Join("; ", GUI.shown));
    }

    public static bool Off(int control) { return GUI.shown[control - 1].EndsWith("(off)"); }

    /// <summary>Control #n answers value on the next frame.</summary>
    public static void Set(int control, object value)
    {
        GUI.Answer(control, value);
        Engine.Step();
    }
}
