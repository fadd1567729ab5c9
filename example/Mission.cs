/*
 * Builds the CockpitTest level. It registers projectiles, effects and cockpit icons under resource
 * paths, then builds the scene: an alien fighter and a capital ship under a container handed to
 * MissionManager, the player's body with its cameras, the cockpit with gauges, target and radar
 * displays, a starry background, and a target dummy. Ship, Weapon and Guns compose every ship
 * here. Projectile, Explosion and Particles compose the effects. NetworkTest reuses
 * MissionResources and calls it before its ship loads FX/Bolt_LTAC.
 */
using System.Collections.Generic;
using UnityEngine;
using Faction = ShipController.defineFaction;
using ShipClass = ShipController.defineClass;
using Gun = WeaponController.GunType;

/// <summary>Level CockpitTest: the mission, and the prefabs and resources it reaches.</summary>
public static partial class Levels
{
    // The beam's Linecast passes through both layers.
    const int Weapons = 12, Player = 13;
    /// <summary>
    /// Every layer bit is set except bit 12. Projectiles given this mask leave out the Weapons
    /// layer but keep Player, bit 13.
    /// </summary>
    static readonly int AllButWeapons = ~(1 << Weapons);

    static void CockpitTest()
    {
        // The resource paths are registered before the scene is built, so they are in place when
        // the level's scripts look them up.
        MissionResources();

        GameObject container = Make("Transform Container");
        GameObject fighter = AlienFighter("Stralhta", Gun.FtholterGun);
        // The parent is set first, so the position on the next line is a world position whatever
        // the container's transform.
        fighter.transform.parent = container.transform;
        fighter.transform.position = new Vector3(0, 20, 600);
        fighter.AddComponent<ThrowAwayAI>();
        Shown("Running Light", fighter, 3, 0, 0).AddComponent<IgnoreParentRotation>();
        CapitalShip(container);

        GameObject manager = Make("Mission Manager");
        manager.tag = "MissionManager";
        MissionManager mission = manager.AddComponent<MissionManager>();
        mission.transformsContainer = container.transform;
        // The human fighter gets two LTAC guns. The alien fighters get two guns each, of different
        // types.
        mission.humanFighterPrefabs = new List<GameObject> { Engine.Prefab(HumanFighter("Copperhead", Gun.LTAC, 2)) };
        mission.alienFighterPrefabs = new List<GameObject> { Engine.Prefab(AlienFighter("Jurhta", Gun.FtholterGun)), Engine.Prefab(AlienFighter("Eurhti", Gun.GtholtaCannon)) };
        mission.optionsMenu = OptionsOverlay();
        mission.pauseTimeScale = 0;
        mission.spawnEnemies = true;
        // Three music layers in order: Calm, Tense and Battle.
        manager.AddComponent<MusicManager>().layers = new List<AudioClip> { Sound("Calm"), Sound("Tense"), Sound("Battle") };

        GameObject body = PlayerBody();
        // Cockpit needs the body built first; it uses it as the movement root and finds its
        // "Cockpit Collision" child by name.
        Cockpit(body);

        // AddComponent returns the ParticleSystem, and its gameObject leads back to Starfield for
        // RotateStarfield.
        Make("Starfield").AddComponent<ParticleSystem>().gameObject.AddComponent<RotateStarfield>();
        MotionBlurredStars stars = Make("Motion Blurred Stars").AddComponent<MotionBlurredStars>();
        stars.numberOfStars = 20;
        stars.starSizeMin = 0.2f;
        stars.starSizeMax = 0.6f;
        stars.starColor = Color.white;
        stars.randomColorAmt = 0.2f;
        stars.starMesh = Engine.Prefab(Shown("Star"));
        Make("Star Cubes").AddComponent<BackgroundStatic>();
        Shown("Nebula", null, 0, 0, 900).AddComponent<CameraFacingBillboard>();
        Shown("Planet", null, -400, 0, 900).AddComponent<BillboardBehavior>();
        GameObject sun = Make("Sun", null, 2000, 500, 4000);
        sun.AddComponent<LensFlare>().brightness = 1.5f;
        sun.AddComponent<FlareFade>();

        GameObject dummy = Shown("Target Dummy", null, 0, 0, 120);
        SphereCollider dummyCollider = dummy.AddComponent<SphereCollider>();
        dummyCollider.radius = 3;
        // A trigger sphere of radius 3. The bolts from MissionResources carry damage 10 against
        // the health of 30 set below.
        dummyCollider.isTrigger = true;
        TargetControl target = dummy.AddComponent<TargetControl>();
        target.health = 30;
        target.explosionPrefab = Engine.Prefab(Explosion("Dummy Explosion"));
    }

    static GameObject PlayerBody()
    {
        GameObject body = Make("Player");
        // The body and its cockpit collision both sit on layer 13, which AllButWeapons keeps in
        // projectile masks.
        body.layer = Player;
        body.AddComponent<Rigidbody>();
        body.AddComponent<SphereCollider>();
        body.AddComponent<PlayerDamageController>();
        // As children of the body, the cameras move with the player.
        GameObject main = Make("Main Camera", body);
        main.tag = "MainCamera";
        main.AddComponent<Camera>();
        // Unlike the menus' helper, this Display Camera gets no Camera and no tag; it holds the
        // display frame and plate.
        GameObject display = Make("Display Camera", main);
        Shown("Display Plate", Shown("Display Frame", display));
        Make("Flare Camera", main).AddComponent<Camera>();
        // An orbit camera 10 up and 40 behind the body, made disabled.
        Make("Orbit Camera", body, 0, 10, -40).AddComponent<Camera>().enabled = false;
        // The collision sphere sits 35 units ahead of the body on z.
        GameObject collision = Make("Cockpit Collision", body, 0, 0, 35);
        collision.layer = Player;
        collision.AddComponent<SphereCollider>();
        collision.AddComponent<ColliderDetector>();
        return body;
    }

    static void Cockpit(GameObject body)
    {
        GameObject cockpit = Make("Cockpit");
        cockpit.tag = "Cockpit";
        cockpit.AddComponent<AudioSource>().clip = Sound("Engine");
        Make("Cockpit Camera", cockpit).AddComponent<Camera>();
        GameObject root = Make("Cockpit Root", cockpit, 0, 0, 3.5f);
        Animated(root).Play("close");

        CockpitController c = cockpit.AddComponent<CockpitController>();
        c.movementRoot = body.transform;
        c.ship = body;
        // The lookup goes by name, so renaming the child in PlayerBody leaves this field null.
        c.cockpitCollision = body.transform.FindChild("Cockpit Collision");
        c.cockpitRoot = root;
        c.cockpitBase = Shown("Cockpit Base", root);
        c.cockpitCanopy = Shown("Canopy", root);
        c.cockpitGlass = Shown("Glass", root);
        c.cockpitOverlay = Shown("Overlay", root);
        c.cockpitTextures = Arts("Cockpit", 8);
        c.centerAngle = 5;
        c.cursorTopWidth = 0.5f;
        c.cursorBottomWidth = 1;
        c.cursorHeight = 0.5f;
        c.skewAmount = 0.1f;
        c.shakeAmount = 1;
        // The shaker sits offset by (0.3, 0.2, 0) from the cockpit and starts its "shake" clip at
        // once.
        c.shaker = Make("Shaker", cockpit, 0.3f, 0.2f, 0).transform;
        Animated(c.shaker.gameObject).Play("shake");

        GameObject maneuver = Make("Maneuver Reference");
        Animation moves = Animated(maneuver);
        // The three maneuver clips get speed 1 before the object becomes a prefab.
        foreach (string clip in new[] { "rollRight", "rollLeft", "fastBrake" }) moves[clip].speed = 1;
        c.maneuverReference = Engine.Prefab(maneuver);

        GameObject bay = Make("Launchbay");
        Animated(Shown("Launchbay_01", bay))["launch"].length = 4;
        c.launchbay = Engine.Prefab(bay);
        // The cockpit keeps the ShipController of the player ship's prefab.
        c.shipVar = Engine.Prefab(PlayerShip()).GetComponent<ShipController>();

        GameObject[] gauges = new GameObject[17];
        string[] names = { "Throttle", "Fuel", "E Power", "S Power", "G Power", "HUD", "Capacitors", "Reticule",
            "Status", "F Shield", "R Shield", "F Armor", "B Armor", "L Armor", "R Armor" };
        // Each name's index picks its field below, so gauges[9] ("F Shield") becomes fShield;
        // inserting a name shifts every later field.
        for (int i = 0; i < names.Length; i++) { gauges[i] = Shown(names[i], root); Animated(gauges[i]); }
        c.throttle = gauges[0]; c.fuel = gauges[1]; c.ePower = gauges[2]; c.sPower = gauges[3]; c.gPower = gauges[4];
        c.hud = gauges[5]; c.capacitors = gauges[6]; c.reticule = gauges[7]; c.status = gauges[8];
        c.fShield = gauges[9]; c.rShield = gauges[10]; c.fArmor = gauges[11]; c.bArmor = gauges[12];
        c.lArmor = gauges[13]; c.rArmor = gauges[14];
        c.movementCursor = Shown("Movement Cursor", root);
        c.shipStatus = Shown("Ship Status", root, 0, -1, 0);
        c.joystick = Shown("Joystick", root);
        AnimateTiledTexture stick = Sprite(c.joystick, AnimateTiledTexture.PlayMode.ScriptControlled);
        // A 7 by 7 sheet, hence 49 cells.
        stick.colCount = stick.rowCount = 7;
        stick.totalCells = 49;
        c.joystickNormal = Art("Joystick");
        c.joystickFire = Art("Joystick Fire");
        c.throttlestick = Shown("Throttle Stick", root);
        // Only the cell count is set for the throttle stick.
        Sprite(c.throttlestick, AnimateTiledTexture.PlayMode.ScriptControlled).totalCells = 8;
        c.mps = Text("MPS", root);
        c.setspeed = Text("SET", root);
        c.gunMode = Text("Gun Mode", root);
        c.missileType = Text("Missile Type", root);
        c.flashTextures = Arts("Flash", 3);
        c.flashRoot = Make("Flash Root", root, 0, 0, 1);

        GameObject tarCom = Shown("TarCom", root);
        // TarCom and Radar carry tags, TarComDisplay and RadarDisplay, by which other code can
        // find them.
        tarCom.tag = "TarComDisplay";
        Animated(tarCom);
        c.tarCom = tarCom;
        TargetManager targets = tarCom.AddComponent<TargetManager>();
        targets.id = Text("Target Name", tarCom);
        targets.type = Text("Target Class", tarCom);
        targets.distance = Text("Target Distance", tarCom);
        targets.nullTexture = Art("No Target");
        // Portrait textures Portrait0 through Portrait4.
        targets.targetTextures = Arts("Portrait", 5);
        targets.targetDisplay = Shown("Target Display", tarCom);
        Sprite(targets.targetDisplay, AnimateTiledTexture.PlayMode.PlayAndLoop, "idle: 0", "cycle: 0-3");

        GameObject radar = Shown("Radar", root, 0, -1.5f, 0);
        radar.tag = "RadarDisplay";
        Animated(radar);
        c.radar = radar;
        RadarManager radarManager = radar.AddComponent<RadarManager>();
        radarManager.radarMapCenter = Make("Radar Center", radar).transform;
        radarManager.radarBlipParent = Make("Radar Blips", radar).transform;
        // There are four blip prefabs: plain and targeted, for fighters and for capital ships.
        radarManager.fighterBlip = Engine.Prefab(Shown("Fighter Blip"));
        radarManager.targetedFighterBlip = Engine.Prefab(Shown("Targeted Fighter Blip"));
        radarManager.capshipBlip = Engine.Prefab(Shown("Capship Blip"));
        radarManager.targetedCapshipBlip = Engine.Prefab(Shown("Targeted Capship Blip"));

        GameObject bracket = Shown("Bracket", root);
        Animated(bracket);
        bracket.AddComponent<BracketController>();
    }

    static ShipController Ship(string name, Faction faction, ShipClass shipClass)
    {
        ShipController s = Make(name).AddComponent<ShipController>();
        s.shipName = name;
        s.shipFaction = faction;
        s.shipClass = shipClass;
        // Only fighters get a drive flare 4 units behind and an engine flare 7 behind, plus new
        // Flare assets; capital ships get none.
        if (shipClass == ShipClass.Fighter)
        {
            Shown("Drive Flare", s.gameObject, 0, 0, -4);
            GameObject flare = Make("Engine Flare", s.gameObject, 0, 0, -7);
            flare.AddComponent<LensFlare>();
            flare.AddComponent<FlareDistanceScale>().flareBrightness = 2;
            s.flareDrive = new Flare();
            s.flareBurn = new Flare();
        }
        return s;
    }

    static WeaponController Weapon(ShipController ship, string name, float x, float z, WeaponController.WeaponType type, int sequence)
    {
        // Weapons sit at height 0 in the ship's local space, with x and z as given.
        WeaponController w = Make(name, ship.gameObject, x, 0, z).AddComponent<WeaponController>();
        w.weaponType = type;
        w.sequentialNumber = sequence;
        // Each weapon's fire sound is named after the weapon object.
        w.fireSFX = Sound(name);
        return w;
    }

    static void Guns(ShipController ship, Gun gun, int count)
    {
        for (int i = 0; i < count; i++)
            Weapon(ship, gun + " " + i, i % 2 == 0 ? -2 : 2, 3, WeaponController.WeaponType.Gun, i).gunType = gun;
    }

    static GameObject AlienFighter(string name, Gun gun)
    {
        ShipController s = Ship(name, Faction.Ctholtian, ShipClass.Fighter);
        // Alien fighters are Ctholtian and carry two guns each.
        Guns(s, gun, 2);
        return s.gameObject;
    }

    static GameObject HumanFighter(string name, Gun gun, int guns)
    {
        ShipController s = Ship(name, Faction.Procyon, ShipClass.Fighter);
        Guns(s, gun, guns);
        return s.gameObject;
    }

    static void CapitalShip(GameObject container)
    {
        ShipController s = Ship("Dferhtas", Faction.Ctholtian, ShipClass.Capital);
        s.transform.parent = container.transform;
        s.transform.position = new Vector3(600, 100, 1500);
        // The position is set after parenting, so it is in world space. The scale stretches the
        // hull to 60 by 40 by 200.
        s.transform.localScale = new Vector3(60, 40, 200);
        s.gameObject.AddComponent<MeshCollider>();
        s.gameObject.AddComponent<Rigidbody>();
        // Children are placed in the ship's scaled local space, so y 0.6 puts the turret 0.6 × 40
        // = 24 world units above the center.
        TurretController turret = Shown("Turret", s.gameObject, 0, 0.6f, 0).AddComponent<TurretController>();
        turret.turretTextures = Arts("Turret", 2);
        turret.textureUsed = 1;
        turret.barrel = Shown("Barrel", turret.gameObject, 0, 0, 1);
        // The glow at local z -0.5 lands 0.5 × 200 = 100 world units behind the center.
        Shown("Engine Glow", s.gameObject, 0, 0, -0.5f).AddComponent<AnimatedUVs>();
        // The hull lights get a render-order push of 3100.
        Shown("Hull Lights", s.gameObject).AddComponent<SortPush>().renderOrderSortPush = 3100;
    }

    /// <summary>The ship the cockpit flies: its guns, missiles and beam.</summary>
    static GameObject PlayerShip()
    {
        ShipController s = Ship("Copperhead", Faction.Procyon, ShipClass.Fighter);
        s.gameObject.AddComponent<AudioSource>().clip = Sound("Ship Engine");
        Shown("Billboard", s.gameObject);
        // This list names the two gun types below: LTAC and RPC.
        s.gunTypeList = new List<string> { "LTAC", "RPC" };
        // The two LTACs sit at x -3 and 3 with sequence numbers 0 and 1; the RPC takes 2.
        Weapon(s, "LTAC Left", -3, 3, WeaponController.WeaponType.Gun, 0).gunType = Gun.LTAC;
        Weapon(s, "LTAC Right", 3, 3, WeaponController.WeaponType.Gun, 1).gunType = Gun.LTAC;
        WeaponController rpc = Weapon(s, "RPC", 0, 4, WeaponController.WeaponType.Gun, 2);
        rpc.gunType = Gun.RPC;
        // Weapon always puts y at 0, so the RPC is then moved 3 units down.
        rpc.transform.localPosition = new Vector3(0, -3, 4);
        // Missiles number their sequence from 0 on their own, apart from the guns.
        Weapon(s, "Phoenix", -3, 0, WeaponController.WeaponType.Missile, 0).missileType = WeaponController.MissileType.Phoenix;
        Weapon(s, "Cyclops", 3, 0, WeaponController.WeaponType.Missile, 1).missileType = WeaponController.MissileType.Cyclops;
        // The beam shares sequence 2 with the RPC but is of type Beam, with the Asthertas rifle as
        // its gun type.
        Weapon(s, "Asthertas", 0, 2, WeaponController.WeaponType.Beam, 2).gunType = Gun.AsthertasRifle;
        return s.gameObject;
    }

    /// <summary>The options overlay: the root page and its four pages on one object.</summary>
    static GameObject OptionsOverlay()
    {
        GameObject menu = Make("Options Menu");
        // All five menu components sit on one object, which is then handed to Engine.Prefab; every
        // caller gets its own call.
        menu.AddComponent<OptionsMenu>();
        menu.AddComponent<GraphicsOptionsMenu>();
        menu.AddComponent<SoundOptionsMenu>();
        menu.AddComponent<GameplayOptionsMenu>();
        menu.AddComponent<ControlsOptionsMenu>();
        return Engine.Prefab(menu);
    }

    static GameObject Particles(string name, GameObject parent = null, bool loop = true)
    {
        GameObject g = Shown(name, parent);
        // Looping defaults to on. Explosions and hit effects pass false so they play once.
        g.AddComponent<ParticleSystem>().loop = loop;
        return g;
    }

    static GameObject Explosion(string name)
    {
        GameObject g = Particles(name, null, false);
        g.AddComponent<AutoParticleKill>();
        g.AddComponent<InheritMotion>();
        g.AddComponent<AudioSource>();
        AudioController audio = g.AddComponent<AudioController>();
        // Two sound variants, named after the explosion with " 1" and " 2" appended.
        audio.clips = new List<AudioClip> { Sound(name + " 1"), Sound(name + " 2") };
        audio.volume = 1;
        audio.basePitch = 1;
        // Pitch stays at 1 with a random spread of 0.1.
        audio.randomPitch = 0.1f;
        GameObject light = Make("Light", g);
        light.AddComponent<Light>().intensity = 2;
        LightFadeOff fade = light.AddComponent<LightFadeOff>();
        // The light starts at intensity 2, fades over 2 and has killOff set.
        fade.timeToFade = 2;
        fade.killOff = true;
        light.AddComponent<ExplosionFlare>().flareToUse = new Flare();
        return g;
    }

    static GameObject Projectile(string name, ProjectileController.ProjectileType type, float velocity, float range, float damage, GameObject hitEffect)
    {
        GameObject g = Shown(name);
        g.tag = "Weapon";
        // The tag and layer match the Weapons layer that AllButWeapons leaves out.
        g.layer = Weapons;
        ProjectileController p = g.AddComponent<ProjectileController>();
        p.projectileType = type;
        p.velocity = velocity;
        p.range = range;
        p.damage = damage;
        p.destroyEffect = hitEffect;
        p.layerMask = AllButWeapons;
        // Gravity is off so the projectile flies straight.
        g.AddComponent<Rigidbody>().useGravity = false;
        g.AddComponent<SphereCollider>();
        return g;
    }

    static void MissionResources()
    {
        // A single hit-effect prefab is shared by every bolt and by the beam.
        GameObject hit = Engine.Prefab(Particles("Bolt Hit", null, false));
        hit.AddComponent<AutoParticleKill>();
        foreach (string bolt in new[] { "RPC", "LTAC", "Neutron", "Ftholter", "Gtholta", "Asthertas" })
            Resources.Add("FX/Bolt_" + bolt, Projectile("Bolt_" + bolt, ProjectileController.ProjectileType.Bolt, 500, 1000, 10, hit));
        foreach (string missile in new[] { "Cyclops", "Phoenix", "Wyvern", "Moljnir" })
        {
            // Each missile gets its own explosion prefab, with velocity 150, range 2000 and damage
            // 40.
            GameObject m = Projectile("Missile_" + missile, ProjectileController.ProjectileType.Missile, 150, 2000, 40, Engine.Prefab(Explosion("Missile Explosion")));
            m.GetComponent<ProjectileController>().missileTrail = Engine.Prefab(Particles("Missile Trail"));
            // AutoParticleKill goes on the trail prefab itself, not on the missile.
            m.GetComponent<ProjectileController>().missileTrail.AddComponent<AutoParticleKill>();
            // The missile carries a looping EngineFlare particle child.
            Particles("EngineFlare", m);
            Resources.Add("Missile/Missile_" + missile, m);
        }
        Resources.Add("FX/Beam_Asthertas", Beam(hit));

        Resources.Add("FX/SpeedBlasts", Particles("SpeedBlasts"));
        foreach (string icon in new[] { "Neutron", "LTAC", "RPC", "Phoenix", "Cyclops", "Wyvern" })
            Resources.Add("CockpitUI/" + icon + "_Icon", Shown(icon + "_Icon").AddComponent<WeaponDisplayID>().gameObject);
        Resources.Add("CockpitUI/CockpitFlash", Shown("CockpitFlash").AddComponent<FlashFade>().gameObject);
        Resources.Add("Physx/ShipDynamic_01", new PhysicMaterial());

        foreach (string shield in new[] { "HumanShield_Small", "AlienShield_Small", "HumanShield_Capship", "AlienShield_Capship" })
        {
            GameObject g = Shown(shield);
            // Shields play "hit" once with frames 0 to 3 rather than looping.
            Sprite(g, AnimateTiledTexture.PlayMode.Play, "hit: 0-3");
            g.AddComponent<ShieldControl>();
            Resources.Add("FX/" + shield, g);
        }
        GameObject hull = Shown("Hit_Hull");
        hull.AddComponent<FlashFade>();
        hull.AddComponent<AudioSource>();
        // The clip name matches the "SFX/HullHit" path registered two lines below.
        hull.AddComponent<SFXSpawner>().clipToPlay = "HullHit";
        Resources.Add("FX/Hit_Hull", hull);
        Resources.Add("SFX/HullHit", Sound("HullHit"));
        foreach (string race in new[] { "Human", "Alien" })
        {
            GameObject sparks = Particles("Deathspin_" + race + "_01");
            sparks.AddComponent<AutoParticleKill>();
            Particles("Sparks", sparks);
            Particles("Smoke", sparks);
            Resources.Add("FX/Deathspin_" + race + "_01", sparks);
            for (int i = 1; i <= 3; i++)
                Resources.Add("FX/Explosion_" + race + "_0" + i, Explosion("Explosion_" + race + "_0" + i));
        }
    }

    static GameObject Beam(GameObject hitEffect)
    {
        GameObject g = Make("Beam_Asthertas");
        g.tag = "Weapon";
        g.layer = Weapons;
        ProjectileController p = g.AddComponent<ProjectileController>();
        p.projectileType = ProjectileController.ProjectileType.Beam;
        // The beam has range 300, damage 6 and duration 1, and no velocity.
        p.range = 300;
        p.damage = 6;
        p.BeamDuration = 1;
        p.destroyEffect = hitEffect;
        // The capsule runs along its object's Y, turned here to the beam's forward. Ships and the
        // dummy read the weapon's tag and ProjectileController off the collider's own object: this
        // one holds the damage and hit effect only, and stays off.
        GameObject collision = Make("Beam Collision", g);
        collision.transform.localRotation = Quaternion.Euler(90, 0, 0);
        collision.tag = "Weapon";
        collision.layer = Weapons;
        p.BeamCollision = collision.AddComponent<CapsuleCollider>();
        ProjectileController hits = collision.AddComponent<ProjectileController>();
        hits.projectileType = ProjectileController.ProjectileType.Special;
        // The damage value 6 is copied once here, so a later change to p.damage leaves the
        // collision's copy as it was.
        hits.damage = p.damage;
        hits.destroyEffect = hitEffect;
        hits.enabled = false;
        p.Beam = Shown("Beam", g);
        // The beam and its flash share the same "fire" and "disappate" frames.
        Sprite(p.Beam, AnimateTiledTexture.PlayMode.PlayAndLoop, "fire: 0-3", "disappate: 4-7");
        p.BeamFlash = Shown("Beam Flash", g);
        Sprite(p.BeamFlash, AnimateTiledTexture.PlayMode.PlayAndLoop, "fire: 0-3", "disappate: 4-7");
        return g;
    }
}
