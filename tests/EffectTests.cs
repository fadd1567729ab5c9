using System.Linq;
using UnityEngine;
using Xunit;

public class EffectTests
{
    static GameObject Spawn(string resource, Vector3 at)
    {
        return (GameObject)Object.Instantiate(Resources.Load(resource), at, Quaternion.identity);
    }

    static Transform Cam { get { return Camera.main.transform; } }

    [Fact]
    public void J23_EffectsEndAsTheirScriptsSay()
    {
        Play.Level("CockpitTest");
        Play.Do("2");
        var shield = Spawn("FX/AlienShield_Small", Vector3.zero);
        var flash = Spawn("CockpitUI/CockpitFlash", Vector3.zero);
        var boom = Spawn("FX/Explosion_Human_02", new Vector3(0, 0, 300));
        var drift = boom.GetComponent<InheritMotion>();
        drift.direction = Vector3.right;
        drift.speed = 60;
        drift.falloffTime = 2;
        var sound = new GameObject("Sound");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SFXSpawner>().clipToPlay = "HullHit";
        Play.Do("12");
        Assert.True(shield && flash);
        Assert.InRange(boom.GetComponent<AudioSource>().pitch, 0.9f, 1.1f);
        Assert.Contains(boom.GetComponent<AudioSource>().clip, boom.GetComponent<AudioController>().clips);
        Play.Do("12");
        Assert.True(!shield && !flash);
        Assert.True(boom.transform.position.x > 5);
        Play.Do("30");
        Assert.True(sound);
        var light = boom.transform.FindChild("Light");
        Assert.True(light.GetComponent<Light>().intensity < 1);
        Play.Do("30");
        Assert.True(!light && !sound);
        Assert.True(boom);
        Play.Do("70");
        Assert.True(!boom);
    }

    [Fact]
    public void J24_FlaresScaleFadeAndFollowTheThrottle()
    {
        Play.Level("CockpitTest");
        Play.Do("2");
        var boom = Spawn("FX/Explosion_Human_01", Cam.position + Cam.forward * 100);
        Play.Do("4");
        var flare = boom.transform.FindChild("Light").GetComponent<LensFlare>();
        Assert.True(flare.brightness > 2 && flare.brightness < 4.1f);
        Play.Do("70");
        Assert.True(!flare);

        var sun = GameObject.Find("Sun").GetComponent<LensFlare>();
        Assert.Equal(1.5f, sun.brightness);
        var blocker = new GameObject("Blocker");
        blocker.AddComponent<SphereCollider>().radius = 5;
        blocker.transform.position = Cam.position + (sun.transform.position - Cam.position).normalized * 60;
        Play.Do("3");
        Assert.Equal(0f, sun.brightness);
        Object.Destroy(blocker);
        Play.Do("3");
        Assert.Equal(1.5f, sun.brightness);

        var mission = GameObject.Find("Mission Manager").GetComponent<MissionManager>();
        mission.SpawnShip(MissionManager.ShipType.Copperhead, Cam.position + Cam.forward * 300, Cam.rotation, "", false);
        var container = GameObject.Find("Transform Container").transform;
        var ship = container.GetChild(container.GetChildCount() - 1).GetComponent<ShipController>();
        var engine = ship.GetComponentInChildren<FlareDistanceScale>();
        ship.throttle = 1;
        Play.Do("30");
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
        var dummy = GameObject.Find("Target Dummy");
        var target = dummy.GetComponent<TargetControl>();
        for (int i = 0; i < 2; i++)
        {
            Spawn("FX/Bolt_LTAC", dummy.transform.position + new Vector3(0, 40, 0)).transform.rotation = Quaternion.LookRotation(-Vector3.up);
            Play.Do("8");
        }
        Assert.Equal(10f, target.health);
        Assert.Equal(2, Engine.scene.Count(g => !g.destroyed && g.name == "Bolt Hit(Clone)"));
        Spawn("FX/Bolt_LTAC", dummy.transform.position + new Vector3(0, 40, 0)).transform.rotation = Quaternion.LookRotation(-Vector3.up);
        Play.Do("8");
        Assert.True(!dummy);
        Assert.NotNull(GameObject.Find("Dummy Explosion(Clone)"));

        var cockpit = GameObject.Find("Cockpit Collision").transform;
        var rock = new GameObject("Rock");
        rock.AddComponent<SphereCollider>();
        rock.transform.position = cockpit.position + new Vector3(0, 0, 5);
        string log = Play.Output(() => { rock.transform.position = cockpit.position; Play.Do("2"); });
        Assert.Contains("Rock Has collided with the cockpit!", log);
    }
}
