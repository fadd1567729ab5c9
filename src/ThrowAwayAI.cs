/*
 * Flies a ship at the main camera while the ship is neither a slave nor destroyed. It steers
 * toward a point just ahead of the camera, sets throttle and afterburner by distance, and fires
 * when pointed at the camera. At random it breaks into a timed roll or dodge, which hands steering
 * back to the ship by clearing overRide.
 */
using UnityEngine;

public class ThrowAwayAI : MonoBehaviour {

	// this should fly according to a set of rules while playing with shooting, spinning,
	// dodging for kicks.
	
	ShipController ship;
	
	GameObject Player;
	Vector3 RandomDest;
	
	float RandomSpinTrigger;
	float RandomDodgeTrigger;
	
	Vector3 RandomSteering;
	
	WeaponController[] weapons;
	
	float DistToTarget;
	
	bool Spin;
	bool Dodge;
	bool Aim;
	
	float SpinTime;
	float DodgeTime;
	
	// Use this for initialization
	void Start () 
	{
		ship = (ShipController)gameObject.GetComponent("ShipController");
		Player = Camera.mainCamera.gameObject;
		
		ship.overRide = true;
		
		// A fixed offset within one unit, so each ship aims at a slightly different point.
		RandomDest = Random.insideUnitSphere * 1.0f;
		
		RandomSteering = Random.insideUnitSphere;
		
		weapons = GetComponentsInChildren<WeaponController>();
	}
	
	void DoAIStuffs()
	{
		DistToTarget = (gameObject.transform.position - Player.transform.position).magnitude;
		
		ship.destination = Player.transform.position + RandomDest + (Player.transform.forward * 10.0f);
		
		RandomSpinTrigger = Random.Range(0.0f, 1.0f);
		RandomDodgeTrigger = Random.Range(0.0f, 1.0f);
		
		if(DistToTarget < 100.0f)
		{
			ship.throttle = 0.5f;
		}
		else
		{
			ship.throttle = 1.0f;
		}
		
		// Zeroing the triggers stops any new spin or dodge from starting beyond 300 units.
		if(DistToTarget > 300.0f)
		{
			ship.afterBurn = true;
			RandomSpinTrigger = 0.0f;
			RandomDodgeTrigger = 0.0f;
		}
		else
		{
			ship.afterBurn = false; 
		}
		
		// About a 0.5% chance per frame. Until it hits, SpinTime is rerolled every frame, so the
		// spin lasts the value rolled in the frame before.
		if(RandomSpinTrigger > 0.995f)
		{
			
			if(!Spin)
			{
				Spin = true;
			}
		}
		else 
		{
			if(!Spin)
			{
				SpinTime = Random.Range(0.5f, 2.0f);
			}
		}
		
		if(RandomDodgeTrigger > 0.9975f)
		{
			if(!Dodge)
			{
				Dodge = true;
			}
		}
		else
		{
			if(!Dodge)
			{
				DodgeTime = Random.Range(2.0f, 3.0f);
			}	
		}
		
		if(Spin)
		{
			if(SpinTime > 0.0f)
			{
				ship.overRide = false;
				ship.steering = new Vector3(0.0f, 0.0f, 1.0f);
				SpinTime = SpinTime - Time.deltaTime;
			}
			else
			{
				ship.overRide = true;
				Spin = false;
			}
		}
		
		// Runs after the spin block, so when both are active the dodge's steering and overRide
		// win.
		if(Dodge)
		{
			if(DodgeTime > 0.0f)
			{
				ship.overRide = false;
				ship.steering = RandomSteering;
				ship.afterBurn = true;
				DodgeTime = DodgeTime - Time.deltaTime;
			}
			else
			{
				ship.overRide = true;
				ship.afterBurn = false;
				Dodge = false;
			}
		}
		
		Vector3 PlayerSpot = Player.transform.position - transform.position;
		
		float playerDist = PlayerSpot.magnitude;
		
		float shipDot = Vector3.Dot(transform.forward.normalized, PlayerSpot.normalized);
		
		// A cosine of 0.95 is roughly 18 degrees off the nose.
		if(shipDot >= 0.95f && !ship.isDestroyed)
		{
			if(ship.powerLevel < ( ship.powerMax * 0.85f))
			{
				ship.FireGuns(playerDist, 1);
			}
			else
			{
				ship.FireGuns(playerDist, 0);
			}
		}
		else
		{
			ship.CeaseFire();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(ship.isSlave == false && ship.isDestroyed == false)
		{
			DoAIStuffs();
		}
		
	}
}
