/*
 * Checks hosting, searching, joining, flight and weapons over the network. Play scripts run in
 * this process and, where a second peer is needed, in child processes that Peer starts with the
 * NetworkTest argument and a script. Each child's printed lines are collected and searched once it
 * has ended. FreePort gives every test its own loopback port.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>A process of the start, and what it prints.</summary>
class Peer : IDisposable
{
    readonly Process process;
    /// <summary>
    /// Lines are appended on the output thread and read on the test thread, so both sides take this
    /// lock.
    /// </summary>
    readonly StringBuilder output = new StringBuilder();

    public Peer(string commands)
    {
        // BeginOutputReadLine needs stdout redirected without the shell. Each ArgumentList entry
        // is passed as one argument, so the whole script arrives intact.
        ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
        start.ArgumentList.Add(typeof(Program).Assembly.Location);
        start.ArgumentList.Add("NetworkTest");
        start.ArgumentList.Add(commands);
        process = Process.Start(start);
        process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
        process.BeginOutputReadLine();
    }

    public string Output { get { lock (output) return output.ToString(); } }

    /// <summary>
    /// Polls every 50 ms until the text appears, the time runs out or the peer exits. It then
    /// checks once more, so text printed just before exit still counts.
    /// </summary>
    public bool WaitFor(string text, int seconds = 30)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!Output.Contains(text) && clock.Elapsed.TotalSeconds < seconds && !process.HasExited) Thread.Sleep(50);
        return Output.Contains(text);
    }

    /// <summary>
    /// The parameterless WaitForExit also waits for the redirected output to drain, so Output is
    /// complete once End returns.
    /// </summary>
    public void End(int seconds = 60) { if (!process.WaitForExit(seconds * 1000)) process.Kill(); process.WaitForExit(); }
    public void Kill() { process.Kill(); process.WaitForExit(); }
    public void Dispose() { if (!process.HasExited) Kill(); }
}

public class NetworkTests
{
    // No game hosted here by an earlier test stays listed.
    public NetworkTests() { Engine.Reset(); }

    /// <summary>
    /// Port 0 lets the OS choose an unused loopback port, which is read back and released for the
    /// game to use.
    /// </summary>
    static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    static string Console { get { return GameObject.Find("Console").GetComponent<GUIText>().text; } }

    /// <summary>The server's script: host as Ace, then show the screen every half second.</summary>
    static string Host(int port, string then)
    {
        // The number after set picks a GUI field by its index, as in the #6 and #8 entries checked
        // in J28.
        return "set 2 Ace;set 4 Test Game;set 8 " + port + ";1;click Start Game;3;screen;" + then;
    }

    [Fact]
    public void J28_StartGameHostsSpawnsAndAnnounces()
    {
        Play.Level("NetworkTest");
        int port = FreePort();
        // The player-limit field is given the non-number eight and must show 32 instead.
        Play.Do("1;set 2 Ace;set 4 Test Game;set 6 eight;set 8 " + port + ";1;1");
        Assert.Contains("#6 TextField 32", GUI.shown);
        Assert.Contains("#8 TextField " + port, GUI.shown);
        Play.Do("click Start Game;3");
        Assert.True(Network.isServer);
        GameObject ship = GameObject.Find("Player Ship");
        Assert.NotNull(ship.GetComponent<SimplePlayerController>());
        // Only the first of the two ShowConsoleMessage methods on the Network Manager runs.
        Assert.Equal("<b>Ace</b> has joined the game\n", Console);
        // The announcement must still be there after 170 more steps and gone 60 steps later.
        Play.Do("170");
        Assert.StartsWith("<b>Ace</b>", Console);
        Play.Do("60");
        Assert.Equal("", Console);
    }

    [Fact]
    public void J29_J30_SearchJoinAnnounceListPlayersAndLoseTheServer()
    {
        int port = FreePort();
        // Twelve rounds of 30 steps and a screen keep the server up while the client joins. After
        // the Tab list its script ends, which gives the client its disconnect.
        string halfSeconds = string.Concat(Enumerable.Repeat("30;screen;", 12));
        using (Peer server = new Peer(Host(port, halfSeconds + "press Tab;2;screen;release Tab;60")))
        {
            Assert.True(server.WaitFor("<b>Ace</b> has joined the game"));
            // Fifteen rounds of 60 steps outlast the server's script, so the client keeps printing
            // after the server leaves.
            string seconds = string.Concat(Enumerable.Repeat(";60;screen", 15));
            using (Peer client = new Peer("set 2 Bee;1;click Search Games;3;screen;click Test Game (1/32 players);60;screen;press Tab;10;screen;release Tab" + seconds))
            {
                // The client is ended first because its script runs longer; both outputs are read
                // only after End.
                client.End();
                server.End();
                string c = client.Output, s = server.Output;
                Assert.Contains("Searching for games...", c);
                Assert.Contains("<b>1 game(s)</b> found", c);
                Assert.Contains("Button Test Game (1/32 players)", c);
                Assert.Contains("<b>Bee</b> has joined the game", c);
                Assert.Contains("<b>Bee</b> has joined the game", s);
                // Each announcement once on each peer.
                foreach (string peer in new[] { c, s })
                    Assert.DoesNotContain("<b>Bee</b> has joined the game\n<b>Bee</b>", peer);
                foreach (string peer in new[] { c, s })
                    foreach (string cell in new[] { "Label Player", "Label Kills", "Label Deaths", "Label Ace", "Label Bee" })
                        Assert.Contains(cell, peer);
                Assert.Contains("You were <b>disconnected</b> from the server", c);
            }
        }
    }

    /// <summary>
    /// Steps one at a time for up to 10 real seconds until the failure shows, then asserts it and
    /// that the peer is disconnected again.
    /// </summary>
    static void WaitForFailure()
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!Console.StartsWith("<b>Failed") && clock.Elapsed.TotalSeconds < 10) Play.Do("1");
        Assert.StartsWith("<b>Failed</b> to connect to the server", Console);
        Assert.Equal(NetworkPeerType.Disconnected, Network.peerType);
    }

    [Fact]
    public void J29_AFullHostOrOneThatNoLongerAnswersFailsToConnect()
    {
        int port = FreePort();
        // set 6 1 runs before Host's script, so the game is listed as 1/1.
        using (Peer server = new Peer("set 6 1;" + Host(port, "3000")))
        {
            Assert.True(server.WaitFor("has joined the game"));
            Play.Level("NetworkTest");
            Play.Do("1;click Search Games;3");
            // A limit of one player: the host itself.
            Play.Do("click Test Game (1/1 players);1");
            WaitForFailure();
            Play.Do("240");
            // The listing from the earlier search still shows the game, so the second click tries
            // a host that no longer answers.
            server.Kill();
            Play.Do("click Test Game (1/1 players);1");
            WaitForFailure();
        }
    }

    [Fact]
    public void J31_FlightAndBoltsAcrossPeers()
    {
        Play.Level("NetworkTest");
        Transform cam = GameObject.Find("Main Camera").transform;
        Play.Do("1");
        Vector3 first = cam.position;
        Play.Do("250");
        Assert.NotEqual(first, cam.position);

        int port = FreePort();
        using (Peer server = new Peer(Host(port, "120;press Mouse0;40;release Mouse0;600")))
        {
            Assert.True(server.WaitFor("has joined the game"));
            Play.Do("set 2 Bee;1;click Search Games;3;click Test Game (1/32 players);1");
            Stopwatch clock = Stopwatch.StartNew();
            while (GameObject.Find("Player Ship") == null && clock.Elapsed.TotalSeconds < 10) Play.Do("1");
            GameObject ship = GameObject.Find("Player Ship");
            Assert.False(cam.camera.enabled);
            // The server's ship, made here from its Resources path.
            Assert.Single(Engine.scene, g => !g.destroyed && g.name == "Network Ship(Clone)");

            bool remoteBolts = false;
            for (int i = 0; i < 300 && !remoteBolts; i++)
            {
                Play.Do("1");
                remoteBolts = Engine.scene.Any(g => !g.destroyed && g.name == "Bolt_LTAC(Clone)");
            }
            Assert.True(remoteBolts);

            Vector3 forward = ship.transform.forward, up = ship.transform.up;
            Play.Do("axis Mouse X 1;20;axis Mouse X 0;20");
            Assert.True(Vector3.Angle(forward, ship.transform.forward) > 5);
            Play.Do("press D;30;release D;10");
            Assert.True(Vector3.Angle(up, ship.transform.up) > 5);
            Play.Do("press W;30;release W");
            Assert.True(Vector3.Dot(ship.rigidbody.velocity, ship.transform.forward) > 1);
            float speed = ship.rigidbody.velocity.magnitude;
            Play.Do("press S;10;release S");
            Assert.True(ship.rigidbody.velocity.magnitude < speed);
            Transform model = GameObject.Find("Player Cockpit").transform.GetChild(1);
            Assert.Equal(ship.transform.position, model.position);

            // A set of bolt objects gathered across steps counts each short-lived bolt once, and
            // the bolts already present are subtracted.
            System.Collections.Generic.HashSet<GameObject> seen = new System.Collections.Generic.HashSet<GameObject>(Engine.scene.Where(g => g.name == "Bolt_LTAC(Clone)"));
            int before = seen.Count;
            Play.Do("press Mouse0");
            for (int i = 0; i < 30; i++)
            {
                Play.Do("1");
                seen.UnionWith(Engine.scene.Where(g => g.name == "Bolt_LTAC(Clone)"));
            }
            Play.Do("release Mouse0");
            // With 30 steps as half a second, each gun fires 4 times and the pair 8; the range
            // allows two either way.
            int shots = seen.Count - before;
            // Two guns at one shot per 0.125 s for half a second.
            Assert.InRange(shots, 6, 10);
        }
    }

    [Fact]
    public void J31_BoltsDrainTheFrontShieldThenTheArmour()
    {
        Play.Level("NetworkTest");
        Play.Do("1;set 8 " + FreePort() + ";1;click Start Game;3");
        GameObject ship = GameObject.Find("Player Ship");
        SimpleShipData data = ship.GetComponent<SimpleShipData>();
        for (int i = 0; i < 4; i++)
        {
            // Each bolt is spawned 30 units along the ship's backward axis and must hit within 6
            // steps. Unity's overloaded == null is true once the bolt is destroyed.
            GameObject bolt = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("FX/Bolt_LTAC"), ship.transform.position - ship.transform.forward * 30, ship.transform.rotation);
            Play.Do("6");
            Assert.True(bolt == null);
        }
        Assert.Equal(0f, data.frontShield);
        Assert.Equal(10f, data.frontArmor);

        // Guns of any type fire, not only LTACs.
        foreach (SimpleWeaponController gun in ship.GetComponentsInChildren<SimpleWeaponController>()) gun.weaponType = SimpleWeaponController.WeaponType.RPC;
        Play.Do("press Mouse0;3;release Mouse0");
        Assert.Contains(Engine.scene, g => !g.destroyed && g.name == "Bolt_LTAC(Clone)");
    }
}
