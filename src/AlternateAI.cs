/*
 * Drives an enemy ship at the main camera's object, alternating between closing in and breaking
 * away, while pulsing the afterburner and firing when the player lies ahead. Start must run first
 * so overRide hands steering to this script; Update then rewrites ship.destination on every
 * approaching frame.
 */
using UnityEngine;

public class AlternateAI : MonoBehaviour {

	private enum AIMode { Approaching, Fleeing };
	private const float NEAR_RANGE = 100.0f;
	private const float FLEE_TIME = 5.0f;
	
	private ShipController ship;
	private GameObject player;

	private AIMode mode;
	private float fleeTimer;
	private float afterburnLimiter;

	// Use this for initialization
	void Start () {
		ship = (ShipController) gameObject.GetComponent("ShipController");
		player = Camera.mainCamera.gameObject;
		ship.overRide = true;
		ship.destination = player.transform.position;
		ship.throttle = 1.0f;
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 playerDest = player.transform.position;
		Vector3 playerDelta = playerDest - transform.position;
		
		if (mode == AIMode.Approaching) {
			// Mode: Approaching
			
			if (playerDelta.magnitude < NEAR_RANGE) {
				// Picks a point up to 10000 units from the player and leaves the destination there
				// for the whole flee; approaching resumes once FLEE_TIME (5 s) has passed.
				ship.destination = (Random.insideUnitSphere * 10000.0f) + playerDest; 
				mode = AIMode.Fleeing;
			} else {
				ship.destination = (playerDest + player.transform.forward.normalized * 35.0f);
			}
		} else if (mode == AIMode.Fleeing) {
			// Mode: Fleeing
			
			fleeTimer += Time.deltaTime;
			
			if (fleeTimer > FLEE_TIME) {
				mode = AIMode.Approaching;
				fleeTimer = 0.0f;
			}
		}
		
		afterburnLimiter -= Time.deltaTime;
		
		// The timer counts down from a random 3–18 s to -3. The afterburner switches on once it
		// drops below zero, so each burn lasts about 3 s.
		if (afterburnLimiter < -3.0f) {
			ship.afterBurn = false;
			afterburnLimiter = ((Random.value * 15.0f) + 3.0f);
		} else if (afterburnLimiter < 0.0f && ship.afterBurn == false) {
			ship.afterBurn = true;
		}
			
		// Firing on player
		float dirTest = Vector3.Dot(transform.forward.normalized, playerDelta.normalized);
		if (dirTest >= 0.75f && !ship.isDestroyed) {
			// Fire one salvo only
			ship.FireGuns(playerDelta.magnitude, 1);
		} else {
			ship.CeaseFire();
		}
	}
}
