/*
 * Gives an object hit points that projectiles tagged Weapon wear down on trigger contact. Each hit
 * spawns the projectile's destroyEffect and removes the projectile. Update checks health every
 * frame and replaces the object with explosionPrefab once health reaches zero or below.
 */
using UnityEngine;

public class TargetControl : MonoBehaviour {
	
	public float health;
	public GameObject explosionPrefab;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	void OnTriggerEnter (Collider other)
	{
		
		Vector3 ClosestPoint = gameObject.collider.ClosestPointOnBounds(other.transform.position);
		Vector3 Offset = ClosestPoint - other.transform.position;
		Vector3 OffsetDir = Offset.normalized;
		
		float forAngle = Vector3.Angle(other.transform.forward, OffsetDir);
		float rightAngle = Vector3.Angle(other.transform.right, OffsetDir);
		float upAngle = Vector3.Angle(other.transform.up, OffsetDir);
		
		ProjectileController bullet = (ProjectileController)other.gameObject.GetComponent("ProjectileController");
		
		if(other.CompareTag("Weapon"))
		{	
			health -= bullet.damage;
			
			Instantiate(bullet.destroyEffect, other.transform.position, other.transform.rotation);
			Destroy(other.gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Checked here rather than in the trigger, so health at or below zero from any source also
		// destroys the target.
		if(health <= 0f)
		{
			Instantiate(explosionPrefab, transform.position, transform.rotation);
			Destroy(gameObject);
		}
	}
}
