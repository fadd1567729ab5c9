/*
 * Turns a fire request into spawned projectiles on a cooldown. Start loads the projectile prefab
 * and sets refire rate, capacitor drain and spread from the weapon type and the gun or missile
 * type, then adds an AudioSource for the firing sound. Other code sets wantToFire; Update counts
 * cooldown down and calls Fire once it reaches zero. Fire spawns the bolt, beam or missile, stamps
 * it with firingShipID and restarts cooldown from refireRate.
 */
using UnityEngine;
using System.Collections.Generic;


// this script handles weapons.  the actual projectiles are driven by their ProjectileController.
public class WeaponController : MonoBehaviour {
	
	public enum WeaponType
	{
		Gun,
		Beam,
		Missile,
		Special
	}
	
	public enum GunType
	{
		None,
		RPC,
		LTAC,
		Neutron,
		FusionLaser,
		GammaBurster,
		FtholterGun,
		GtholtaCannon,
		AsthertasRifle
	}
	
	public enum MissileType
	{
		None,
		Phoenix,
		Cyclops,
		Wyvren,
		Moljnir,
		EMP,
		Tsthardas
	}
	
	public enum SpecialType
	{
		None,
		CloakingDevice,
		CloningDevice,
		
	}
	
	
	/// <summary>
	/// Copied to every projectile this weapon spawns.
	/// </summary>
	public int firingShipID;
	
	// Definitions.
	public WeaponType weaponType;
	public GunType gunType;
	public MissileType missileType;
	public SpecialType specialType;
	
	public List<GameObject> libraryProjectile;
	public int sequentialNumber;
	
	// ze variables.
	
	public bool wantToFire;
	
	/// <summary>
	/// Set by Fire and cleared on the next Update while cooldown is positive, so with a positive
	/// refireRate it is true for one frame per shot.
	/// </summary>
	public bool drain;
	
	private GameObject projectile;
	
	public GameObject muzzleFlash;
	public AudioClip fireSFX;
	
	/// <summary>
	/// Seconds between shots; the types listed in Start overwrite the inspector value.
	/// </summary>
	public float refireRate;
	public float cooldown;
	
	public Transform targetToTrack;
	public float launchSpeed;
	
	private ProjectileController projectileControl;
	
	public float range;
	private float damage;
	
	public float capacitorDrain;
	
	private float damagePercentage;
	private float damageRandom;
	private float velocity;
	private float missAmount;
	
	private bool triggerPulled;
	private bool isBusy;
	private bool hasFired;
	
	private GameObject Bolt;
	private GameObject Beam;
	private GameObject Missile;
	
	private GameObject Flash;
	
	private string sfx;
	
	private AudioSource soundFX;
	
	private float volume = 0.135f;
	
	// Use this for initialization
	void Start () 
	{	
		
		// Any gun type not listed leaves projectile null: the weapon has no range and never fires.
		if(weaponType == WeaponType.Gun)
		{
			cooldown = 0;
			wantToFire = false;
			isBusy = false;
			
			if(gunType == GunType.RPC)
			{
				projectile = (GameObject)Resources.Load("FX/Bolt_RPC");
				
				refireRate = 0.2f;
				
				capacitorDrain = 2.0f;
				
				damagePercentage = 0.5f;
				
				missAmount = 1.0f;
			}
			
			if(gunType == GunType.LTAC)
			{
				refireRate = 0.125f;
			
				capacitorDrain = 1.6f;
			
				damagePercentage = 0.5f;
				
				missAmount = 3.5f;
				
				projectile = (GameObject)Resources.Load("FX/Bolt_LTAC");
				
				sfx = "LTAC";
				
				volume = 0.25f;
			}
			
			if(gunType == GunType.Neutron)
			{
				refireRate = 0.45f;
			
				capacitorDrain = 6.2f;
			
				damagePercentage = 0.25f;
				
				projectile = (GameObject)Resources.Load("FX/Bolt_Neutron");
				
				sfx = "Neutron1";
				
				missAmount = 0.25f;
			}
			
			if(gunType == GunType.FtholterGun)
			{
				refireRate = 0.135f;
			
				capacitorDrain = 2.75f;
			
				damagePercentage = 0.25f;
				
				projectile = (GameObject)Resources.Load("FX/Bolt_Ftholter");
				
				sfx = "Neutron1";
				
				missAmount = 2.75f;
			}
			
			if(gunType == GunType.GtholtaCannon)
			{
				refireRate = 0.275f;
			
				capacitorDrain = 4.0f;
			
				damagePercentage = 0.25f;
				
				projectile = (GameObject)Resources.Load("FX/Bolt_Gtholta");
				
				missAmount = 1.5f;
				
				sfx = "Neutron1";
			}
			
			if(gunType == GunType.AsthertasRifle)
			{
				refireRate = 0.5f;
			
				capacitorDrain = 6.5f;
			
				damagePercentage = 0.25f;
				
				projectile = (GameObject)Resources.Load("FX/Bolt_Asthertas");
				
				sfx = "Neutron1";
				
				missAmount = 0.75f;
			}
			
			// Applies to every gun type, including inspector values for unlisted ones: RPC's 2.0
			// becomes 3.3.
			capacitorDrain = capacitorDrain * 1.65f;
			
			if(projectile)
			{
				projectileControl = (ProjectileController)projectile.GetComponent("ProjectileController");
			
				// Range comes from the prefab's ProjectileController, so it follows the projectile
				// asset.
				range = projectileControl.range;
			}
		}
		if(weaponType == WeaponType.Beam)
		{
			// A beam uses gunType for its variant; only AsthertasRifle loads a prefab, and range
			// stays as set in the inspector.
			if(gunType == GunType.AsthertasRifle)
			{
				refireRate = 0.75f;
			
				capacitorDrain = 6.5f;
			
				damagePercentage = 0.25f;
				
				projectile = (GameObject)Resources.Load("FX/Beam_Asthertas");
				
				sfx = "Neutron1";
				
				missAmount = 0.75f;
			}
		}
		
		if(weaponType == WeaponType.Missile)
		{
			cooldown = 0;
			wantToFire = false;
			isBusy = false;
			hasFired = false;
			
			if(missileType == MissileType.Cyclops)
			{
				
				projectile = (GameObject)Resources.Load("Missile/Missile_Cyclops");
				
				// Ten seconds must pass before this launcher can fire again.
				refireRate = 10f;
			
				capacitorDrain = 0f;
			
				damagePercentage = 0.5f;
				
				missAmount = 1.0f;
			}
			
			
			if(missileType == MissileType.Phoenix)
			{
				
				projectile = (GameObject)Resources.Load("Missile/Missile_Phoenix");
				
				refireRate = 10f;
			
				capacitorDrain = 0f;
			
				damagePercentage = 0.5f;
				
				missAmount = 10000.0f;
			}
			
			if(missileType == MissileType.Wyvren)
			{
				projectile = (GameObject)Resources.Load("Missile/Missile_Wyvern");
				
				refireRate = 10;
			
				capacitorDrain = 0f;
			
				damagePercentage = 0.5f;
				
				missAmount = 10000.0f;
			}
			
			if(missileType == MissileType.Moljnir)
			{
				
				projectile = (GameObject)Resources.Load("Missile/Missile_Moljnir");
				
				refireRate = 10f;
			
				capacitorDrain = 0f;
			
				damagePercentage = 0.5f;
				
				missAmount = 1.0f;
			}
		}
		
		// Added at runtime, so the weapon object needs no AudioSource of its own; the sound falls
		// off between 25 and 250 units, with no pitch shift from motion.
		soundFX = (AudioSource)gameObject.AddComponent("AudioSource");
		
		soundFX.clip = fireSFX;
		
		soundFX.volume = volume;
		
		soundFX.maxDistance = 250;
		soundFX.minDistance = 25;
		
		soundFX.dopplerLevel = 0f;
	}
	
	void PlaySFX(float pitchVar)
	{
		// A pitchVar of 0.1 picks a pitch between 0.9 and 1.1; missiles pass 0 for a constant
		// pitch.
		soundFX.pitch = Random.Range(1.0f - pitchVar, 1.0f + pitchVar);
		soundFX.Play();
	}
	
	void Fire()
	{
		if(weaponType == WeaponType.Gun)
		{
			drain = true;
			isBusy = true;
			
			// The bolt spawns ahead of the muzzle in proportion to projectile speed: a velocity of
			// 500 puts it 5 units out.
			Vector3 trueSpawnLocation = transform.position + (transform.forward * projectileControl.velocity / 100.0f);
			
			
			Vector3 muzzleSpawnLocation = transform.position + (transform.forward * 5.0f);
			
			// Through Quaternion.Euler below, each axis gets up to missAmount/3 degrees of spread:
			// LTAC's 3.5 gives up to about ±1.17 degrees.
			Vector3 missRandom = new Vector3(Random.Range(-missAmount, missAmount), Random.Range(-missAmount, missAmount), Random.Range(-missAmount, missAmount)) / 3.0f;
			
			Bolt = (GameObject)Instantiate(projectile, trueSpawnLocation, transform.rotation);
			ProjectileController control = Bolt.GetComponent<ProjectileController>();
			
			
			if(muzzleFlash)
			{
				Flash = (GameObject)Instantiate(muzzleFlash, muzzleSpawnLocation, transform.rotation);
				// Parented to the weapon's parent, so the flash moves with it.
				Flash.transform.parent = gameObject.transform.parent;
			}
			
			Bolt.transform.rotation = transform.rotation * Quaternion.Euler(missRandom);
			
			control.firingShipID = firingShipID;
			
			PlaySFX(0.1f);
			
			cooldown = refireRate;
		}
		
		if(weaponType == WeaponType.Beam)
		{
			drain = true;
			isBusy = true;
			
			Vector3 muzzleSpawnLocation = transform.position + (transform.forward * 5.0f);
			
			Vector3 missRandom = new Vector3(Random.Range(-missAmount, missAmount), Random.Range(-missAmount, missAmount), Random.Range(-missAmount, missAmount)) / 3.0f;
			
			Beam = (GameObject)Instantiate(projectile, gameObject.transform.position, transform.rotation);
			ProjectileController control = Beam.GetComponent<ProjectileController>();
			
			
			if(muzzleFlash)
			{
				Flash = (GameObject)Instantiate(muzzleFlash, muzzleSpawnLocation, transform.rotation);
				Flash.transform.parent = gameObject.transform.parent;
			}
			
			Beam.transform.rotation = transform.rotation * Quaternion.Euler(missRandom);
			
			// The beam is parented the same way, so it follows the firing object instead of
			// staying where it was spawned.
			Beam.transform.parent = gameObject.transform.parent;
			
			control.firingShipID = firingShipID;
			
			PlaySFX(0.1f);
			
			cooldown = refireRate;
		}
		
		if(weaponType == WeaponType.Missile)
		{
			drain = true;
			isBusy = true;
			hasFired = true;
			
			Missile = (GameObject)Instantiate(projectile, gameObject.transform.position, transform.rotation);
			ProjectileController control = Missile.GetComponent<ProjectileController>();
			
			// Missiles take launchSpeed as their starting speed and seek targetToTrack only when
			// one is set.
			control.startVelocity = launchSpeed;
			
			control.firingShipID = firingShipID;
			
			if(targetToTrack)
			{
				control.targetToSeek = targetToTrack;
			}
			
			PlaySFX(0.0f);
			
			cooldown = refireRate;
			
			// Clearing the request means one missile per wantToFire; guns keep firing while it
			// stays true.
			wantToFire = false;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
		// cooldown mechanism.

		if(cooldown <= 0)
		{
			// Cooldown can drop below zero by up to one frame's deltaTime; with refireRate 0.2 at
			// 60 fps the next shot comes about 12 frames later.
			isBusy = false;		
			
			if(wantToFire == true && isBusy == false && projectile)
			{
				Debug.Log("FIRE");
				Fire();
			}
		}
		else
		{
			// hasFired is likewise true only from a missile launch until the next Update.
			drain = false;
			
			hasFired = false;
			cooldown -= Time.deltaTime;
		}
		
	}
}
