/*
 * SpawnPlayer moves the view from the scene's main camera to a local cockpit. It disables that
 * camera and its audio listener, creates the cockpit locally and creates the ship over the network
 * at a random spawn point. It then hides the ship's child renderers, adds SimplePlayerController
 * and points the cockpit at the ship.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleMissionManager : MonoBehaviour {
    public GameObject playerPrefab;
    public GameObject cockpitPrefab;
    public List<Transform> spawnPointList;

    private GameObject cockpit;

    public void SpawnPlayer() {
        Behaviour listener = (Behaviour) Camera.main.GetComponent("AudioListener");
        listener.enabled = false;
        Camera.main.enabled = false;

        // The int Random.Range excludes the max, so any list index can be chosen; an empty list
        // makes this index out of range.
        Transform spawn = spawnPointList[Random.Range(0, spawnPointList.Count)];

        cockpit = (GameObject) Instantiate(cockpitPrefab);
        cockpit.name = "Player Cockpit";
        
        GameObject playerShip = (GameObject) Network.Instantiate(playerPrefab, spawn.position, spawn.rotation, 0);
        playerShip.name = "Player Ship";
        // Only direct children are checked; children without a renderer are skipped.
        for (int i = 0; i < playerShip.transform.GetChildCount(); i++) {
            if (playerShip.transform.GetChild(i).renderer) {
                playerShip.transform.GetChild(i).renderer.enabled = false;
            }
        }
        playerShip.AddComponent("SimplePlayerController");
        
        SimpleCockpitController script = (SimpleCockpitController) cockpit.GetComponent("SimpleCockpitController");
        script.shipTransform = playerShip.transform;
    }
}
