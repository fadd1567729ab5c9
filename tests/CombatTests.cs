/*
 * Checks combat in the CockpitTest level: the player's guns, missiles and beam, target locking,
 * how hits wear down a ship's shields, armour and core, bolts and missiles in flight, an AI ship's
 * guns and power, and enemy fire on the player. Each test starts through Launched, then drives the
 * game with Play.Do scripts of presses, releases and run lengths, and reads results back from
 * scene objects found by name or tag and from their text meshes. Target spawns a lone alien ship,
 * while Shoot and ShootPlayer place a bolt credited to a chosen ship id: bolts from id 777 do
 * damage, and one from the hit ship's own id does none.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests
{
    static Transform Container { get { return GameObject.Find("Transform Container").transform; } }
    static CockpitController Cockpit { get { return GameObject.FindGameObjectWithTag("Cockpit").GetComponent<CockpitController>(); } }
    static MissionManager Mission { get { return GameObject.Find("Mission Manager").GetComponent<MissionManager>(); } }
    static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }
    /// <summary>
    /// Counts live objects by exact name; objects made from a resource carry the "(Clone)" suffix,
    /// so the tests look them up by that name.
    /// </summary>
    static int Count(string name) { return Engine.scene.Count(g => !g.destroyed && g.name == name); }

    /// <summary>
    /// Every test starts here, so each one begins from a freshly loaded CockpitTest level that has
    /// run the same "400" before its own steps.
    /// </summary>
    static void Launched()
    {
        Play.Level("CockpitTest");
        Play.Do("400");
    }

    /// <summary>A ship far from the others, flying no AI.</summary>
    internal static ShipController Target(Vector3 at)
    {
        Mission.SpawnShip(MissionManager.ShipType.RandomAlien, at, Quaternion.identity, "", true);
        Play.Do("2");
        // The new ship is taken as the container's last child, so this needs SpawnShip to append
        // it there and nothing else to join the container during the "2" that follows.
        return Container.GetChild(Container.GetChildCount() - 1).GetComponent<ShipController>();
    }

    /// <summary>A bolt from a ship with id shooter, flying from 30 units off into the point.</summary>
    internal static ProjectileController Shoot(Vector3 at, int shooter, Vector3 from)
    {
        // The bolt starts at at + from * 30 and faces -from: with from = Vector3.forward it sits
        // 30 units in front of the point and flies back into it, striking from ahead.
        GameObject bolt = (GameObject)Object.Instantiate(Resources.Load("FX/Bolt_LTAC"), at + from * 30, Quaternion.LookRotation(-from));
        ProjectileController p = bolt.GetComponent<ProjectileController>();
        // Set after Instantiate, this id decides whether the hit does damage; J19 uses 777 to hurt
        // the ship and the ship's own shipID to show that a self-hit does not.
        p.firingShipID = shooter;
        return p;
    }

    [Fact]
    public void J14_GunsFireInRippleCapacitorsDrainAndModesCycle()
    {
        Launched();
        Assert.Equal("RIPPLE", Text("Gun Mode"));
        // The capacitor gauge is read through the normalizedTime of its "value" animation, so a
        // lower value after firing means drained power.
        AnimationState capacitor = Cockpit.capacitors.animation["value"];
        Play.Do("press Mouse0;2");
        // In RIPPLE mode only one bolt of either kind exists after "2", and by 30 steps later both
        // kinds have flown, more than one of them LTAC.
        Assert.Equal(1, Count("Bolt_LTAC(Clone)") + Count("Bolt_RPC(Clone)"));
        Play.Do("30");
        Assert.True(Count("Bolt_LTAC(Clone)") > 1 && Count("Bolt_RPC(Clone)") >= 1);
        Assert.True(Count("CockpitFlash(Clone)") > 0);
        float drained = capacitor.normalizedTime;
        Assert.True(drained < 0.9f);
        // Holding fire off for 300 must refill the capacitors past the drained level.
        Play.Do("release Mouse0;300");
        Assert.True(capacitor.normalizedTime > drained);

        string modes = "";
        // Each tap of Q moves the gun mode one step, and four taps from RIPPLE come back round to
        // it.
        for (int i = 0; i < 4; i++) { Play.Do("press Q;1;release Q;1"); modes += Text("Gun Mode") + ","; }
        Assert.Equal("LTAC,RPC,ALL GUNS,RIPPLE,", modes);
        // E steps the missile type; one tap from the starting type gives Cyclops.
        Play.Do("press E;1;release E;1");
        Assert.Equal("Cyclops", Text("Missile Type"));
    }

    [Fact]
    public void J14_MissilesAndTheBeamFireAtTheTarget()
    {
        Launched();
        Play.Do("press Mouse1;5;release Mouse1;1");
        // With no target locked, the right button launches no Phoenix missile; R locks one first.
        Assert.Equal(0, Count("Missile_Phoenix(Clone)"));
        Play.Do("press R;1;release R;1;press Mouse1;5;release Mouse1;1");
        ProjectileController missile = GameObject.Find("Missile_Phoenix(Clone)").GetComponent<ProjectileController>();
        // The missile seeks whatever the cockpit's TargetManager had locked when it left.
        Assert.Same(Cockpit.GetComponentInChildren<TargetManager>().currentTarget, missile.targetToSeek);
        // Releasing after the launch moved on to Cyclops; one more is the beam's slot.
        Assert.Equal("Cyclops", Text("Missile Type"));
        Play.Do("press E;1;release E;1;press Mouse1;5;release Mouse1;1");
        GameObject beam = GameObject.Find("Beam_Asthertas(Clone)");
        // The beam is parented to the cockpit's moving root, so it travels with the ship.
        Assert.Same(Cockpit.movementRoot, beam.transform.parent);
    }

    [Fact]
    public void J15_TargetingLocksReLocksAndFollows()
    {
        Launched();
        TargetManager targets = Cockpit.GetComponentInChildren<TargetManager>();
        Assert.Equal("N/A", Text("Target Name"));
        Play.Do("press R;1;release R;1");
        // R must lock the ship nearest the main camera, recomputed here over every child of the
        // container by squared distance.
        Transform nearest = Container.Cast<Transform>().OrderBy(t => (t.position - Camera.main.transform.position).sqrMagnitude).First();
        Assert.Same(nearest, targets.currentTarget);
        Assert.Equal("Stralhta", Text("Target Name"));
        Assert.Equal("Fighter", Text("Target Class"));
        // The displayed distance is parsed back and must match the true one when both are rounded
        // to one decimal place.
        Assert.Equal(Vector3.Distance(nearest.position, Camera.main.transform.position), float.Parse(Text("Target Distance")), 1);
        Assert.Same(targets.targetTextures[0], targets.targetDisplay.renderer.material.mainTexture);
        Assert.Equal("Targeted Fighter Blip(Clone)", nearest.GetComponent<ShipController>().radarBlip.name);
        Transform bracket = GameObject.Find("Bracket").transform;
        Assert.Equal(0f, bracket.localPosition.z);

        // T: the one nearest the crosshair, here a ship set dead ahead.
        ShipController ahead = Target(Camera.main.transform.position + Camera.main.transform.forward * 1900);
        Play.Do("press T;1;release T;1");
        Assert.Same(ahead.transform, targets.currentTarget);

        // Marking the locked ship destroyed must make the manager log a switch and fall back to
        // the nearest remaining ship.
        string log = Play.Output(() => { ahead.isDestroyed = true; Play.Do("2"); });
        Assert.Contains("Target switched!", log);
        Assert.Same(nearest, targets.currentTarget);

        // The target goes with no live ship left to re-lock onto.
        foreach (Transform t in Container) t.GetComponent<ShipController>().isDestroyed = true;
        // With every ship marked destroyed, running on must throw nothing and leave the display at
        // N/A.
        Assert.DoesNotContain("Exception", Play.Output(() => Play.Do("3")));
        Assert.Equal("N/A", Text("Target Name"));
        Assert.Equal(-1f, bracket.localPosition.z);
    }

    [Fact]
    public void J19_HitsTakeShieldThenArmourByAngleThenCoreUntilTheShipExplodes()
    {
        Launched();
        ShipController ship = Target(new Vector3(4000, 0, 0));
        // A hit from ahead takes the front shield.
        Shoot(ship.transform.position, 777, Vector3.forward);
        Play.Do("10");
        // The front shield (x) drops from 120 to 110 while the rear (y) stays at 120, so one LTAC
        // bolt does 10 here.
        Assert.Equal(new Vector2(110, 120).ToString(), ship.Shields.ToString());
        Assert.Equal(1, Count("AlienShield_Small(Clone)"));
        // The hit uses up the bolt and spawns one shield flash.
        Assert.Equal(0, Count("Bolt_LTAC(Clone)"));

        // The ship's own bolt only pushes it.
        Shoot(ship.transform.position, ship.shipID, Vector3.forward);
        Play.Do("10");
        Assert.Equal(110f, ship.Shields.x);

        // A hit from behind takes the rear shield; while it holds, the armour is untouched.
        ship.Shields.y = 15;
        Shoot(ship.transform.position, 777, Vector3.back);
        Play.Do("10");
        // 15 less the bolt's 10 leaves 5, compared after rounding to a whole number, and all four
        // armour faces stay at 10.
        Assert.Equal(5f, ship.Shields.y, 0);
        Assert.Equal(new Vector4(10, 10, 10, 10).ToString(), ship.Armor.ToString());

        // The hit that empties the rear shield spills into the rear armour, then takes that face
        // below 2, and so the core.
        Shoot(ship.transform.position, 777, Vector3.back);
        Play.Do("10");
        Assert.Equal(0f, ship.Shields.y);
        // Only the rear face (y) changes; w keeps its 10, and the core ends at the same -5 as the
        // rear armour, enough to mark the ship destroyed.
        Assert.Equal(-5f, ship.Armor.y, 0);
        Assert.Equal(10f, ship.Armor.w);
        Assert.Equal(-5f, ship.CoreDamage);
        Assert.True(ship.isDestroyed);
        Assert.Equal(1, Count("Hit_Hull(Clone)"));
        Assert.Equal(1, Count("Deathspin_Alien_01(Clone)"));

        InheritMotion drift = null;
        // Steps one at a time, up to 400, until the ship's object is destroyed, which Unity's
        // object equality reports as == null; the explosion's InheritMotion is caught on any step
        // it is present.
        for (int i = 0; i < 400 && ship != null; i++)
        {
            Play.Do("1");
            GameObject boom = GameObject.Find("Explosion_Alien_02(Clone)");
            if (boom) drift = boom.GetComponent<InheritMotion>();
        }
        Assert.True(ship == null);
        // The explosion's inherited motion fades out over 2.
        Assert.Equal(2f, drift.falloffTime);
        Play.Do("1");
        // One step after the ship is gone, the radar holds 5 blips.
        Assert.Equal(5, GameObject.Find("Radar Blips").transform.GetChildCount());
    }

    static GameObject Spawn(string resource, Vector3 at, Quaternion rotation)
    {
        return (GameObject)Object.Instantiate(Resources.Load(resource), at, rotation);
    }

    [Fact]
    public void J20_BoltsFlyAndDieAtRangeAndAreSetOntoWhatTheyHit()
    {
        Launched();
        GameObject bolt = Spawn("FX/Bolt_LTAC", new Vector3(0, 500, 0), Quaternion.LookRotation(Vector3.right));
        Play.Do("6");
        // Starting at x 0 and heading along +x, the bolt must be at x 50 after 6, compared after
        // rounding to a whole number.
        Assert.Equal(50f, bolt.transform.position.x, 0);
        Play.Do("120");
        // After 120 more steps the bolt must be gone, so bolts expire by range.
        Assert.True(bolt == null);

        Transform dummy = GameObject.Find("Target Dummy").transform;
        // The bolt starts 34 units above the dummy, heading straight down.
        GameObject shot = Spawn("FX/Bolt_LTAC", dummy.position + Vector3.up * 34, Quaternion.LookRotation(-Vector3.up));
        bool setOnto = false;
        for (int i = 0; i < 6; i++)
        {
            Play.Do("1");
            // The check runs after each of 6 single steps, since the bolt may sit 3 units (within
            // 0.01) from the dummy's position only on the step it hits.
            setOnto |= Mathf.Abs(Vector3.Distance(shot.transform.position, dummy.position) - 3) < 0.01f;
        }
        Assert.True(setOnto);
    }

    [Fact]
    public void J20_MissilesIgniteHomeAndExplode()
    {
        Launched();
        // The target is 400 ahead and 150 to the right, so a missile launched along the camera's
        // forward starts off-line and must turn.
        ShipController target = Target(Camera.main.transform.position + Camera.main.transform.forward * 400 + Camera.main.transform.right * 150);
        GameObject missile = Spawn("Missile/Missile_Phoenix", Camera.main.transform.position + Camera.main.transform.forward * 10, Camera.main.transform.rotation);
        missile.GetComponent<ProjectileController>().targetToSeek = target.transform;
        target.throttle = 1;
        Play.Do("30");
        Assert.Equal(0, Count("Missile Trail(Clone)"));
        Play.Do("30");
        // There is no trail after 30 steps but one after 60, so the motor ignites only after a
        // delay.
        Assert.Equal(1, Count("Missile Trail(Clone)"));
        float angle = Vector3.Angle(missile.transform.forward, target.transform.position - missile.transform.position);
        Play.Do("180");
        // The angle between the missile's heading and the line to the target must shrink over 180
        // steps, which shows it homing.
        Assert.True(Vector3.Angle(missile.transform.forward, target.transform.position - missile.transform.position) < angle);
        // Runs up to 900 single steps until the missile is destroyed; its hit must bring the
        // target's rear shield below 120 and leave one explosion.
        for (int i = 0; i < 900 && missile != null; i++) Play.Do("1");
        Assert.True(missile == null);
        Assert.True(target.Shields.y < 120);
        Assert.Equal(1, Count("Missile Explosion(Clone)"));
    }

    [Fact]
    public void J20_TheBeamReachesPastTheCockpitToTheFirstHitDamagesItThenGoes()
    {
        Launched();
        Transform body = Cockpit.movementRoot;
        ShipController ship = Target(body.position + body.forward * 80);
        // R locks the target, two taps of E move the missile type from Phoenix past Cyclops to the
        // beam's slot, and the right button fires.
        Play.Do("press R;1;release R;1;press E;1;release E;1;press E;1;release E;1;press Mouse1;2;release Mouse1;2");
        GameObject beam = GameObject.Find("Beam_Asthertas(Clone)");
        float reach = beam.transform.FindChild("Beam").localScale.z;
        // The beam's child is scaled in z to its length, which must land between 60 and 80, with
        // the ship 80 ahead.
        Assert.InRange(reach, 60, 80);
        // The rear shield drops from 120 to 114, so the beam did 6.
        Assert.Equal(114f, ship.Shields.y);
        Play.Do("70");
        // After 70 more steps the beam is detached from the cockpit, and 50 steps after that it is
        // destroyed.
        Assert.Null(beam.transform.parent);
        Play.Do("50");
        Assert.True(beam == null);
    }

    [Fact]
    public void J20_GunsKeepTheirCooldownAndShipsTheirPower()
    {
        Launched();
        ShipController ship = Target(new Vector3(4000, 0, 0));
        WeaponController[] guns = ship.GetComponentsInChildren<WeaponController>();
        guns[0].wantToFire = true;
        Play.Do("30");
        guns[0].wantToFire = false;
        // Half a second at one shot per refireRate.
        int shots = Engine.scene.Count(g => !g.destroyed && g.GetComponent<ProjectileController>() && g.GetComponent<ProjectileController>().firingShipID == ship.shipID);
        // Shots are counted as live projectiles credited to this ship; for example, a refireRate
        // of 0.1 gives CeilToInt(5) = 5.
        Assert.Equal(Mathf.CeilToInt(0.5f / guns[0].refireRate), shots);

        // Power for the first gun only: the later one stays off.
        ship.powerLevel = guns[0].capacitorDrain + 0.1f;
        ship.FireGuns(100, 0);
        Assert.True(guns[0].wantToFire && !guns[1].wantToFire);
        // Below a tenth of the maximum the capacitors lock firing for a moment.
        Play.Do("1");
        ship.powerLevel = ship.powerMax;
        // The lock from the low level still holds one step later, even with power back at
        // powerMax.
        ship.FireGuns(100, 0);
        Assert.True(!guns[0].wantToFire && !guns[1].wantToFire);

        // A gun or missile type with no projectile of its own stays idle.
        foreach (WeaponController.WeaponType type in new[] { WeaponController.WeaponType.Gun, WeaponController.WeaponType.Missile })
        {
            // A bare WeaponController on a new object has no projectile set, and asking it to fire
            // must not throw.
            WeaponController idle = new GameObject("Idle").AddComponent<WeaponController>();
            idle.weaponType = type;
            idle.wantToFire = true;
        }
        Assert.DoesNotContain("Exception", Play.Output(() => Play.Do("2")));
    }

    [Fact]
    public void J21_EnemyBoltsDrainTheShieldThenTheArmourUntilDeath()
    {
        Launched();
        Transform body = Cockpit.movementRoot;
        ShootPlayer(777);
        // The front shield starts at 120 and drops to 110 from one bolt.
        Assert.Equal(110f, Cockpit.frontShield, 0);
        // Shield gauges show shield / 120 * 0.75, so 110 reads 0.6875 and the untouched rear reads
        // 0.75.
        Assert.Equal(Cockpit.frontShield / 120f * 0.75f, Cockpit.fShield.animation["value"].normalizedTime, 2);
        Assert.Equal(0.75f, Cockpit.rShield.animation["value"].normalizedTime, 2);
        Assert.Equal(1, Count("HumanShield_Small(Clone)"));

        ShootPlayer(Cockpit.shipVar.shipID);
        // A bolt from the player's own id changes nothing.
        Assert.Equal(110f, Cockpit.frontShield, 0);

        Cockpit.frontShield = 5;
        ShootPlayer(777);
        Assert.True(Cockpit.frontShield < 1);
        // From a shield of 5, the 10-point bolt empties it and takes the other 5 from the front
        // armour of 10.
        Assert.Equal(5f, Cockpit.frontArmor, 1);
        // Armour gauges show armour / 10, so 5 reads 0.5 and the untouched rear reads 1.
        Assert.Equal(Cockpit.frontArmor / 10f, Cockpit.fArmor.animation["value"].normalizedTime, 2);
        Assert.Equal(1f, Cockpit.rArmor.animation["value"].normalizedTime, 2);
        ShootPlayer(777);
        // One more bolt kills the player and turns off the ship's collider.
        Assert.True(Cockpit.isPlayerDead);
        Assert.False(Cockpit.ship.collider.enabled);
        Play.Do("2");
        // After 2 steps the main camera has become the orbit camera, aimed within 1 degree at the
        // ship's Billboard child.
        Assert.Equal("Orbit Camera", Camera.main.name);
        Transform billboard = Cockpit.shipRef.transform.FindChild("Billboard");
        Assert.True(Vector3.Angle(Camera.main.transform.forward, billboard.position - Camera.main.transform.position) < 1);
    }

    /// <summary>
    /// Places a bolt 20 units behind the cockpit's moving root, heading along its forward, then
    /// runs 6 steps for it to arrive.
    /// </summary>
    static void ShootPlayer(int shooter)
    {
        Transform body = Cockpit.movementRoot;
        GameObject bolt = Spawn("FX/Bolt_LTAC", body.position - body.forward * 20, body.rotation);
        bolt.GetComponent<ProjectileController>().firingShipID = shooter;
        Play.Do("6");
    }
}
