/*
 * Base ship behaviour shared by ship types. Start finds the ship's data component, collects every
 * weapon in its children and loads hit effects. Shoot fires all of those weapons together. A
 * collision with an object tagged "Weapon" plays effects and takes damage from the front shield,
 * then from the front armour.
 */
using UnityEngine;
using System.Collections.Generic;

public class SimpleShipController : MonoBehaviour
{
	protected SimpleShipData shipData;
	private List<SimpleWeaponController> weaponList;
	private GameObject shieldHitPrefab;
	private GameObject hullHitPrefab;
	
	protected void Shoot()
	{
		foreach (SimpleWeaponController gun in weaponList)
		{
			gun.Shoot();
		}
	}
	
	private void DoShieldHit(Vector3 position, Vector3 rotation, float intensity)
	{
		GameObject g = (GameObject)Instantiate(shieldHitPrefab, position, Quaternion.LookRotation(rotation));
		g.transform.parent = gameObject.transform;
		// Scales the shield effect to the ship's diameter so it wraps the whole hull.
		g.transform.localScale = new Vector3(shipData.diameter, shipData.diameter, shipData.diameter);
	}
	
	private void DoHullHit(Vector3 position)
	{
		GameObject g = (GameObject)Instantiate(hullHitPrefab, position, Quaternion.identity);
		g.transform.parent = gameObject.transform;
	}
	
	private void Start()
	{
		shipData = (SimpleShipData)gameObject.GetComponent("SimpleShipData");
		weaponList = new List<SimpleWeaponController>();
		foreach (SimpleWeaponController gun in gameObject.GetComponentsInChildren<SimpleWeaponController>())
		{
			weaponList.Add(gun);
		}
		// Every race other than Human gets the alien shield effect.
		if (shipData.race == SimpleShipData.ShipRace.Human) {
			shieldHitPrefab = (GameObject)Resources.Load("FX/HumanShield_Small");
		} else {
			shieldHitPrefab = (GameObject)Resources.Load("FX/AlienShield_Small");
		}
		hullHitPrefab = (GameObject)Resources.Load("FX/Hit_Hull");
	}
	
	private void OnCollisionEnter(Collision other)
	{
		if (other.gameObject.CompareTag("Weapon"))
		{
			ProjectileController proj = other.gameObject.GetComponent<ProjectileController>();
			GameObject g = (GameObject)Instantiate(proj.destroyEffect, other.transform.position, other.transform.rotation);
			g.transform.parent = gameObject.transform;
			DoHullHit(other.transform.position);
			// Deplete the front shield first, then the front armor with whatever damage is left...
			if (shipData.frontShield >= proj.damage)
			{
				// A shield of 30 hit for 25 drops to 5, and the shield effect is shown only when
				// the shield absorbs the whole hit.
				shipData.frontShield -= proj.damage;
				DoShieldHit(gameObject.transform.position, (gameObject.transform.position - other.transform.position).normalized, 1);
			}
			else
			{
				// Only the overflow reaches the armour: a shield of 10 hit for 25 takes 15 off the
				// armour, and the shield becomes 0.
				shipData.frontArmor -= proj.damage - shipData.frontShield;
				shipData.frontShield = 0;
			}
			// The projectile is marked as having hit before it is told to destroy itself.
			proj.hitDetected = true;
			proj.KillMe(false, Vector3.zero, 0);
		}
	}
}
