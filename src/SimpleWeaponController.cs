using UnityEngine;

public class SimpleWeaponController : MonoBehaviour
{
	// Enum for weapon types
	public enum WeaponType { RPC, LTAC, Neutron, FusionLaser, GammaBurster, FtholterGun, GtholtaCannon, AsthertasRifle, Phoenix, Cyclops, Wyvren, Moljnir, EMP, Tsthardas };
	
	public WeaponType weaponType;
	public GameObject projectilePrefab; // We need to assign the projectile prefab for this weapon so we can create a projectile
	public GameObject muzzleFlashPrefab; // If we have one...
	public AudioClip fireSound; // As well as a fire sound
	
	private bool isGun; // Marked true only if this weapon is a gun type
	private float cooldown; // How long until we can refire
	private float fireRate; // How long to wait between shots in seconds
	private float missAmount; // Factor for determining how inaccurate the shot is
	
	private AudioSource soundFX;
	
	private void Start ()
	{
		// Only weapon types without a case below become non-guns, and those never fire.
		isGun = true;
		cooldown = 0.0f;
		// This is the volume for every type that does not set its own.
		float soundVol = 0.135f;
		
		switch (weaponType)
		{
		case WeaponType.RPC:
			fireRate = 0.20f;
			missAmount = 1f;
			break;
		case WeaponType.LTAC:
			fireRate = 0.125f;
			missAmount = 3.5f;
			soundVol = 0.25f;
			break;
		case WeaponType.Neutron:
			fireRate = 0.45f;
			missAmount = 0.25f;
			break;
		case WeaponType.FtholterGun:
			fireRate = 0.135f;
			missAmount = 2.75f;
			break;
		case WeaponType.GtholtaCannon:
			fireRate = 0.275f;
			missAmount = 1.5f;
			break;
		case WeaponType.AsthertasRifle:
			fireRate = 0.50f;
			missAmount = 0.75f;
			break;
		default:
			isGun = false;
			break;
		}
		
		// Initialize the sound effects
		soundFX = (AudioSource)gameObject.AddComponent("AudioSource");
		soundFX.clip = fireSound;
		soundFX.volume = soundVol;
		soundFX.maxDistance = 250f;
		soundFX.minDistance = 30f;
		// Doppler is turned off so the pitch stays exactly as PlaySFX sets it.
		soundFX.dopplerLevel = 0f;
	}
	
	private void PlaySFX(float pitchVar = 0)
	{
		// With pitchVar 0.1, the pitch is picked uniformly between 0.9 and 1.1.
		soundFX.pitch = Random.Range(1-pitchVar, 1+pitchVar);
		soundFX.Play();
	}
	
	public void Shoot()
	{	
		// Cooldown counts down in Update, which limits firing to one shot per fireRate seconds. An
		// LTAC at 0.125 fires at most 8 shots a second.
		if (cooldown <= 0) // If not yet hot
		{
			if (isGun)
			{
				// Each axis gets a random offset of up to missAmount/3 degrees. For an LTAC (3.5)
				// that is about ±1.17 degrees per axis.
				Vector3 weaponOffset = new Vector3(Random.Range(-missAmount, missAmount), Random.Range(-missAmount, missAmount), Random.Range(-missAmount, missAmount)) / 3;
				// Spawn a projectile on the Network
				Network.Instantiate(projectilePrefab, transform.position + transform.forward*10, transform.rotation*Quaternion.Euler(weaponOffset), 0);
				// Create our Muzzle Flash effect
				// Check to make sure the Flash is assigned
				if (muzzleFlashPrefab)
				{
					// The flash is parented to the weapon's parent, so it moves with the ship.
					GameObject g = (GameObject)Network.Instantiate(muzzleFlashPrefab, transform.position + transform.forward *5, transform.rotation, 0);
					g.transform.parent = gameObject.transform.parent;
				}
				// Play Fire Sound
				PlaySFX(0.1f);
				// Set the cooldown
				cooldown = fireRate;
			}
		}
	}
	
	private void Update ()
	{
		if (cooldown > 0)
		{
			cooldown -= Time.deltaTime;
		}
	}
}
