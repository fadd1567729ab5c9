/*
 * Drives an intro flight: below z 75 the ship afterburns into one turn; past z 85 it is sent 50
 * units ahead of the camera.
 */
using UnityEngine;

public class IntroAI : MonoBehaviour {
	ShipController ship;
	bool madeTurn = false;

	// Use this for initialization
	void Start () {
		ship = gameObject.GetComponent<ShipController>();
		ship.throttle = Random.Range(0.95f, 1f);
		ship.steering = new Vector3(0f, 0f, Random.Range(-1f, 1f));
	}
	
	// Update is called once per frame
	void Update () {
		if(!madeTurn) {
			if(gameObject.transform.position.z < 75f) {
				ship.afterBurn = true;
				ship.steering = new Vector3(-1f, 0f, Random.Range(-0.3f, 0.4f));
				madeTurn = true;
			}
		}

		if(madeTurn) {
			// Reapplied each frame while past 85, so the destination keeps tracking the camera.
			if(gameObject.transform.position.z > 85f) {
				ship.overRide = true;
				ship.destination = Camera.mainCamera.transform.position + Camera.mainCamera.transform.forward*50f;
				ship.throttle = 0.95f;
				ship.afterBurn = false;
			}
		}
	}
}
