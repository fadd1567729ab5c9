/*
 * Flies and damages one ship each frame. Other code sets the public inputs (throttle, afterBurn,
 * steering, destination, overRide) and calls FireGuns or CeaseFire; FixedUpdate turns these inputs
 * into engine audio, flare visuals, forward force and steering torque. Update builds the collider
 * and rigidbody when they are missing, then regenerates shields, runs the death sequence and
 * recharges the capacitor, but only for ships that are not slaves. Projectile hits arrive through
 * OnCollisionEnter, which drains Shields, then one face of Armor or Armor2 and CoreDamage. Start
 * must run before any of this, because it builds the gun lists, rescales the turn rates and loads
 * the effect prefabs.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShipController : MonoBehaviour
{
	/// <summary>
	/// Scales every forward force in DoThrottle and the steering torque in DoSteering.
	/// </summary>
	public float movementPhysXMultiplier = 50f;
	/// <summary>
	/// When true, Update does nothing, steering is skipped, no forces are applied and the camera
	/// angle is measured from the parent's position.
	/// </summary>
	public bool isSlave = false;
	/// <summary>
	/// Set by DoDamage once CoreDamage reaches zero. No shown code clears it, and it freezes
	/// speedRef and headingRef.
	/// </summary>
	public bool isDestroyed = false;
	/// <summary>
	/// Stamped on every child weapon in Start and compared with projectile.firingShipID, so this
	/// ship's own shots never damage it.
	/// </summary>
	public int shipID;
	/// <summary>
	/// Divides maxSpeed and afterBurnSpeed to give forwardTopSpeed: 600 / 15 = 40 and 1200 / 15 =
	/// 80.
	/// </summary>
	private float speedFactor = 15f;
	/// <summary>
	/// Sets the collider radius, mass, shield scale, death-effect scale and the explosion variant
	/// (13 or more picks the larger one).
	/// </summary>
	public float diameter = 13.5f;
	public float maxSpeed = 600.0f;
	public float acceleration = 5f;
	public float braking = 5f;
	public float cruiseSpeed = 320f;
	public float afterBurnSpeed = 1200f;
	public float fuel = 100.0f;
	/// <summary>
	/// Start divides yawRate, pitchRate and spinRate by 90, so the default 20 becomes about 0.222
	/// before DoSteering uses it.
	/// </summary>
	public float yawRate = 20.0f;
	public float pitchRate = 20.0f;
	public float spinRate = 20.0f;
	/// <summary>
	/// forwardShield and rearShield are capacities. The current values are held in Shields.
	/// </summary>
	public float forwardShield = 120.0f;
	public float rearShield = 120.0f;
	/// <summary>
	/// Divided by 6, this gives both the regeneration per second and the delay in seconds after a
	/// hit. For 12 that is 2 points per second after a 2 second wait.
	/// </summary>
	public float shieldRechargeRate = 12.0f;
	public float frontArmor = 10f;
	public float backArmor = 10f;
	public float leftArmor = 10f;
	public float rightArmor = 10f;
	public float inertia = 1f;
	/// <summary>
	/// Capacitor size. powerLevel starts full in Start, FireGuns spends it and DoCapacitors refills
	/// it.
	/// </summary>
	public float powerMax = 60f;
	public float powerLevel;
	/// <summary>
	/// x is the front half and y the rear half, split at 90 degrees from the nose.
	/// </summary>
	public Vector2 Shields;
	/// <summary>
	/// Built in Start as x front, y back, z right, w left.
	/// </summary>
	public Vector4 Armor;
	/// <summary>
	/// OnCollisionEnter uses x when the projectile is within 45 degrees of the ship's down
	/// direction, and y when it is within 45 degrees of up.
	/// </summary>
	public Vector2 Armor2;
	/// <summary>
	/// Remaining hull points. It falls only when the face that was struck is already below 2. At
	/// zero or below, DoDamage destroys the ship.
	/// </summary>
	public float CoreDamage;
	private WeaponController[] individualWeapons;
	private List<WeaponController> shipGuns;
	private List<WeaponController> shipWeapons;
	private float actualSpeed;
	private float actualThrottle;
	private float actualFuel;
	private float forwardTopSpeed;
	private GameObject engineFlares;
	private Camera MainCam;
	private FlareDistanceScale[] EngineBurnFlares;
	private Vector3 directionRef;
	private Vector3 headingRef;
	private int shieldCountMax;
	private GameObject ShieldBase;
	private GameObject HullHit;
	private SphereCollider ShipCollision;
	private MeshCollider CapShipCollision;
	private Rigidbody ShipPhysics;
	/// <summary>
	/// Counted down by DoCapacitors. It gates shots in FireGuns' sequential mode.
	/// </summary>
	private float timeTrigger;
	/// <summary>
	/// DoCapacitors sets this to 1 while power is below a tenth of powerMax. It then decays at 20
	/// per second, so firing stays locked for about 0.05 s after power recovers.
	/// </summary>
	private float chargeTimer;
	private float initialEnginePitch;
	private float initialEngineVolume;
	private float currentForwardAcceleration;
	private Vector3 shipVectorToCamera;
	/// <summary>
	/// Last live speed. DoThrottle stops updating it once the ship is destroyed, so the wreck, the
	/// explosion and the projectiles inherit that speed.
	/// </summary>
	private float speedRef;
	private float refSteeringX;
	private float refSteeringY;
	private float refSteeringZ;
	private float currentSteeringX;
	private float currentSteeringY;
	private float currentSteeringZ;
	private Vector3 currentSteering;
	private Vector3 currentHeading;
	/// <summary>
	/// Random tumble axis that DoSteering uses after destruction.
	/// </summary>
	private Vector3 deathSpin;
	private float Roll;
	private bool inManeuver;
	private float rollTime;
	private float timeToRoll = 1.0f;
	/// <summary>
	/// frontTimer and rearTimer hold the Time.time before which that shield half does not
	/// regenerate.
	/// </summary>
	private float frontTimer;
	private float rearTimer;
	private string directionOfHit;
	public GameObject radarBlip;
	private bool hitDetected;
	private GameObject explosion;
	private GameObject deathSparks;
	private float destroyTimer;
	private float lingerTime;
	private ParticleSystem[] subParticles;
	public List<string> gunTypeList;
	/// <summary>
	/// x pitches, y yaws and z rolls. DoSteering smooths these values before using them.
	/// </summary>
	public Vector3 steering = new Vector3 (0f, 0f, 0f);
	/// <summary>
	/// Point the ship turns to face while overRide is true.
	/// </summary>
	public Vector3 destination = new Vector3 (0f, 0f, 0f);
	private List<GameObject> shieldList = new List<GameObject>();
	public Texture2D flareTex;
	public Flare flareDrive;
	public Texture2D burnTex;
	public Flare flareBurn;
	/// <summary>
	/// Desired throttle from 0 to 1. It tints the drive flare and scales the engine audio. After
	/// destruction it is randomised to a value from -3 up to 1 every fixed step.
	/// </summary>
	public float throttle;
	public bool overRide;
	public bool afterBurn;
	public bool dodgeRight;
	public bool dodgeLeft;
	public bool reverse;

	public enum defineFaction
	{
		Procyon,
		Luyten,
		Goldilocks,
		Ctholtian,
		Civilian,
		Neutral
	}
	
	/// <summary>
	/// The shown code singles out only Ctholtian, which selects the alien shield, spark and
	/// explosion prefabs. Every other faction uses the human ones.
	/// </summary>
	public defineFaction shipFaction;

	public enum defineClass
	{
		Fighter,
		Bomber,
		Corvette,
		Capital,
		SuperHeavy
	}
	
	/// <summary>
	/// Fighter and Bomber get a sphere collider, a drive flare and the speed model in DoThrottle.
	/// Other classes rely on an existing MeshCollider and Rigidbody, and their actualSpeed stays at
	/// zero.
	/// </summary>
	public defineClass shipClass;
	
	public string shipName;
	
	/// <summary>
	/// shipGuns is built in Start, so calling this earlier throws.
	/// </summary>
	public void CeaseFire ()
	{
		foreach (WeaponController allGuns in shipGuns) {
			allGuns.wantToFire = false;
		}
	}

	/// <summary>
	/// A gun qualifies only when distance is under half its range, it has enough charge and
	/// chargeTimer has run out. In mode 0 the guns are checked in list order and each one that
	/// fires spends its drain at once. For example, with powerLevel 10 and two guns that each drain
	/// 6, the first fires (leaving 4) and the second does not.
	/// </summary>
	public void FireGuns (float distance, int mode)
	{
		if(!isDestroyed){
		foreach (WeaponController allGuns in shipGuns) {
			allGuns.wantToFire = false;
		}
		}
		int seqNum = 0;
		if (mode == 0) {
			foreach (WeaponController allGuns in shipGuns) {
				if (allGuns.range / 2f > distance && allGuns.capacitorDrain <= powerLevel && chargeTimer <= 0.0f) {
					allGuns.wantToFire = true;
					powerLevel = powerLevel - allGuns.capacitorDrain;
				} else {
					allGuns.wantToFire = false;
				}
			}
		} else {
			foreach (WeaponController allGuns in shipGuns) {
				// Random.Range on ints excludes the maximum, so the gun needs 1 to 4 spare points
				// of charge beyond its drain. Only the gun whose sequentialNumber equals seqNum is
				// considered, and seqNum starts at 0 on every call.
				if (allGuns.sequentialNumber == seqNum && allGuns.range / 2f > distance && allGuns.capacitorDrain + Random.Range(1, 5) <= powerLevel && chargeTimer <= 0.0f) {
					Debug.Log(timeTrigger);
					if(timeTrigger <= 0){
						allGuns.wantToFire = true;
						// After a shot, further sequential shots wait half the gun's refireRate.
						timeTrigger = allGuns.refireRate / 2;
					} else {
						allGuns.wantToFire = false;
					}
					// For guns with drain set, the charge is spent and seqNum moves on, so the
					// next sequence number can match later in the same pass.
					if (allGuns.drain) {
						powerLevel = powerLevel - allGuns.capacitorDrain;
						
						if (seqNum <= shipGuns.Count - 1) {
							allGuns.wantToFire = false;
							seqNum++;
						} else {
							seqNum = 0;
						}				
						timeTrigger = allGuns.refireRate / 2;
					}
				}
			}
		}		
	}

	/// <summary>
	/// Recharges 12 points per second, so 0 to 60 takes 5 seconds. The last step can pass powerMax
	/// by up to one frame's worth.
	/// </summary>
	private void DoCapacitors ()
	{
		if (powerLevel < powerMax) {
			powerLevel = powerLevel + 12.0f * Time.deltaTime;
		}
		if (powerLevel < powerMax / 10) {
			chargeTimer = 1f;		
		}
		if (chargeTimer >= 0f) {
			chargeTimer = chargeTimer - 20.0f * Time.deltaTime;
		}
		timeTrigger = timeTrigger - Time.deltaTime;
	}
	
	void Start ()
	{
		lingerTime = Random.Range(0.25f,6f);
		deathSpin = new Vector3 (Random.Range(0.75f,1f), Random.Range(0.5f,1f), Random.Range(0.8f,1f));
		// Integer Random.Range excludes the maximum, so the ID falls from -65000 to 64999.
		shipID = Random.Range (-65000,65000);
		MainCam = Camera.main;
		directionRef = gameObject.transform.right;
		// Only Gun weapons go into shipGuns, which is what FireGuns and CeaseFire control. Every
		// other weapon only gets the firing ship ID.
		individualWeapons = gameObject.GetComponentsInChildren<WeaponController> ();
		// The capacitor starts full, so the first FireGuns call can fire at once.
		powerLevel = powerMax;
		shipGuns = new List<WeaponController> ();
		shipWeapons = new List<WeaponController> ();
		lingerTime = Random.Range (0.25f, 6f);
		
		foreach (WeaponController Weapon in individualWeapons) {			
			if (Weapon.weaponType == WeaponController.WeaponType.Gun) {
				shipGuns.Add (Weapon);
			} else {	
				shipWeapons.Add (Weapon);
					}
		}
		actualFuel = fuel;
		// Gives 40 with the defaults. DoThrottle recomputes it each step.
		forwardTopSpeed = maxSpeed / speedFactor;
		actualSpeed = 0f;
		
		if (shipClass == defineClass.Fighter || shipClass == defineClass.Bomber) {
			// Fighters and bombers must have a child named "Drive Flare", because DoThrottle
			// writes to its material every step.
			engineFlares = gameObject.transform.FindChild ("Drive Flare").gameObject;
			engineFlares.renderer.material.mainTexture = flareTex;
		}
		
		EngineBurnFlares = gameObject.GetComponentsInChildren<FlareDistanceScale> ();

		actualThrottle = 0f;
		// Start runs only once, so the rates are divided only once. DoSteering multiplies them by
		// the smoothed input and deltaTime.
		pitchRate = pitchRate / 90f;
		yawRate = yawRate / 90f;
		spinRate = spinRate / 90f;
		
		if (shipClass == defineClass.Fighter || shipClass == defineClass.Bomber) {
			if (shipFaction == defineFaction.Ctholtian) {
				ShieldBase = (GameObject)Resources.Load ("FX/AlienShield_Small");
			} else {
				ShieldBase = (GameObject)Resources.Load ("FX/HumanShield_Small");
			}
		} else {
			if (shipFaction == defineFaction.Ctholtian) {
				ShieldBase = (GameObject)Resources.Load ("FX/AlienShield_Capship");
			} else {
				ShieldBase = (GameObject)Resources.Load ("FX/HumanShield_Capship");
			}
		}
		
		HullHit = (GameObject)Resources.Load ("FX/Hit_Hull");
		
		// Both shield halves start full.
		Shields = new Vector2 (forwardShield, rearShield);
		Armor = new Vector4 (frontArmor, backArmor, rightArmor, leftArmor);
		// Division binds before addition, so the defaults give 10 + 10 / 2 = 15 for each
		// component.
		Armor2 = new Vector2 (frontArmor + backArmor / 2f, rightArmor + leftArmor / 2f);
		// With defaults this is 40 / 8 = 5, so the ship dies after 5 damage lands on faces already
		// below 2.
		CoreDamage = (frontArmor + backArmor + rightArmor + leftArmor) / 8f;
		
		if (gameObject.audio) {
			// Kept so DoThrottle can scale pitch and volume relative to the authored values.
			initialEnginePitch = gameObject.audio.pitch;
			initialEngineVolume = gameObject.audio.volume;
		}
		
		foreach (WeaponController w in shipWeapons) {
			w.firingShipID = shipID;
		}
		
		foreach (WeaponController w in shipGuns) {
			w.firingShipID = shipID;
		}
		
	}

	/// <summary>
	/// Runs every fixed step for all ships, slaves included, but applies forces only for ships that
	/// are not slaves and have ShipPhysics.
	/// </summary>
	void DoThrottle ()
	{
		if(!isDestroyed){
		speedRef = actualSpeed;
		}
		if (gameObject.audio) {
			float tempPitch = 0f;
			float tempVolume = 0f;
			
			if (!afterBurn) {
				// Throttle 0.5 with authored pitch 1 and volume 1 gives pitch 0.75 and volume
				// 0.625. Afterburn quarters the pitch and raises the volume 3.3 times.
				tempPitch = Mathf.Lerp (initialEnginePitch / 2, initialEnginePitch, throttle);
				tempVolume = Mathf.Lerp (initialEngineVolume / 4f, initialEngineVolume, throttle);
			} else {
				tempPitch = initialEnginePitch * 0.25f;
				tempVolume = initialEngineVolume * 3.3f;
			}
			gameObject.audio.pitch = tempPitch;
			gameObject.audio.volume = tempVolume;
		}
		
		MainCam = Camera.main;
		
		if (isSlave) {
			shipVectorToCamera = (MainCam.transform.position - gameObject.transform.parent.position).normalized;
		} else {
			shipVectorToCamera = (MainCam.transform.position - gameObject.transform.position).normalized;
		}
		
		// Above 70 degrees the camera is well off the nose, and only then are the engine flares
		// shown.
		float angleToCamera = Vector3.Angle (gameObject.transform.forward, shipVectorToCamera);

		if (shipClass == defineClass.Fighter) {
			engineFlares.renderer.material.color = new Color (throttle, throttle, throttle, 1f);
			float tRef = 0f;
			
			if (!afterBurn) {
				forwardTopSpeed = maxSpeed / speedFactor;
				// The target uses last step's actualThrottle, before this step's smoothing. tRef
				// restarts at 0 each call, so SmoothDamp carries no velocity between steps.
				currentForwardAcceleration = forwardTopSpeed * actualThrottle;

				actualThrottle = Mathf.SmoothDamp (actualThrottle, throttle, ref tRef, acceleration / 50f);
			} 
			
			if (afterBurn && !isDestroyed) {
				// Forcing actualThrottle to 1 before the target is computed makes the afterburn
				// target the full 1200 / 15 = 80. The smoothing that follows affects only the next
				// step.
				actualThrottle = 1f;
				forwardTopSpeed = afterBurnSpeed / speedFactor;
				currentForwardAcceleration = forwardTopSpeed * actualThrottle;
				actualThrottle = Mathf.SmoothDamp (actualThrottle, throttle, ref tRef, acceleration / 100f);
			}
			
			float tRef2 = 0f;
			if (!afterBurn) {
				// With inertia 1, the smooth time is 0.02 s in normal flight and about 0.008 s
				// under afterburn.
				actualSpeed = Mathf.SmoothDamp (actualSpeed, currentForwardAcceleration, ref tRef2, inertia / 50f);
				engineFlares.renderer.material.mainTexture = flareTex;				
				if (EngineBurnFlares.Length > 0) {
					foreach (FlareDistanceScale FDS in EngineBurnFlares) {
						FDS.flareDisplay = flareDrive;
						if (angleToCamera > 70f && throttle > 0.65f) {
							FDS.flareMultiplier = 1f;
						} else {
							FDS.flareMultiplier = 0f;
						}
					}
				}
			} else if (afterBurn && actualFuel > 0f&& !isDestroyed) {
				actualSpeed = Mathf.SmoothDamp (actualSpeed, currentForwardAcceleration, ref tRef2, inertia / 120f);
				engineFlares.renderer.material.mainTexture = burnTex;
				engineFlares.renderer.material.color = Color.white;
				if (EngineBurnFlares.Length > 0) {
					foreach (FlareDistanceScale FDS in EngineBurnFlares) {
						FDS.flareDisplay = flareBurn;
						if (angleToCamera > 70f) {
							FDS.flareMultiplier = 1.6f;
						} else {
							FDS.flareMultiplier = 0f;
						}
					}
				}
			}
		}

		// Bombers have no afterburn path, so afterBurn affects only their audio.
		if (shipClass == defineClass.Bomber) {
			engineFlares.renderer.material.color = new Color (throttle, throttle, throttle, 1f);
			float tRef = 0f;
			forwardTopSpeed = maxSpeed / speedFactor;
			currentForwardAcceleration = forwardTopSpeed * actualThrottle;
			actualThrottle = Mathf.SmoothDamp (actualThrottle, throttle, ref tRef, acceleration / 50f);
			
			float tRef2 = 0f;
			actualSpeed = Mathf.SmoothDamp (actualSpeed, currentForwardAcceleration, ref tRef2, inertia / 50f);
			engineFlares.renderer.material.mainTexture = flareTex;				
			if (EngineBurnFlares.Length > 0) {
				foreach (FlareDistanceScale FDS in EngineBurnFlares) {
					FDS.flareDisplay = flareDrive;
					if (angleToCamera > 70f && throttle > 0.65f) {
						FDS.flareMultiplier = 1f;
					} else {
						FDS.flareMultiplier = 0f;
					}
				}
			}
		}
		
		// An exact match between throttle and actualThrottle knocks actualThrottle by a random
		// amount between -0.1 and 0.5, and the clamp below keeps it from going negative.
		if (throttle == actualThrottle) {
			actualThrottle -= Random.Range (-0.1f, 0.5f);
		}

		if (actualThrottle < 0f) {
			actualThrottle = 0f;
		}	
		
		if (isDestroyed) {
			throttle = Random.Range (-3f, 1f);
		}
		
		if (!isSlave && ShipPhysics) {
			if(!isDestroyed){
			if (actualFuel > 0) {
				// With no fuel left, thrust drops to a tenth. afterBurn is cleared only once fuel
				// is below zero.
				gameObject.rigidbody.AddRelativeForce (Vector3.forward * actualSpeed * Time.deltaTime * movementPhysXMultiplier, ForceMode.Force);
			} else {
				gameObject.rigidbody.AddRelativeForce (Vector3.forward * (actualSpeed / 10) * Time.deltaTime * movementPhysXMultiplier, ForceMode.Force);
			}
			if (actualFuel < 0f) {
				afterBurn = false;
			}
				} else {
				// A wreck keeps being pushed along the heading and speed frozen at death.
				gameObject.rigidbody.AddForce (headingRef * speedRef * Time.deltaTime * movementPhysXMultiplier, ForceMode.Force);
				}
			// Fuel burns in proportion to the target speed, even without afterburn. At 80 this is
			// 0.008 per step, so 100 fuel lasts 12500 steps, which is 250 s at a 0.02 s fixed
			// step.
			actualFuel -= 0.0001f * (currentForwardAcceleration);
		}
	}

	/// <summary>
	/// Unlike DoThrottle, the SmoothDamp velocities here persist in the refSteering fields. With
	/// acceleration 5 each input eases in over about 0.5 s.
	/// </summary>
	void DoSteering ()
	{
		Vector3 destRef = destination;
		Quaternion rotation;
		float compositeSpin = (pitchRate + yawRate + spinRate) / 3f;

		currentSteeringX = Mathf.SmoothDamp(currentSteeringX, steering.x, ref refSteeringX, acceleration / 10f);
		currentSteeringY = Mathf.SmoothDamp(currentSteeringY, steering.y, ref refSteeringY, acceleration / 10f);
		currentSteeringZ = Mathf.SmoothDamp(currentSteeringZ, steering.z, ref refSteeringZ, acceleration / 10f);
		
		if (!overRide) {	
			if (currentSteeringX != 0.0f){
				// The transform is rotated directly, and torque is then also applied to the
				// rigidbody below.
				transform.RotateAroundLocal (transform.right, (pitchRate) * currentSteeringX * Time.deltaTime);	
			}
			
			if (currentSteeringY != 0.0f){
				transform.RotateAroundLocal (transform.up, (yawRate) * currentSteeringY * Time.deltaTime);	
			}
			
			if (currentSteeringZ != 0.0f){
				transform.RotateAroundLocal (transform.forward, (spinRate) * currentSteeringZ * Time.deltaTime);	
			}

			currentSteering = new Vector3((pitchRate) * currentSteeringX * Time.deltaTime, (yawRate) * currentSteeringY * Time.deltaTime, (spinRate) * currentSteeringZ * Time.deltaTime) * movementPhysXMultiplier;

			// Torque is skipped for wrecks and for ships without a rigidbody.
			if(!isDestroyed && ShipPhysics && currentSteering != new Vector3(0f,0f,0f)){
				gameObject.rigidbody.AddRelativeTorque(currentSteering, ForceMode.Impulse);
			}
			
			if(isDestroyed){
				// Wrecks tumble about deathSpin at three times the average of the three turn
				// rates. With the defaults this is about 0.67 per second.
				gameObject.transform.RotateAroundLocal (deathSpin.normalized, compositeSpin * Time.deltaTime * 3f);
			}
		} else {
			// In override mode the steering input is ignored. The ship slerps toward destination
			// at the averaged turn rate, and only when it has a rigidbody.
			rotation = Quaternion.LookRotation (destRef - transform.position);
			if (ShipPhysics) {
				gameObject.rigidbody.MoveRotation (Quaternion.Slerp (transform.rotation, rotation, Time.deltaTime * compositeSpin));
			}
		}
	}

	private void DoBarrelRoll (float strafeDist, float rollAmt, float maxRoll)
	{
		if (rollTime > 0f && inManeuver) {
			timeToRoll = maxRoll / rollAmt;
			rollTime = 0f;
		} else if (inManeuver && rollTime <= timeToRoll) {
			rollTime += Time.deltaTime;
		}
	}
	
		private void DoManeuver ()
	{
		float maneuverSpeed = (spinRate * 1.5f) / 260f;
		
		float rollTarget = 0f;
		
		float tMove = 0f;
		Roll = Mathf.SmoothDamp (Roll, rollTarget, ref tMove, 0.05f);
		float forwardTurn = 0f;
		if (inManeuver) {
			gameObject.transform.position += directionRef * (forwardTurn) * Time.deltaTime;
		}

		if(!inManeuver){
			// While no maneuver is active, directionRef follows the ship's current right vector.
			directionRef = Vector3.Normalize(gameObject.transform.right);
		}
	}

	/// <summary>
	/// Every call re-parents and rescales every shield effect still alive in shieldList. Destroyed
	/// entries fail the Unity null check and are skipped, but they stay in the list.
	/// </summary>
	public void DoShieldHit (Vector3 Pos, Vector3 Rot, float intensity)
	{
		shieldList.Add((GameObject)Instantiate (ShieldBase, Pos, Quaternion.LookRotation (Rot)));
		foreach(GameObject Shield in shieldList){
			if(Shield){
			Shield.transform.parent = gameObject.transform;
			ShieldControl shieldControlScript = (ShieldControl)Shield.GetComponent ("ShieldControl");
				if(shipClass != defineClass.Capital){
					// Every class except Capital scales with diameter, so 13.5 gives 8.775.
					// Capital ships use a fixed 22.
					Shield.transform.localScale = (new Vector3 (diameter * 0.65f, diameter * 0.65f, diameter * 0.65f));
				} else {
					Shield.transform.localScale = (new Vector3 (22f, 22f, 22f));
				}
			}
		}
	}
	
	private void DoHullHit (Vector3 Pos)
	{
		GameObject hitGlow = (GameObject)Instantiate (HullHit, Pos, Quaternion.identity);
		// The glow is parented so it moves with the hull.
		hitGlow.transform.parent = gameObject.transform;
	}

	/// <summary>
	/// Example: the front shield is hit at time 10 with rate 12, so it waits until time 12 and then
	/// regains 2 points per second, taking 60 s to go from 0 to 120.
	/// </summary>
	void DoShields ()
	{
		if (Shields.x < forwardShield && frontTimer <= Time.time) {	
			Shields.x += (shieldRechargeRate / 6f) * Time.deltaTime;
		}
		if (Shields.y < rearShield && rearTimer <= Time.time) {	
			Shields.y += (shieldRechargeRate / 6f) * Time.deltaTime;
		}
	}

	void OnCollisionEnter (Collision other)
	{
		// The contact is read before the tag check, for every collision.
		ContactPoint contact = other.contacts [0];
		
		if (other.gameObject.CompareTag ("Weapon")) {
			Vector3 tPosition = gameObject.transform.position;
			Vector3 tDirection = tPosition - other.transform.position;
			Vector3 toOther = (-tDirection.normalized);
			Vector3 tOtherPos = contact.point;
			Vector3 tOtherNorm = contact.normal;
			// toOther points from the ship to the projectile. angleRight is measured from the
			// ship's left and angleUp from its down direction, so 45 degrees or less means that
			// side and 135 degrees or more means the opposite side.
			float angleForward = Vector3.Angle (gameObject.transform.forward, toOther);
			float angleRight = Vector3.Angle (-gameObject.transform.right, toOther);
			float angleUp = Vector3.Angle (-gameObject.transform.up, toOther);

			// Weapon-tagged objects must carry a ProjectileController.
			ProjectileController projectile = (ProjectileController)other.gameObject.GetComponent("ProjectileController");	
			
			if(projectile.firingShipID != shipID){
				// Damage beyond the shield spills into Armor.x. For example, Shields.x 5 and
				// damage 8 leaves Armor.x 3 lower and the shield at 0.
				if (angleForward < 90 && Shields.x > 0f) {
					Shields.x -= projectile.damage;
					if (Shields.x < 0f) {
						Armor.x += Shields.x;
						Shields.x = 0;
					}
					// Each hit restarts the regeneration delay for that half.
					frontTimer = Time.time + (shieldRechargeRate / 6f);
					if(shipClass == defineClass.Capital){
						// Capital ships show the effect at the contact point. Others centre it on
						// the ship, facing the projectile.
						DoShieldHit (tOtherPos, tOtherNorm, 1);
					} else {
						DoShieldHit (gameObject.transform.position, toOther, 1);
					}
				}
				if (angleForward >= 90 && Shields.y > 0f) {
					Shields.y -= projectile.damage;
					if (Shields.y < 0f) {
						Armor.y += Shields.y;
						Shields.y = 0;
					}
					rearTimer = Time.time + (shieldRechargeRate / 6f);
					if(shipClass == defineClass.Capital){
						DoShieldHit (tOtherPos, tOtherNorm, 1);
					}else {
						DoShieldHit (gameObject.transform.position, toOther, 1);
					}
				}
				// The armour checks below run in order. The first one that matches sets
				// projectile.hitDetected, and any later match is then skipped, so one projectile
				// damages at most one armour face.
				if (angleForward >= 135 && Shields.y < 1f && !projectile.hitDetected) {
					Armor.y -= projectile.damage;
					if(Armor.y < 2f){CoreDamage -= projectile.damage;}
					DoHullHit (other.transform.position);
					projectile.hitDetected = true;
				}
				// Armour is checked after the shields in the same call, so a hit that empties a
				// shield also strikes a face. In the example above, Armor.x loses 3 from the
				// overflow and then the full 8.
				if (angleForward <= 45 && Shields.x < 1f && !projectile.hitDetected) {
					Armor.x -= projectile.damage;
					if(Armor.x < 2f){CoreDamage -= projectile.damage;}
					DoHullHit (other.transform.position);
					projectile.hitDetected = true;
				}
				if (angleRight <= 45 && angleForward < 90 && Shields.x < 1f && !projectile.hitDetected) {
					Armor.w -= projectile.damage;
					if(Armor.w < 2f){CoreDamage -= projectile.damage;}
					DoHullHit (other.transform.position);
					projectile.hitDetected = true;
				}
				if (angleRight >= 135 && angleForward < 90 && Shields.x < 1f && !projectile.hitDetected) {
					Armor.z -= projectile.damage;
					if(Armor.z < 2f){CoreDamage -= projectile.damage;}
					DoHullHit (other.transform.position);
					projectile.hitDetected = true;
				}
				if (angleRight <= 45 && angleForward >= 90 && Shields.y < 1f && !projectile.hitDetected) {
					Armor.w -= projectile.damage;
					if(Armor.w < 2f){CoreDamage -= projectile.damage;}
					DoHullHit (other.transform.position);
					projectile.hitDetected = true;
				}
				if (angleRight >= 135 && angleForward >= 90 && Shields.y < 1f && !projectile.hitDetected) {
					Armor.z -= projectile.damage;
					if(Armor.z < 2f){CoreDamage -= projectile.damage;}
					DoHullHit (other.transform.position);
					projectile.hitDetected = true;
				}
				if (angleUp <= 45 && angleForward < 90 && Shields.x < 1f && !projectile.hitDetected) {
					Armor2.x -= projectile.damage;
					if(Armor2.x < 2f){CoreDamage -= projectile.damage;}
					DoHullHit (other.transform.position);
					projectile.hitDetected = true;
				}
				if (angleUp >= 135 && angleForward < 90 && Shields.x < 1f && !projectile.hitDetected) {
					Armor2.y -= projectile.damage;
					if(Armor2.y < 2f){CoreDamage -= projectile.damage;}
					DoHullHit (other.transform.position);
					projectile.hitDetected = true;
				}
				if (angleUp <= 45 && angleForward >= 90 && Shields.y < 1f && !projectile.hitDetected) {
					Armor2.x -= projectile.damage;
					if(Armor2.x < 2f){CoreDamage -= projectile.damage;}
					DoHullHit (other.transform.position);
					
					projectile.hitDetected = true;
				}
				if (angleUp >= 135 && angleForward >= 90 && Shields.y < 1f && !projectile.hitDetected) {
					Armor2.y -= projectile.damage;
					if(Armor2.y < 2f){CoreDamage -= projectile.damage;}
					DoHullHit (other.transform.position);
					projectile.hitDetected = true;
				}
				// When no 45-degree sector matched, a hit on the front half goes to Armor.w and a
				// hit on the rear half goes to Armor.x.
				if (!projectile.hitDetected && angleForward < 90 && Shields.x < 1f) {
					Armor.w -= projectile.damage;
					if(Armor.w < 2f){CoreDamage -= projectile.damage;}
					DoHullHit (other.transform.position);
					projectile.hitDetected = true;
				}
				if (!projectile.hitDetected && angleForward >= 90 && Shields.y < 1f) {
					Armor.x -= projectile.damage;
					if(Armor.x < 2f){CoreDamage -= projectile.damage;}
					DoHullHit (other.transform.position);
					projectile.hitDetected = true;
				}
				// Every foreign projectile is ended here with the ship's heading and half its
				// speed, whether or not it got past the shields.
				projectile.KillMe(true, headingRef, speedRef * 0.5f);		
			} else {
				if(other.transform.rigidbody){
					// The ship's own projectiles are not consumed and only receive the collision's
					// impactForceSum.
					other.transform.rigidbody.AddForce(other.impactForceSum);
				}
			}			
		}
	}

	/// <summary>
	/// The death sequence runs in this order: sparks spawn once, lingerTime later (random from 0.25
	/// to 6 s) an explosion spawns once and the sparks detach and stop emitting, and 0.25 s after
	/// that the object is destroyed.
	/// </summary>
	void DoDamage ()
	{
		if (!isDestroyed) {
			headingRef = gameObject.transform.forward;
		}
		
		if (CoreDamage <= 0f && !isDestroyed) {	
			isDestroyed = true;
			destroyTimer = Time.time;
		}
		
		if (!deathSparks && isDestroyed) {
			
			if (shipFaction == defineFaction.Ctholtian) {
				deathSparks = (GameObject)Instantiate ((GameObject)Resources.Load ("FX/Deathspin_Alien_01"), gameObject.transform.position, gameObject.transform.rotation);
			} else {
				deathSparks = (GameObject)Instantiate ((GameObject)Resources.Load ("FX/Deathspin_Human_01"), gameObject.transform.position, gameObject.transform.rotation);
			}
			subParticles = deathSparks.GetComponentsInChildren<ParticleSystem>();
			// With diameter 13.5 the sparks scale to 3.375 and the particle start sizes to 0.27
			// times.
			deathSparks.transform.localScale = Vector3.one * diameter * 0.25f;
			deathSparks.transform.parent = gameObject.transform;
			
			foreach(ParticleSystem Particle in subParticles){
				Particle.startSize *= (diameter/50f);
			}
		}
		
		if (isDestroyed && Time.time >= destroyTimer + lingerTime) {
			
			// Only Fighter and Bomber have an explosion prefab here. For other classes explosion
			// stays empty, and the guard below skips it.
			if (!explosion) {
				if (shipFaction == ShipController.defineFaction.Ctholtian) {
					if (shipClass == ShipController.defineClass.Fighter) {
						if (diameter >= 13f) {
							explosion = (GameObject)Instantiate ((GameObject)Resources.Load ("FX/Explosion_Alien_02"), gameObject.transform.position, gameObject.transform.rotation);
						} else {
							explosion = (GameObject)Instantiate ((GameObject)Resources.Load ("FX/Explosion_Alien_03"), gameObject.transform.position, gameObject.transform.rotation);
						}
					} else if (shipClass == ShipController.defineClass.Bomber) {
						explosion = (GameObject)Instantiate ((GameObject)Resources.Load ("FX/Explosion_Alien_01"), gameObject.transform.position, Quaternion.identity);
					}
					
				} else {
					if (shipClass == ShipController.defineClass.Fighter) {
						if (diameter >= 13f) {
							explosion = (GameObject)Instantiate ((GameObject)Resources.Load ("FX/Explosion_Human_02"), gameObject.transform.position, gameObject.transform.rotation);
						} else {
							explosion = (GameObject)Instantiate ((GameObject)Resources.Load ("FX/Explosion_Human_03"), gameObject.transform.position, gameObject.transform.rotation);
						}
					} else if (shipClass == ShipController.defineClass.Bomber) {
						explosion = (GameObject)Instantiate ((GameObject)Resources.Load ("FX/Explosion_Human_01"), gameObject.transform.position, Quaternion.identity);
					}
				}
				
			}
			
			if (explosion) {
				InheritMotion inheritScript = explosion.GetComponent<InheritMotion> ();
				inheritScript.direction = headingRef;
				inheritScript.speed = speedRef * 0.65f;
				inheritScript.falloffTime = 2f;
			}

			// Detaching lets the fading sparks outlive the destroyed ship.
			deathSparks.transform.parent = null;
			
			foreach(ParticleSystem Particle in subParticles){
				Particle.enableEmission = false;
			}
			
			if (Time.time >= destroyTimer + lingerTime + 0.25f) {
				Destroy (gameObject);
			}
			
		}
	}

	/// <summary>
	/// Update calls this every frame until ShipPhysics exists. Ships other than fighters and
	/// bombers must already have a MeshCollider and a Rigidbody.
	/// </summary>
	void SetupCollisions ()
	{
		if (shipClass == defineClass.Fighter || shipClass == defineClass.Bomber) {
			ShipCollision = (SphereCollider)gameObject.GetComponent ("SphereCollider");
			if (!ShipCollision) {
				ShipCollision = (SphereCollider)gameObject.AddComponent ("SphereCollider");
			}
			if (shipClass != defineClass.Fighter) {
				// Bombers get 0.65 of the half diameter and fighters 0.875, so 13.5 gives 4.3875
				// or 5.90625.
				ShipCollision.radius = diameter / 2f * 0.65f;
			} else {
				ShipCollision.radius = diameter / 2f * 0.875f;
			}
			ShipCollision.isTrigger = false;
			
			ShipCollision.sharedMaterial = (PhysicMaterial)Resources.Load ("Physx/ShipDynamic_01");
			
			ShipPhysics = (Rigidbody)gameObject.GetComponent ("Rigidbody");
			if (!ShipPhysics) {
				ShipPhysics = (Rigidbody)gameObject.AddComponent ("Rigidbody");
			}
			ShipPhysics.isKinematic = false;
			ShipPhysics.collisionDetectionMode = CollisionDetectionMode.Continuous; 
			ShipPhysics.interpolation = RigidbodyInterpolation.None;
			// The high drag and angular drag stop the ship soon after thrust and torque end.
			ShipPhysics.angularDrag = 45f;
			ShipPhysics.drag = 35f;
			// The mass works out to diameter times 0.00128, so 13.5 gives 0.01728.
			ShipPhysics.mass = diameter * 512f * 0.0000025f;
			ShipPhysics.useGravity = false;		
		} else {		
			
			CapShipCollision = (MeshCollider)gameObject.GetComponent ("MeshCollider");
			CapShipCollision.sharedMaterial = (PhysicMaterial)Resources.Load ("Physx/ShipDynamic_01");
			ShipPhysics = (Rigidbody)gameObject.GetComponent ("Rigidbody");
			ShipPhysics.isKinematic = false;
			ShipPhysics.mass = diameter * 512f * 0.0000025f;
			ShipPhysics.angularDrag = 45f;
			ShipPhysics.drag = 35f;
			ShipPhysics.collisionDetectionMode = CollisionDetectionMode.Continuous; 
			ShipPhysics.interpolation = RigidbodyInterpolation.None;
			ShipPhysics.useGravity = false;		
		}
	}
	
	void Update ()
	{
	
		// Until this succeeds, ShipPhysics is null and DoThrottle and DoSteering apply no forces.
		if (!ShipPhysics && !isSlave) {
			SetupCollisions ();
		}
		
		if (!isSlave) {
			// Slave ships never regenerate shields, take damage or recharge power here.
			DoShields ();
			DoDamage ();
			DoCapacitors ();
		}
		
	}
	
	void FixedUpdate ()
	{
		
		// Physics forces run at the fixed step. Slaves still update their audio and visuals here.
		DoThrottle ();
		
		if (!isSlave) {
			DoSteering ();
		}	
		
	}
}
