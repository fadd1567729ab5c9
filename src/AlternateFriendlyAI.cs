/*
 * Steers a friendly ship at the first Ctholtian ship under "Transform Container" that is not
 * SuperHeavy, Capital or Corvette. It keeps that target until the reference becomes null, then
 * scans again. The afterburner pulses on a random timer, and the guns fire only inside a narrow
 * forward cone.
 */
using UnityEngine;

public class AlternateFriendlyAI : MonoBehaviour {

	private enum AIMode { Approaching, Fleeing };
	private const float NEAR_RANGE = 100.0f;
	private const float FLEE_TIME = 5.0f;
	
	private ShipController ship;
	private GameObject transformList;
	private GameObject target;

	private AIMode mode;
	private float fleeTimer;
	private float afterburnLimiter;

	// Use this for initialization
	void Start () {
		ship = (ShipController) gameObject.GetComponent("ShipController");
		transformList = GameObject.Find("Transform Container");
		target = null;
		ship.overRide = true;
		ship.isSlave = false;
		ship.throttle = 1.0f;
	}
	
	// Update is called once per frame
	void Update () {
		// The scan runs only while no target is held. A destroyed target compares equal to null in
		// Unity, so a new one is picked on the next frame.
		if (target == null && transformList) {
			foreach (Transform trans in transformList.transform) {
				ShipController shipCont = trans.GetComponent<ShipController>();
		
				if ((shipCont) && (shipCont.shipFaction == ShipController.defineFaction.Ctholtian)
					&& (shipCont.shipClass != ShipController.defineClass.SuperHeavy)
					&& (shipCont.shipClass != ShipController.defineClass.Capital)
					&& (shipCont.shipClass != ShipController.defineClass.Corvette)) {
					target = trans.gameObject;
					break;
				}
			}
		}		

		// With no eligible ship, the method returns before steering or firing, so the previous
		// destination and fire state stay as they were.
		if (target == null) {
			return;
		}

		ship.destination = target.transform.position;

		Vector3 targetDest = target.transform.position;
		Vector3 targetDelta = targetDest - transform.position;
		
		afterburnLimiter -= Time.deltaTime;
			
		if (afterburnLimiter < -3.0f) {
			ship.afterBurn = false;
			afterburnLimiter = ((Random.value * 15.0f) + 3.0f);
		} else if (afterburnLimiter < 0.0f && ship.afterBurn == false) {
			ship.afterBurn = true;
		}

		// Firing on target
		float dirTest = Vector3.Dot(transform.forward.normalized, targetDelta.normalized);
		// A dot of 0.95 is about an 18° cone. The second FireGuns argument becomes 1 once power
		// falls below 85% of powerMax, e.g. 80 of 100.
		if (dirTest >= 0.95f && !ship.isDestroyed) {
			if (ship.powerLevel < (ship.powerMax * 0.85f)) {
				ship.FireGuns(targetDelta.magnitude, 1);
			} else {
				ship.FireGuns(targetDelta.magnitude, 0);
			}
		} else {
			ship.CeaseFire();
		}
	}
}
