/*
 * Plays combat in the CockpitTest level and checks that the spawned effects appear, change and
 * then remove themselves on their own schedules. Spawn instantiates a prefab from Resources at a
 * point with no rotation. Cam reads the main camera's transform afresh on each use. Checks such as
 * !trail rely on a destroyed Unity object comparing as false, and frame counts run at sixty a
 * second.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests
{
    static GameObject Spawn(string resource, Vector3 at)
    {
        return (GameObject)Object.Instantiate(Resources.Load(resource), at, Quaternion.identity);
    }

    /// <summary>
    /// A property rather than a cached field, so it follows whichever camera is main at that
    /// moment.
    /// </summary>
    static Transform Cam { get { return Camera.main.transform; } }

    [Fact]
    public void J23_EffectsOfPlayEndAsTheirScriptsSay()
    {
        // A missile at the alien that Space sends ahead and T locks.
        Play.Level("CockpitTest");
        // 400 frames of start-up, then Space and T each pressed and released a frame later, and
        // Mouse1 held for five frames to launch.
        Play.Do("400;press Space;1;release Space;1;press T;1;release T;1;press Mouse1;5;release Mouse1;1");
        GameObject missile = GameObject.Find("Missile_Phoenix(Clone)");
        GameObject trail = null;
        // Steps one frame at a time until the missile is destroyed, giving up after 900; ?? keeps
        // the first trail found, so the later check sees that same trail gone.
        for (int i = 0; i < 900 && missile; i++)
        {
            Play.Do("1");
            trail = trail ?? GameObject.Find("Missile Trail(Clone)");
        }
        GameObject boom = GameObject.Find("Missile Explosion(Clone)");
        GameObject shield = GameObject.Find("AlienShield_Small(Clone)");
        // Read on the frame the missile vanished, so hitAt is where the explosion appeared.
        Light light = boom.transform.FindChild("Light").GetComponent<Light>();
        Vector3 hitAt = boom.transform.position;
        Assert.True(trail && shield);
        // The clip on the explosion's audio source must be one of its AudioController's clips.
        Assert.Contains(boom.audio.clip, boom.GetComponent<AudioController>().clips);
        Play.Do("30");
        Assert.True(!shield);
        // Half a second on, the explosion has moved more than 5 units, its light is dimmed but not
        // out, and its red channel is below 0.5.
        Assert.True(Vector3.Distance(hitAt, boom.transform.position) > 5);
        Assert.InRange(light.intensity, 0.01f, 1.9f);
        Assert.True(light.color.r < 0.5f);
        Play.Do("120");
        // Two seconds later the trail, the light and the explosion have all removed themselves.
        Assert.True(!trail && !light && !boom);

        // Bolts into a ship until it is destroyed: hull hits, then death sparks that outlast it.
        ShipController ship = CombatTests.Target(new Vector3(4000, 0, 0));
        // Twelve bolts, ten frames apart, into the ship's position.
        for (int i = 0; i < 12; i++) { CombatTests.Shoot(ship.transform.position, 777, Vector3.forward); Play.Do("10"); }
        GameObject hull = GameObject.Find("Hit_Hull(Clone)");
        GameObject sparks = GameObject.Find("Deathspin_Alien_01(Clone)");
        Assert.True(hull && sparks);
        // Waits up to 600 frames for the ship to die; the death sparks must outlast both the ship
        // and the hull hit, then be gone 90 frames later.
        for (int i = 0; i < 600 && ship; i++) Play.Do("1");
        Assert.True(!ship && !hull && sparks);
        Play.Do("90");
        Assert.True(!sparks);

        // A sound goes when its clip ends, short or long, and a looping one stays.
        ((AudioClip)Resources.Load("SFX/HullHit")).length = 0.5f;
        // The shared clip was set to half a second, so after 60 frames, one second, the
        // non-looping sound at index 0 is gone and the looping one at index 1 remains.
        GameObject[] sounds = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            sounds[i] = new GameObject("Sound");
            sounds[i].AddComponent<AudioSource>();
            SFXSpawner spawner = sounds[i].AddComponent<SFXSpawner>();
            spawner.clipToPlay = "HullHit";
            spawner.loop = i == 1;
        }
        Play.Do("60");
        Assert.True(!sounds[0] && sounds[1]);
    }

    [Fact]
    public void J24_FlaresScaleFadeAndFollowTheThrottle()
    {
        Play.Level("CockpitTest");
        Play.Do("2");
        // Spawned 100 units straight ahead of the camera; four frames later its flare brightness
        // must lie between 2 and 4.1.
        GameObject boom = Spawn("FX/Explosion_Human_01", Cam.position + Cam.forward * 100);
        Play.Do("4");
        LensFlare flare = boom.transform.FindChild("Light").GetComponent<LensFlare>();
        Assert.True(flare.brightness > 2 && flare.brightness < 4.1f);
        Play.Do("70");
        Assert.True(!flare);
        // A flare goes with its light.
        Transform light = Spawn("FX/Explosion_Human_01", Cam.position + Cam.forward * 100).transform.FindChild("Light");
        Play.Do("2");
        // Removing only the Light component must take the LensFlare on the same object with it
        // within two frames.
        Object.Destroy(light.GetComponent<Light>());
        Play.Do("2");
        Assert.True(!light.GetComponent<LensFlare>());

        LensFlare sun = GameObject.Find("Sun").GetComponent<LensFlare>();
        Assert.Equal(1.5f, sun.brightness);
        GameObject blocker = new GameObject("Blocker");
        blocker.AddComponent<SphereCollider>().radius = 5;
        // A sphere of radius 5, 60 units from the camera on the line to the sun, drops the sun
        // flare to 0 within three frames.
        blocker.transform.position = Cam.position + (sun.transform.position - Cam.position).normalized * 60;
        Play.Do("3");
        Assert.Equal(0f, sun.brightness);
        // Nothing past the sun hides it.
        blocker.transform.position = sun.transform.position + (sun.transform.position - Cam.position).normalized * 60;
        // With the same offset past the sun, the flare returns to its full 1.5.
        Play.Do("3");
        Assert.Equal(1.5f, sun.brightness);

        MissionManager mission = GameObject.Find("Mission Manager").GetComponent<MissionManager>();
        mission.SpawnShip(MissionManager.ShipType.Copperhead, Cam.position + Cam.forward * 300, Cam.rotation, "", false);
        Transform container = GameObject.Find("Transform Container").transform;
        // The ship just spawned is taken as the container's last child.
        ShipController ship = container.GetChild(container.GetChildCount() - 1).GetComponent<ShipController>();
        FlareDistanceScale engine = ship.GetComponentInChildren<FlareDistanceScale>();
        ship.throttle = 1;
        Play.Do("30");
        // Full throttle drives the engine flare multiplier to 1 within 30 frames, and zero
        // throttle takes it to 0 within 60, with the flare brightness following.
        Assert.Equal(1f, engine.flareMultiplier);
        Assert.True(engine.GetComponent<LensFlare>().brightness > 0.5f);
        ship.throttle = 0;
        Play.Do("60");
        Assert.Equal(0f, engine.flareMultiplier);
        Assert.True(engine.GetComponent<LensFlare>().brightness < 0.1f);
    }

    [Fact]
    public void J27_TheDummyTakesHitsAndExplodesAndTheCockpitLogsTouches()
    {
        Play.Level("CockpitTest");
        Play.Do("2");
        GameObject dummy = GameObject.Find("Target Dummy");
        TargetControl target = dummy.GetComponent<TargetControl>();
        // Each bolt starts 40 units above the dummy, aimed straight down, and must be gone 8
        // frames later.
        for (int i = 0; i < 2; i++)
        {
            GameObject bolt = Spawn("FX/Bolt_LTAC", dummy.transform.position + new Vector3(0, 40, 0));
            bolt.transform.rotation = Quaternion.LookRotation(-Vector3.up);
            Play.Do("8");
            Assert.True(bolt == null);
        }
        // Two hits leave the dummy at 10 health with two hit effects still in the scene; a third
        // bolt destroys it and leaves its explosion.
        Assert.Equal(10f, target.health);
        Assert.Equal(2, Engine.scene.Count(g => !g.destroyed && g.name == "Bolt Hit(Clone)"));
        Spawn("FX/Bolt_LTAC", dummy.transform.position + new Vector3(0, 40, 0)).transform.rotation = Quaternion.LookRotation(-Vector3.up);
        Play.Do("8");
        Assert.True(!dummy);
        Assert.NotNull(GameObject.Find("Dummy Explosion(Clone)"));

        Transform cockpit = GameObject.Find("Cockpit Collision").transform;
        GameObject rock = new GameObject("Rock");
        rock.AddComponent<SphereCollider>();
        rock.transform.position = cockpit.position + new Vector3(0, 0, 5);
        // The rock starts 5 units off and is moved onto the cockpit inside Output, so the
        // collision message is captured.
        string log = Play.Output(() => { rock.transform.position = cockpit.position; Play.Do("2"); });
        Assert.Contains("Rock Has collided with the cockpit!", log);
    }
}
