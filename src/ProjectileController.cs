using UnityEngine;

public class ProjectileController : MonoBehaviour
{

	public enum ProjectileType { Bolt, Beam, Missile, Special };
	public ProjectileType projectileType = ProjectileType.Bolt;
	
	public float BeamDuration;
	public GameObject Beam;
	public GameObject BeamFlash;
	public CapsuleCollider BeamCollision;
	public float BeamLength = 0;
	
	public float velocity;
	public float range;
	public float damage;
	public float shieldhulldist;
	
	public GameObject destroyEffect;
	public GameObject missileTrail;
	float dist = 0;
	
	public bool hitDetected = false;
	public LayerMask layerMask;
	public Transform targetToSeek;
	public int firingShipID;
	Vector3 pointToSeek;
	public float skinWidth = 1f;
	private float minimumExtent;
	private float partialExtent;
	private float sqrMinimumExtent;
	private Vector3 previousPosition;
	private Rigidbody myRigidbody;
	float trueVelocity;
	public float startVelocity = 0;
	private ShipController huntedShip;
	ParticleSystem[] subParticles;
	GameObject Trail;
	GameObject HitEffect;
	
	AnimateTiledTexture BeamAnimation;
	AnimateTiledTexture FlashAnimation;
	bool BeamEngaged;
	bool BeamDone;
	LayerMask ignoreMask = ~(1 << 12 |1 << 13);
	bool fireEngine = false;
	float turnRate = 0;
	float beamLife = 0;
	float beamLength = 0;
	
	void Awake()
	{
		if(projectileType == ProjectileType.Bolt || projectileType == ProjectileType.Missile)
		{
			myRigidbody = rigidbody;
			previousPosition = myRigidbody.position;

			// The smallest bounds half-axis is the step size below which the swept raycast is
			// skipped.
			minimumExtent = Mathf.Min(Mathf.Min(collider.bounds.extents.x, collider.bounds.extents.y), collider.bounds.extents.z);
			// With the default skinWidth of 1 this is 0, so a hit places the projectile exactly at
			// the hit point.
			partialExtent = minimumExtent * (1.0f - skinWidth);
			sqrMinimumExtent = minimumExtent * minimumExtent;
		
			gameObject.transform.RotateAroundLocal(gameObject.transform.forward, Random.Range(0f, 360f));
			
			// Missiles and bolts start at a sixth of their full velocity on top of startVelocity.
			startVelocity = startVelocity + (velocity/6);
			trueVelocity = startVelocity;
			
			subParticles = gameObject.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem subPS in subParticles)
			{
				// Engine particles stay off until the missile has flown far enough to ignite.
				subPS.Stop();
			}
			
			//get the hunted ship object
			if(targetToSeek) {
				huntedShip = targetToSeek.gameObject.GetComponent<ShipController>();
			}
		}
		
		if(projectileType == ProjectileType.Beam)
		{
			BeamCollision.height = range;
			BeamCollision.center = new Vector3(0 , range/2, 0);
			
			BeamAnimation = (AnimateTiledTexture)Beam.GetComponent("AnimateTiledTexture");
			FlashAnimation = (AnimateTiledTexture)BeamFlash.GetComponent("AnimateTiledTexture");
			
			Beam.transform.localScale = new Vector3(1, 1, range);
			beamLife = BeamDuration;
			BeamEngaged = true;
		}
	}
	
	void Update ()
	{
		//get the point we are to seek
		if(targetToSeek) {
			//if we cannot find the component again for some reason (i.e. after a level change), find it again
			if(!huntedShip) {
				huntedShip = targetToSeek.gameObject.GetComponent<ShipController>();
			}
			
			//set the seek point to the prediction... if there is too much distance between us and the target, then we go to the target directly, because a shift in your movement very close to the target could send your aim way off
			pointToSeek = targetToSeek.position;
			// Beyond 150 units the aim point is jittered by up to 200 units; close in only by 5,
			// so far-off missiles wander before homing.
			if((gameObject.transform.position - pointToSeek).magnitude > 150f)
				pointToSeek = targetToSeek.position + Random.onUnitSphere * 200f;
			else
				pointToSeek = targetToSeek.position + Random.onUnitSphere * 5f;
		} else {
			// Without a target the aim point is a random spot up to 300 units away, re-rolled
			// every frame.
			pointToSeek = gameObject.transform.position + Random.onUnitSphere*300f;
		}
		
		if(projectileType == ProjectileType.Bolt)
		{
			// Distance is tallied from full velocity, not the missile's actual speed, so range is
			// reached on a fixed time.
			dist += velocity * Time.deltaTime;	//calc distance
			if(dist >= range)
			{
				KillMe(false, Vector3.zero, 0);
			}
		}
		
		
		//set up missile
		if(projectileType == ProjectileType.Missile)
		{
			dist += velocity * Time.deltaTime;	//calc distance
			if(dist >= range)	//if past target, kill missile (no boom)
			{
				KillMe(true, Vector3.zero, 0);
			}
			
			//after a certain amount of distance covered, missile fires its engine
			if(dist > 110)
			{
				fireEngine = true;
				foreach (ParticleSystem subPS in subParticles)
				{
					subPS.Play();
					
					//check if we've already got the trail
					if(!Trail) {
						Trail = (GameObject)Instantiate(missileTrail, gameObject.transform.position, gameObject.transform.rotation);
						Trail.transform.parent = gameObject.transform;
					}
				}
			}
		}
	}
	
	public void KillMe(bool withHitEffect, Vector3 hitObjectDirection, float hitObjectSpeed)
	{
		// Re-fetched because children may have been added since Awake.
		subParticles = gameObject.GetComponentsInChildren<ParticleSystem>();
		
		//set up missile
		if(projectileType == ProjectileType.Missile)
		{
			//time delay
			if(Trail) {
				Trail.transform.parent = null;
			}
			
			foreach (ParticleSystem subPS in subParticles)
			{
				// Particles are unparented so they linger after the missile is destroyed; only
				// EngineFlare is removed at once.
				subPS.gameObject.transform.parent = null;
				subPS.loop = false;
				
				if(subPS.gameObject.name == "EngineFlare")
				{
					Destroy(subPS.gameObject);
				}
			}
			
			if(withHitEffect)
			{
				HitEffect = (GameObject)Instantiate(destroyEffect, transform.position, transform.rotation);
				
				InheritMotion hit = HitEffect.GetComponent<InheritMotion>();
				if(hit) {
					hit.direction = hitObjectDirection;
					hit.speed = hitObjectSpeed;
					hit.falloffTime = 2f;
				}
			}
			
			//delete it this frame
			Destroy(gameObject);
		}
		
		//bullet
		if(projectileType == ProjectileType.Bolt)
		{
			Destroy(gameObject);
		}
	}
	
	/*******************

	FixedUpdate - Moves the projectile

	*******************/
	void FixedUpdate ()
	{
		//bullets move at constant speed
		if(projectileType == ProjectileType.Bolt)
		{
			//projectile position update - basic method
			transform.rigidbody.position += transform.forward * velocity * Time.deltaTime;
		}
		
		//for missiles
		if(projectileType == ProjectileType.Missile)
		{
			//git ready for turn rate calcs
			float missileTurnLimit = 2 + Mathf.Clamp01(150/velocity);
			
			//accelerate slowly missile at first
			if(fireEngine)
			{
				//check if we're close to enemy, then kick it up a bit, but not to fast so it overshoots!
				if((gameObject.transform.position - pointToSeek).magnitude < 90 && !huntedShip.isDestroyed)
					trueVelocity = Mathf.Lerp(trueVelocity, velocity * huntedShip.throttle * 0.5f, Time.deltaTime * 2f);
				else //otherwise, go full speed
					trueVelocity = Mathf.Lerp(trueVelocity, velocity, Time.deltaTime * 1f);
			}
			else
			{
				trueVelocity = Mathf.Lerp(trueVelocity, startVelocity, Time.deltaTime * 1f);
			}
			
			Quaternion rotation = Quaternion.LookRotation(pointToSeek - transform.position);
			if(fireEngine)
			{
				//slow rotation when homed in
				if((gameObject.transform.position - pointToSeek).magnitude < 40)
					turnRate = Mathf.Lerp(turnRate, 3f, Time.deltaTime);
				else
					turnRate = Mathf.Lerp(turnRate, 1f, Time.deltaTime / 4f);
				
				transform.rigidbody.MoveRotation(Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * missileTurnLimit * turnRate));
			}
			
			//position update
			transform.rigidbody.position += transform.forward * trueVelocity * Time.deltaTime;
		}
		
		//for beam
		if(projectileType == ProjectileType.Beam)
		{
			if(BeamEngaged)
			{
				beamLife -= Time.fixedDeltaTime;
				RaycastHit hit;
				// Beam length is cut to the first hit, ignoring layers 12 and 13.
				if (Physics.Linecast (gameObject.transform.position, gameObject.transform.position + gameObject.transform.forward * range, out hit, ignoreMask))
				{
					beamLength = hit.distance;
				}
				else
				{
					
					beamLength = range;
				}
				Beam.transform.localScale = new Vector3(1, 1, beamLength);
				BeamCollision.height = beamLength;
				BeamCollision.center = new Vector3(0 , beamLength/2, 0);
			}
			
			//if beam is dead, then play off animations
			if(BeamEngaged && beamLife <= 0 && !BeamDone)
			{
				// Played once, on the physics step the beam life ends.
				BeamAnimation.PlayAnim("disappate", AnimateTiledTexture.PlayMode.Play);
				FlashAnimation.PlayAnim("disappate", AnimateTiledTexture.PlayMode.Play);
				gameObject.transform.parent = null;
				BeamDone = true;
			}
			
			//once the beam is done, then cleanup all objects
			if(BeamAnimation.isDone && BeamEngaged && beamLife <= 0)
			{
				Destroy(gameObject);
			}
		}

		//do raycast to determine if projectile will hit stuff...
		if(projectileType != ProjectileType.Beam)
		{
			Vector3 movementThisStep = myRigidbody.position - previousPosition;
			float movementSqrMagnitude = movementThisStep.sqrMagnitude;
			
			// Raycasts only when this step moved farther than the smallest extent, to catch hits
			// the collider would tunnel through.
			if(movementSqrMagnitude > sqrMinimumExtent)
			{
				float movementMagnitude = Mathf.Sqrt(movementSqrMagnitude);
				RaycastHit hitInfo;
				
				if(Physics.Raycast(previousPosition, movementThisStep, out hitInfo, movementMagnitude, layerMask.value))
				{
					// Pulls the projectile back onto the hit point along its path so the collision
					// registers next step.
					myRigidbody.position = hitInfo.point - (movementThisStep/movementMagnitude)*partialExtent;
				}
			}
			previousPosition = myRigidbody.position;
		}
	}
}
