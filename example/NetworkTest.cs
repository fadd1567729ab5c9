/*
 * Builds the NetworkTest level. It registers the mission resources, a muzzle flash and a networked
 * ship under resource paths. It then builds a scene camera with three angle markers, a console, a
 * simple mission manager fed that ship, a cockpit prefab and two spawn points. Last comes a
 * network manager whose menu, server and client point at each other.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>Level NetworkTest: host or join a game and fly.</summary>
public static partial class Levels
{
    static void NetworkTest()
    {
        // These come first because NetworkShip loads FX/Bolt_LTAC from them, and FX/Muzzle_LTAC
        // registered just below.
        MissionResources();
        GameObject flash = Particles("Muzzle_LTAC", null, false);
        flash.AddComponent<AutoParticleKill>();
        Resources.Add("FX/Muzzle_LTAC", flash);
        Resources.Add("Network/Player Ship", NetworkShip());

        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();
        camera.AddComponent<SimpleSceneCameraController>();
        GameObject angles = Make("Scene Camera Angle List");
        Make("Angle 1", angles, 0, 50, -200);
        // Angle 2 sits 200 out on x, turned -90° about y so it looks down the negative x axis
        // toward the origin.
        Make("Angle 2", angles, 200, 20, 0).transform.rotation = Quaternion.Euler(0, -90, 0);
        // Angle 3 sits 200 up, pitched 90° so it looks straight down.
        Make("Angle 3", angles, 0, 200, 0).transform.rotation = Quaternion.Euler(90, 0, 0);

        GameObject console = Make("Console");
        console.AddComponent<GUIText>();
        console.AddComponent<SimpleConsoleController>();

        SimpleMissionManager missions = Make("Mission Manager").AddComponent<SimpleMissionManager>();
        // The ship is loaded back from the path registered at the top of this method.
        missions.playerPrefab = (GameObject)Resources.Load("Network/Player Ship");
        GameObject cockpit = Make("Cockpit");
        cockpit.AddComponent<SimpleCockpitController>();
        Make("Cockpit Light", cockpit);
        Shown("Cockpit Model", cockpit);
        missions.cockpitPrefab = Engine.Prefab(cockpit);
        // Two spawn points, 80 units apart at x -40 and 40.
        missions.spawnPointList = new List<Transform> { Make("Spawn 1", null, -40, 0, 0).transform, Make("Spawn 2", null, 40, 0, 0).transform };
        Make("Game Manager").AddComponent<SimpleGameManager>();

        GameObject manager = Make("Network Manager");
        SimpleNetworkMenu menu = manager.AddComponent<SimpleNetworkMenu>();
        SimpleServer server = manager.AddComponent<SimpleServer>();
        SimpleClient client = manager.AddComponent<SimpleClient>();
        manager.AddComponent<NetworkView>();
        menu.server = server;
        menu.client = client;
        // The chained assignments give the server and the client the same menu and the same
        // mission manager.
        server.networkMenu = client.networkMenu = menu;
        server.missionManager = client.missionManager = missions;
    }

    static GameObject NetworkShip()
    {
        GameObject ship = Make("Network Ship");
        ship.AddComponent<NetworkView>();
        SimpleShipData data = ship.AddComponent<SimpleShipData>();
        data.race = SimpleShipData.ShipRace.Human;
        data.throttleSpeed = 2000;
        data.brakeSpeed = 2000;
        data.pitchSpeed = data.yawSpeed = data.rollSpeed = 20;
        // The chained assignment starts fuel full: fuel and maxFuel are both 100.
        data.fuel = data.maxFuel = 100;
        data.frontShield = data.rearShield = 30;
        data.frontArmor = data.rearArmor = 20;
        data.diameter = 10;
        Rigidbody body = ship.AddComponent<Rigidbody>();
        body.useGravity = false;
        body.drag = 1;
        body.angularDrag = 5;
        // A radius of 5 matches the diameter of 10 set above.
        ship.AddComponent<SphereCollider>().radius = 5;
        Shown("Hull", ship);
        foreach (float x in new[] { -3f, 3f })
        {
            // Two LTAC guns at x -3 and 3, 6 units ahead; each loads its bolt and muzzle flash
            // from the paths registered in NetworkTest.
            SimpleWeaponController gun = Make("LTAC", ship, x, 0, 6).AddComponent<SimpleWeaponController>();
            gun.weaponType = SimpleWeaponController.WeaponType.LTAC;
            gun.projectilePrefab = (GameObject)Resources.Load("FX/Bolt_LTAC");
            gun.muzzleFlashPrefab = (GameObject)Resources.Load("FX/Muzzle_LTAC");
            gun.fireSound = Sound("LTAC");
        }
        return ship;
    }
}
