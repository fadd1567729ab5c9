using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests
{
    static Transform Container { get { return GameObject.Find("Transform Container").transform; } }
    static ShipController[] Ships { get { return Container.Cast<Transform>().Select(t => t.GetComponent<ShipController>()).ToArray(); } }
    static CockpitController Cockpit { get { return GameObject.FindGameObjectWithTag("Cockpit").GetComponent<CockpitController>(); } }

    /// <summary>The level after the launch, with the player in control.</summary>
    static void Launched()
    {
        Play.Level("CockpitTest");
        Play.Do("400");
        Assert.Null(GameObject.Find("Launchbay_01"));
    }

    [Fact]
    public void J12_MissionRegistersShipsSpawnsAndTakesKeys()
    {
        Play.Level("CockpitTest");
        Play.Do("1");
        Assert.Equal(5, Container.GetChildCount());
        Assert.Equal(3, Ships.Count(s => s.shipName == "Copperhead" && s.GetComponent<AlternateFriendlyAI>() != null));
        Assert.Equal(5, GameObject.Find("Radar Blips").transform.GetChildCount());

        Play.Do("press Space;1;release Space;1");
        var alien = Ships.Single(s => s.GetComponent<AlternateAI>() != null);
        Assert.Equal(ShipController.defineFaction.Ctholtian, alien.shipFaction);
        Assert.Equal(250f, Vector3.Distance(alien.transform.position, Camera.main.transform.position), 0);

        // Six ships: no more than 17, so the calm layer plays and the others stay silent.
        Play.Do("60");
        var layers = GameObject.Find("Mission Manager").GetComponents<AudioSource>();
        Assert.True(layers[0].volume > 0.4f && layers[1].volume == 0 && layers[2].volume == 0);

        Play.Do("400;press F2;1;release F2;1");
        var mission = GameObject.Find("Mission Manager").GetComponent<MissionManager>();
        Assert.True(mission.isPaused);
        Assert.NotNull(GameObject.Find("Options Menu(Clone)"));

        foreach (var f in Directory.GetFiles(".", "screenshot*.png")) File.Delete(f);
        Play.Do("press F4;1;release F4;1");
        Assert.Single(Directory.GetFiles(".", "screenshot*.png"));
        Play.Do("press Escape;1");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void J12_WavesComeWhenSpawnEnemiesIsOn()
    {
        Play.Level("CockpitTest");
        GameObject.Find("Mission Manager").GetComponent<MissionManager>().spawnEnemies = true;
        Play.Do("1490");
        Assert.Equal(5, Container.GetChildCount());
        Play.Do("20");
        Assert.Equal(8, Container.GetChildCount());
        Assert.Equal(3, Ships.Count(s => s.GetComponent<AlternateAI>() != null));
    }
}
