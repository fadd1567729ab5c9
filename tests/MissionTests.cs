/*
 * Plays the CockpitTest level and checks the mission, flight, ship AI and background by their
 * effects on the scene. Ships are read as the children of the object named Transform Container,
 * each with a ShipController, so Ships and Container.GetChild reflect spawns and deaths as they
 * happen, and a ship made by SpawnShip is taken as the last child. Cockpit speeds are parsed from
 * TextMesh text of the form label:number. Frame counts run at sixty a second, as the music check's
 * 120 frames for two seconds shows.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MissionTests
{
    static Transform Container { get { return GameObject.Find("Transform Container").transform; } }
    /// <summary>
    /// Rebuilt on each use, so spawns and deaths since the last read show up; Cast is needed
    /// because Transform enumerates its children untyped.
    /// </summary>
    static ShipController[] Ships { get { return Container.Cast<Transform>().Select(t => t.GetComponent<ShipController>()).ToArray(); } }

    [Fact]
    public void J12_MissionRegistersShipsSpawnsAndTakesKeys()
    {
        Play.Level("CockpitTest");
        Play.Do("1");
        // The level starts with five ships, three of them Copperheads with the friendly AI, and
        // one radar blip for each ship.
        Assert.Equal(5, Container.GetChildCount());
        Assert.Equal(3, Ships.Count(s => s.shipName == "Copperhead" && s.GetComponent<AlternateFriendlyAI>() != null));
        Assert.Equal(5, GameObject.Find("Radar Blips").transform.GetChildCount());

        Play.Do("press Space;1;release Space;1");
        // Space spawns one alien with AlternateAI, of the Ctholtian faction, 250 units from the
        // camera.
        ShipController alien = Ships.Single(s => s.GetComponent<AlternateAI>() != null);
        Assert.Equal(ShipController.defineFaction.Ctholtian, alien.shipFaction);
        Assert.Equal(250f, Vector3.Distance(alien.transform.position, Camera.main.transform.position), 0);

        // Six ships: no more than 17, so the calm layer plays and the others stay silent.
        Play.Do("60");
        AudioSource[] layers = GameObject.Find("Mission Manager").GetComponents<AudioSource>();
        // After one second the calm layer is already above 0.4 while the other two stay at 0.
        Assert.True(layers[0].volume > 0.4f && layers[1].volume == 0 && layers[2].volume == 0);
        // A volume stays within 0..1, so past 18 ships the calm layer is silent two seconds later.
        Play.Do("840");
        // Fourteen more aliens make 5 + 1 + 14 = 20 ships, past 18, so two seconds later the calm
        // layer is at 0 and the second layer at 1.
        Assert.Equal(1f, layers[0].volume);
        for (int i = 0; i < 14; i++) Play.Do("press Space;1;release Space;1");
        Play.Do("120");
        Assert.True(layers[0].volume == 0 && layers[1].volume == 1);

        MissionManager mission = GameObject.Find("Mission Manager").GetComponent<MissionManager>();
        // Waves are switched off so that no new ships arrive during the remaining checks.
        mission.spawnEnemies = false;
        Play.Do("press F2;1;release F2;1");
        Assert.True(mission.isPaused);
        Assert.NotNull(GameObject.Find("Options Menu(Clone)"));
        // The pause stops the world.
        Transform flying = Ships.First(s => s.GetComponent<AlternateAI>() != null).transform;
        Vector3 at = flying.position;
        Play.Do("60");
        Assert.Equal(at, flying.position);

        // Old screenshots are deleted first, so that F4 must leave a single file.
        foreach (string f in Directory.GetFiles(".", "screenshot*.png")) File.Delete(f);
        Play.Do("press F4;1;release F4;1");
        Assert.Single(Directory.GetFiles(".", "screenshot*.png"));
        // Escape is never released, and the game has quit after one frame.
        Play.Do("press Escape;1");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void J12_WavesComeWhenSpawnEnemiesIsOn()
    {
        Play.Level("CockpitTest");
        // The mission started again has its own music.
        Application.LoadLevel("CockpitTest");
        // No wave for 1490 frames; by 1510 three AlternateAI ships have come, taking five ships to
        // eight, and the calm layer is at full volume.
        Play.Do("1490");
        Assert.Equal(5, Container.GetChildCount());
        Play.Do("20");
        Assert.Equal(8, Container.GetChildCount());
        Assert.Equal(3, Ships.Count(s => s.GetComponent<AlternateAI>() != null));
        Assert.Equal(1f, GameObject.Find("Mission Manager").GetComponents<AudioSource>()[0].volume);
    }
}

public class FlightTests
{
    static CockpitController Cockpit { get { return GameObject.FindGameObjectWithTag("Cockpit").GetComponent<CockpitController>(); } }
    static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }
    /// <summary>
    /// Splits on ':' and parses the second part, so the text must be label:number with no other
    /// colon.
    /// </summary>
    static int Speed(string name) { return int.Parse(Text(name).Split(':')[1]); }

    [Fact]
    public void J13_LaunchThenThrottleAfterburnerSteeringAndFuel()
    {
        Play.Level("CockpitTest");
        // The launch bay exists at 120 frames and is gone by 400, when the set speed reads 300.
        Play.Do("120");
        Assert.NotNull(GameObject.Find("Launchbay_01"));
        Play.Do("280");
        Assert.Null(GameObject.Find("Launchbay_01"));
        Assert.Equal(300, Speed("SET"));
        Transform body = GameObject.Find("Player").transform;
        float z = body.position.z;

        // Holding W lifts the set and measured speeds past 300; S held for ten frames brings the
        // set speed under 600.
        Play.Do("press W;20");
        Assert.True(Speed("SET") > 300 && Speed("MPS") > 300);
        Play.Do("release W;3;press S;10;release S;3");
        int braked = Speed("SET");
        Assert.True(braked < 600);
        // A tap and then a 30-frame hold of W must take the set speed past 600; after release, 60
        // frames of flight carry the body more than 20 units along z.
        Play.Do("press W;3;release W;3;press W;30");
        Assert.True(Speed("SET") > 600);
        Play.Do("release W;60");
        Assert.True(body.position.z > z + 20);

        Vector3 forward = body.forward, up = body.up;
        // Mouse X at 1 for 20 frames turns the nose more than 5 degrees, and A held for 30 rolls
        // the up vector more than 5; by then the fuel gauge's value animation is short of its end.
        Play.Do("axis Mouse X 1;20;axis Mouse X 0;20");
        Assert.True(Vector3.Angle(forward, body.forward) > 5);
        up = body.up;
        Play.Do("press A;30;release A;10");
        Assert.True(Vector3.Angle(up, body.up) > 5);
        Assert.True(Cockpit.fuel.animation["value"].normalizedTime < 1);

        // Roll Right tapped twice: the release is seen through the Roll axis and the quick roll plays.
        AnimationState roll = GameObject.Find("Maneuver Reference(Clone)").animation["rollRight"];
        // No frame follows the last release, so the roll animation must already be enabled.
        Play.Do("press D;4;release D;4;press D;2;release D");
        Assert.True(roll.enabled);
    }

    [Fact]
    public void J22_TabHoldsTheOrbitCamera()
    {
        Play.Level("CockpitTest");
        // Holding Tab makes the Orbit Camera the main camera and disables the old one; on release
        // the main camera comes back and the orbit camera loses the tag.
        Play.Do("400;press Tab;2");
        Assert.Equal("Orbit Camera", Camera.main.name);
        Assert.False(GameObject.Find("Main Camera").camera.enabled);
        Play.Do("release Tab;2");
        Assert.Equal("Main Camera", Camera.main.name);
        Assert.Equal("Untagged", GameObject.Find("Orbit Camera").tag);
    }
}

public class ShipTests
{
    static Transform Container { get { return GameObject.Find("Transform Container").transform; } }
    static ShipController Ship(string name) { return GameObject.Find(name).GetComponent<ShipController>(); }
    static MissionManager Mission { get { return GameObject.Find("Mission Manager").GetComponent<MissionManager>(); } }

    [Fact]
    public void J16_RadarBlipsFollowTheirShips()
    {
        Play.Level("CockpitTest");
        Play.Do("2");
        Transform blips = GameObject.Find("Radar Blips").transform;
        Assert.Equal(5, blips.GetChildCount());
        ShipController capital = Ship("Dferhtas");
        // Single fails unless exactly one blip belongs to the capital ship.
        RadarBlipController blip = blips.Cast<Transform>().Select(t => t.GetComponent<RadarBlipController>()).Single(b => b.ship == capital.gameObject);
        Assert.Equal("Capship Blip(Clone)", blip.name);
        Vector3 center = GameObject.Find("Radar Center").transform.position;
        Vector3 toShip = (capital.transform.position - Camera.main.transform.position).normalized;
        // The blip's x is the radar centre plus 0.33 times the camera-right part of the unit
        // direction to the ship.
        Assert.Equal(center.x + Vector3.Dot(toShip, Camera.main.transform.right) * 0.33f, blip.transform.position.x, 3);
        Assert.True(blip.transform.position.x > center.x && blip.transform.position.y > center.y);
        // The scale falls with distance: at 500 units or less it is 0.5 + 1.5 = 2, at 2000 or more
        // it is 0.5, and at 1250 far is 0.5, giving 1.25.
        float far = Mathf.Clamp01((Vector3.Distance(capital.transform.position, Camera.main.transform.position) - 500) / 1500f);
        Assert.Equal(0.5f + (1 - far) * 1.5f, blip.transform.localScale.x, 3);
        // Alien blips must be redder than blue, friendly blips bluer than red.
        Color alien = blip.renderer.material.colors["_Color"];
        Assert.True(alien.r > alien.b);
        RadarBlipController friendly = blips.Cast<Transform>().Select(t => t.GetComponent<RadarBlipController>()).First(b => b.ship.name == "Copperhead(Clone)");
        Color human = friendly.renderer.material.colors["_Color"];
        Assert.True(human.b > human.r);

        // Destroying the ship removes its blip within two frames, leaving four.
        Object.Destroy(capital.gameObject);
        Play.Do("2");
        Assert.Equal(4, blips.GetChildCount());
    }

    [Fact]
    public void J17_PilotsChaseFleeAndFireInsideTheirCones()
    {
        Play.Level("CockpitTest");
        Play.Do("2");
        Transform player = Camera.main.transform;
        ShipController stralhta = Ship("Stralhta");
        // Stralhta heads within 12 units of the player on afterburner, and each friendly ship's
        // destination is Stralhta's position.
        Assert.True(Vector3.Distance(stralhta.destination, player.position) < 12);
        Assert.True(stralhta.afterBurn);
        foreach (Transform friend in Container.Cast<Transform>().Where(t => t.GetComponent<AlternateFriendlyAI>()))
            Assert.Equal(stralhta.transform.position, friend.GetComponent<ShipController>().destination);

        Play.Do("press Space;1;release Space;1");
        ShipController alien = Container.Cast<Transform>().Single(t => t.GetComponent<AlternateAI>()).GetComponent<ShipController>();
        Assert.True(alien.overRide);
        // The new alien aims 35 units ahead of the player; placed 300 units ahead and facing the
        // player, at least one of its guns wants to fire, and at 50 units it picks a destination
        // over 200 units off.
        Assert.Equal(player.position + player.forward * 35, alien.destination);
        alien.transform.position = player.position + player.forward * 300;
        alien.transform.rotation = Quaternion.LookRotation(-player.forward);
        Play.Do("1");
        Assert.Contains(alien.GetComponentsInChildren<WeaponController>(), w => w.wantToFire);
        alien.transform.position = player.position + player.forward * 50;
        Play.Do("1");
        Assert.True(Vector3.Distance(alien.destination, player.position) > 200);
    }

    [Fact]
    public void J18_ThrottleAfterburnerSteeringAndGuns()
    {
        Play.Level("CockpitTest");
        Play.Do("1");
        Mission.SpawnShip(MissionManager.ShipType.Copperhead, new Vector3(5000, 0, 0), Quaternion.identity, "", false);
        ShipController ship = Container.GetChild(Container.GetChildCount() - 1).GetComponent<ShipController>();
        ship.throttle = 1;
        Play.Do("120");
        // Cruise speed after two seconds at full throttle; afterburner must then lift it past 1.5
        // times that.
        float cruise = ship.rigidbody.velocity.magnitude;
        Assert.True(cruise > 5);
        ship.afterBurn = true;
        Play.Do("120");
        Assert.True(ship.rigidbody.velocity.magnitude > cruise * 1.5f);

        ship.overRide = true;
        ship.destination = ship.transform.position + new Vector3(1000, 0, 0);
        // With overRide on, 60 frames must cut the angle to the destination by more than 5
        // degrees.
        float before = Vector3.Angle(ship.transform.forward, ship.destination - ship.transform.position);
        Play.Do("60");
        Assert.True(Vector3.Angle(ship.transform.forward, ship.destination - ship.transform.position) < before - 5);

        WeaponController[] guns = ship.GetComponentsInChildren<WeaponController>();
        float power = ship.powerLevel;
        // FireGuns(600, 0) leaves the power and every gun idle; FireGuns(100, 0) takes both guns'
        // capacitorDrain and sets every gun firing, and CeaseFire clears them all.
        ship.FireGuns(600, 0);
        Assert.Equal(power, ship.powerLevel);
        Assert.All(guns, g => Assert.False(g.wantToFire));
        ship.FireGuns(100, 0);
        Assert.Equal(power - guns[0].capacitorDrain - guns[1].capacitorDrain, ship.powerLevel, 3);
        Assert.All(guns, g => Assert.True(g.wantToFire));
        ship.CeaseFire();
        Assert.All(guns, g => Assert.False(g.wantToFire));
    }
}

public class BackgroundTests
{
    [Fact]
    public void J25_BackgroundAndBillboardsFollowTheCamera()
    {
        Play.Level("CockpitTest");
        // 500 frames in, and after a turn with the mouse, the background layers must sit at the
        // camera and face it.
        Play.Do("500;axis Mouse X 1;30;axis Mouse X 0;5");
        Transform cam = Camera.main.transform;
        Assert.Equal(cam.position, GameObject.Find("Star Cubes").transform.position);
        GameObject starfield = GameObject.Find("Starfield");
        Assert.Equal(cam.position, starfield.transform.position);
        // The starfield holds 100 particles and the blurred stars 20 children.
        Assert.Equal(100, starfield.GetComponent<ParticleSystem>().particles.Length);
        Transform stars = GameObject.Find("Motion Blurred Stars").transform;
        Assert.Equal(20, stars.GetChildCount());
        Assert.Equal(cam.position, stars.position);
        Assert.True(Vector3.Angle(GameObject.Find("Nebula").transform.forward, -cam.forward) < 0.1f);
        Transform planet = GameObject.Find("Planet").transform;
        Assert.True(Vector3.Angle(planet.forward, cam.position - planet.position) < 0.1f);
        // The light stays 3 units along world x from its ship even though the ship's right axis
        // has turned away from world x, so the offset is not in the ship's local frame.
        Transform light = GameObject.Find("Running Light").transform;
        Transform ship = light.parent;
        Assert.Equal(ship.position + new Vector3(3, 0, 0), light.position);
        Assert.True(Vector3.Angle(ship.right, Vector3.right) > 1);
    }

    [Fact]
    public void J26_ScrollingUVsRenderQueueAndTurretTextures()
    {
        Play.Level("CockpitTest");
        Play.Do("60");
        Material glow = GameObject.Find("Engine Glow").renderer.material;
        // The glow's y offset equals 0.8 times the time since level load, to three decimals.
        Assert.Equal(Time.timeSinceLevelLoad * 0.8f, glow.GetTextureOffset("_MainTex").y, 3);
        Assert.Equal(3100, GameObject.Find("Hull Lights").renderer.material.renderQueue);
        TurretController turret = GameObject.Find("Turret").GetComponent<TurretController>();
        // The turret and its barrel both show the same texture object, the turret's second
        // texture.
        Assert.Same(turret.turretTextures[1], turret.renderer.material.mainTexture);
        Assert.Same(turret.turretTextures[1], GameObject.Find("Barrel").renderer.material.mainTexture);
    }
}
