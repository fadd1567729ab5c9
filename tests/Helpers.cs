using System;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>Starts a level from the start's list and plays commands into it, as a player would.</summary>
static class Play
{
    public static void Level(string name)
    {
        Engine.Reset();
        // MusicManager keeps its sources for the life of the process; a test starts a new game.
        ((System.Collections.IList)typeof(MusicManager).GetField("sources", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        Levels.Register();
        Program.Load(name);
    }

    public static void Do(string commands)
    {
        foreach (var c in commands.Split(';')) Program.Run(c.Trim());
    }

    /// <summary>What the game printed while the action ran.</summary>
    public static string Output(Action action)
    {
        var old = Console.Out;
        var text = new StringWriter();
        Console.SetOut(text);
        try { action(); } finally { Console.SetOut(old); }
        return text.ToString();
    }
}
