using UnityEngine;

public class PlayerDamageController : MonoBehaviour
{
	private CockpitController cockpit;
	private ShipController playerController;

	// Use this for initialization
	void Start () 
	{
		cockpit = (CockpitController)GameObject.FindGameObjectWithTag("Cockpit").GetComponent("CockpitController");
	}
	
	// Update is called once per frame
	void Update () 
	{
		//grab the player's ship controller
		if(!playerController && cockpit.shipRef) {
			playerController = cockpit.shipRef.GetComponent<ShipController>();
		}
	}

	void OnCollisionEnter (Collision other)
	{
		//weapons
		if(other.gameObject.CompareTag("Weapon"))
		{
			ProjectileController projectile = other.gameObject.GetComponent<ProjectileController>();

			//make sure we don't damage ourselves
			if(cockpit.shipVar.shipID != projectile.firingShipID) {
				GameObject effect = (GameObject)Instantiate(projectile.destroyEffect, other.transform.position, other.transform.rotation);
				effect.transform.parent = gameObject.transform;

				//projectile damage
				if(cockpit.frontShield >= projectile.damage)
				{
					cockpit.frontShield -= projectile.damage;

					//hit the shield
					Vector3 dir = other.transform.position - gameObject.transform.position;
					playerController.DoShieldHit(gameObject.transform.position, dir.normalized, 1f);
				}
				else
				{
					cockpit.frontArmor -= (projectile.damage - cockpit.frontShield);
					cockpit.frontShield = 0;
				}

				//player loses core, starts count-down on death anim
				if(!cockpit.isPlayerDead && cockpit.frontArmor <= 0)
				{
					playerController.CoreDamage = 0;
					playerController.isSlave = false;
					cockpit.isPlayerDead = true;
					cockpit.ship.collider.enabled = false;
				}
				// Flagged before KillMe so the projectile is known as spent.
				projectile.hitDetected = true;
				projectile.KillMe(false, Vector3.zero, 0);
			}
		}
	}
}
