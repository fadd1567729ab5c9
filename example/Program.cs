using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays the host's part. It loads a level, runs the player's commands and prints the
/// screen as text.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Levels.Register();
        Load(args.Length > 0 ? args[0] : "0");
        foreach (string command in (args.Length > 1 ? args[1] : "").Split(';'))
        {
            if (Engine.quit) break;
            Run(command.Trim());
        }
        Console.Write(Screen());
        return 0;
    }

    public static void Load(string level)
    {
        int index;
        if (!int.TryParse(level, out index)) index = Engine.levels.FindIndex(l => l.Key == level);
        if (index >= 0 && index < Engine.levels.Count) Application.LoadLevel(index);
        else Console.WriteLine("no such level: " + level);
    }

    /// <summary>One command of the player's: N, press K, release K, mouse X Y, axis NAME V, click TEXT, set N VALUE, screen.</summary>
    public static void Run(string command)
    {
        if (command.Length == 0) return;
        string[] words = command.Split(' ');
        string rest = command.Substring(words[0].Length).Trim();
        int frames;
        if (int.TryParse(command, out frames)) Frames(frames);
        else if (words[0] == "press") Input.Press(Key(rest));
        else if (words[0] == "release") Input.Release(Key(rest));
        else if (words[0] == "mouse") Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]), 0);
        else if (words[0] == "axis") Input.SetAxis(rest.Substring(0, rest.LastIndexOf(' ')), Number(words[words.Length - 1]));
        else if (words[0] == "set") GUI.Answer(int.Parse(words[1]), rest.Substring(words[1].Length).Trim());
        else if (words[0] == "click") Click(rest);
        else if (words[0] == "screen") Console.Write(Screen());
        else Console.WriteLine("unknown command: " + command);
    }

    static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

    /// <summary>While the network is up, frames keep real time, as the other peers do.</summary>
    static void Frames(int n)
    {
        for (int i = 0; i < n && !Engine.quit; i++)
        {
            if (Network.peerType != NetworkPeerType.Disconnected)
            {
                int wait = (int)(1000 / 60.0 - clock.Elapsed.TotalMilliseconds);
                if (wait > 0) System.Threading.Thread.Sleep(wait);
            }
            clock.Restart();
            Engine.Step();
        }
    }

    static KeyCode Key(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }
    static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>A GUI control showing text, or a 3D button named text, clicked through the display camera.</summary>
    static void Click(string text)
    {
        string control = GUI.shown.FirstOrDefault(c => c.Split(new[] { ' ' }, 3).Last() == text);
        if (control != null)
        {
            GUI.Answer(int.Parse(control.Split(' ')[0].Substring(1)), true);
            Frames(1);
            return;
        }
        GameObject button = GameObject.Find(text);
        GameObject display = GameObject.FindGameObjectWithTag("DisplayCamera");
        if (button == null || display == null) { Console.WriteLine("nothing to click: " + text); return; }
        Input.mousePosition = display.camera.WorldToScreenPoint(button.collider.bounds.center);
        Frames(1);
        Input.Press(KeyCode.Mouse0);
        Frames(1);
        Input.Release(KeyCode.Mouse0);
        Frames(1);
    }

    /// <summary>The level's name, the GUI's controls and every active text.</summary>
    public static string Screen()
    {
        System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string> { "level: " + Application.loadedLevelName };
        lines.AddRange(GUI.shown);
        foreach (GameObject g in Engine.scene.Where(g => !g.destroyed && g.activeInHierarchy))
        {
            TextMesh mesh = g.GetComponent<TextMesh>();
            if (mesh != null) lines.Add(g.name + ": " + mesh.text);
            GUIText gui = g.GetComponent<GUIText>();
            if (gui != null && gui.enabled) lines.Add(g.name + ": " + gui.text);
        }
        return string.Join(Environment.NewLine, lines) + Environment.NewLine;
    }
}
