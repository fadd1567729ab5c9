/*
 * Picks an enemy ship as the player's target and keeps the target readout current. Start finds the
 * mission and radar managers by tag and takes the container whose child transforms are the
 * candidate ships. TargetNearestEnemy runs from two input buttons; it swaps the old and new
 * targets' radar blips and fills in the name, class and portrait. Update retargets when the
 * tracked ship is destroyed, writes the camera distance each frame, and resets the readout to N/A
 * when there is no target.
 */
using UnityEngine;
using System.Collections.Generic;


public class TargetManager : MonoBehaviour {

	public Transform currentTarget;
	public Transform centerDisplay;
	
	MissionManager missionManager;

	public Texture2D nullTexture;
	public List<Texture2D> targetTextures;
	
	public TextMesh id;
	public TextMesh type;
	public TextMesh distance;
	public GameObject targetDisplay;
	
	RadarManager radarManager;
	
	
	
	// v1.0 targeting vars.
	private Transform transformContainer;
	private AnimateTiledTexture animTexture;
	/// <summary>
	/// Controller of the current target, set by TargetNearestEnemy; Update reads it to notice that
	/// the target has been destroyed.
	/// </summary>
	private ShipController shipController;

	
	// Use this for initialization
	void Start () 
	{
		missionManager =(MissionManager)GameObject.FindGameObjectWithTag("MissionManager").GetComponent("MissionManager");
		radarManager = GameObject.FindGameObjectWithTag("RadarDisplay").GetComponent<RadarManager>();
		
		transformContainer = missionManager.transformsContainer;
		animTexture = (AnimateTiledTexture)targetDisplay.GetComponent("AnimateTiledTexture");
		
		animTexture.startupAnimation = "idle";
	}
	
	/// <summary>
	/// Targets the nearest enemy.
	/// </summary>
	/// <param name='toCrosshair'>
	/// To crosshair?
	/// </param>
	public void TargetNearestEnemy(bool toCrosshair)
	{
		Transform closestDistTransform = null;
		
		// Holds a squared distance in distance mode and a cosine in crosshair mode; because
		// closestDistTransform starts null, the first candidate sets it in either mode.
		float distToTarget = 0;
		Vector3 forward = Camera.main.transform.forward.normalized;
		
		if(currentTarget != null)
		{
			// The old target's highlighted blip is replaced with a plain one before the search, so
			// only one ship shows as targeted.
			shipController = currentTarget.GetComponent<ShipController>();
			
			if(shipController != null)
			{
				Destroy(shipController.radarBlip);
				radarManager.SpawnRadarBlip(currentTarget.gameObject, false);
			}
		}
		
		
		
		// Iterating a Transform visits its direct children, so only ships parented straight under
		// the container are candidates.
		foreach(Transform trans in transformContainer)
		{
			ShipController targetShipController = trans.GetComponent<ShipController>();
			
			if(targetShipController == null || targetShipController.isDestroyed)
				continue;
			
			if(toCrosshair == false)
			{
				// no crosshair angle, just distance play.
			
				Vector3 toTarget = trans.position - Camera.mainCamera.transform.position;
				// The squared length is enough for comparing and skips a square root: 10 and 20
				// units compare as 100 and 400.
				float sqrDistToTarget = toTarget.sqrMagnitude;
			
				if(closestDistTransform == null || sqrDistToTarget < distToTarget)
				{
					// commence faux tracking.
					distToTarget = sqrDistToTarget;
					closestDistTransform = trans;
				}
			}
			else
			{
				// crosshair angle.
				Vector3 toTarget = trans.position - Camera.main.transform.position;
				toTarget.Normalize();
			
				// A cosine, from 1 straight ahead to -1 behind, so larger is better here.
				float cosToTarget = Vector3.Dot(forward, toTarget);
			
				if(closestDistTransform == null || cosToTarget > distToTarget)
				{
					// commence faux tracking.
					distToTarget = cosToTarget;
					closestDistTransform = trans;
				}
			}
		}
		
		// Null when no live ship was found; Update then clears the readout.
		currentTarget = closestDistTransform;
		
		if(currentTarget != null)
		{
			shipController = currentTarget.GetComponent<ShipController>();
			
			if(shipController != null)
			{
				Destroy(shipController.radarBlip);
				radarManager.SpawnRadarBlip(currentTarget.gameObject, true);
			
				if(!string.IsNullOrEmpty(shipController.shipName))
				{
					id.text = shipController.shipName;
				}
				else
				{
					id.text = "Unknown";
				}
			
				if(shipController.shipClass == ShipController.defineClass.Bomber)
				{
					type.text = "Bomber";
				}
				else if(shipController.shipClass == ShipController.defineClass.Capital)
				{
					type.text = "Capital";
				}
				else if(shipController.shipClass == ShipController.defineClass.Corvette)
				{
					type.text = "Corvette";
				}
				else if(shipController.shipClass == ShipController.defineClass.Fighter)
				{
					type.text = "Fighter";
				}
				else if(shipController.shipClass == ShipController.defineClass.SuperHeavy)
				{
					type.text = "Super Heavy";
				}
				else
				{
					type.text = "Unknown";
				}
			
				animTexture.PlayAnim("cycle", AnimateTiledTexture.PlayMode.PlayAndLoop);
			
				// The portrait index follows the ship name, so targetTextures must hold at least
				// five entries. An unmatched name gets nullTexture and the idle animation instead
				// of cycle.
				if(shipController.shipName == "Dferhtas")
				{
					targetDisplay.renderer.material.mainTexture = targetTextures[3];
				}
				else if(shipController.shipName == "Eurhti")
				{
					targetDisplay.renderer.material.mainTexture = targetTextures[2];
				}
				else if(shipController.shipName == "Jurhta")
				{
					targetDisplay.renderer.material.mainTexture = targetTextures[1];
				}
				else if(shipController.shipName == "Kherhti")
				{
					targetDisplay.renderer.material.mainTexture = targetTextures[4];
				}
				else if(shipController.shipName == "Stralhta")
				{
					targetDisplay.renderer.material.mainTexture = targetTextures[0];
				}
				else
				{
					targetDisplay.renderer.material.mainTexture = nullTexture;
					animTexture.PlayAnim("idle", AnimateTiledTexture.PlayMode.PlayAndLoop);
				}
			}
		}
	}
	
	private void AnimationControl(float state, float damageQuadrant)
	{
		// Blanks the portrait once the init animation on this object has played 80% of its length;
		// Update runs this every frame.
		if(gameObject.animation["init"].normalizedTime >= 0.8f)
		{
			targetDisplay.renderer.material.mainTexture = nullTexture;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(cInput.GetButtonDown("Target Nearest Enemy") == true)
		{
			TargetNearestEnemy(false);
		}
		
		if(cInput.GetButtonDown("Target Nearest Enemy to Crosshair") == true)
		{
			TargetNearestEnemy(true);
		}
		
		if(currentTarget != null)
		{
			// Retargets by distance, not by crosshair, whichever mode picked the destroyed ship.
			if(shipController != null && shipController.isDestroyed == true)
			{
				
				Debug.Log("Target switched!");
				TargetNearestEnemy(false);
				
			}
				
			// Checked again because the retarget above can leave no target.
			if(currentTarget != null)
				distance.text = Vector3.Distance(currentTarget.transform.position, Camera.main.transform.position).ToString();
		}
		
		// The N/A test makes this reset run once each time the target is lost, rather than every
		// frame.
		if(currentTarget == null && distance.text != "N/A")
		{
			id.text = "N/A";
			type.text = "N/A";
			distance.text = "N/A";
			targetDisplay.renderer.material.mainTexture = nullTexture;
			currentTarget = null;
		}
		
		AnimationControl(0, 1);
	}
}
