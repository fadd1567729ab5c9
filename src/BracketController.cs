using UnityEngine;

public class BracketController : MonoBehaviour {
	
	TargetManager	targetManager;
	CockpitController cockpit;
	Animation 		bracketAnimation;
	
	ShipController	ship;
	float			shipSize;
	
	
	// Use this for initialization
	void Start () {
		targetManager = GameObject.FindGameObjectWithTag("TarComDisplay").GetComponent<TargetManager>();
		cockpit = (CockpitController)GameObject.FindGameObjectWithTag("Cockpit").GetComponent("CockpitController");
		bracketAnimation = (Animation)gameObject.GetComponent("Animation");
		bracketAnimation.animation.Play("scale");
	} // End Start
	
	
	// Update is called once per frame
	void Update () {
		// With no target, the bracket is parked at local z -1, behind center.
		if(!targetManager.currentTarget){
			if(gameObject.transform.localPosition.z != -1.0f)
				gameObject.transform.localPosition = new Vector3(0.0f,0.0f,-1.0f);
				}
		if(!targetManager.currentTarget){ //nothing to track without a target
			return;
		}
		
		// Read every frame, since the current target can change.
		ship = (ShipController)targetManager.currentTarget.GetComponent("ShipController");
		shipSize = ship.diameter;
		
		//get direction of ship relative to camera (which is always dead-center, so it works)
		Vector3 shipPos = targetManager.currentTarget.transform.position - Camera.main.transform.position;
		float	dist = shipPos.magnitude;
		shipPos.Normalize();
		
		//calculate XY position of bracket - fortunately it's relative to the cockpit, so we don't have to calculate that too
		float posX = Vector3.Dot(shipPos, Camera.main.transform.right);
		float posY = Vector3.Dot(shipPos, Camera.main.transform.up);
		
		//calculate Z position of bracket - throw bracket behind center when object is behind us
		float posZ;
		// Maps the forward dot from -1..1 to 0..1; below 0.5 means the target is behind the
		// camera.
		float dot = (Vector3.Dot(shipPos, Camera.main.transform.forward) + 1) / 2;
		dot = (dot < 0) ? 0 : dot;
		dot = (dot > 1) ? 1 : dot;
		
		//calc. animation frame
		dist /= 1500 - shipSize * 100;
		dist = (dist < 0) ? 0 : dist;
		dist = (dist > 1) ? 1 : dist;
		float aniFrame = 1 - dist;
		
	
		
		if(dot < 0.5f)
			posZ = -1;
		else
			posZ = 0;
		
		//this gets the position of the cockpit, which can change
		float cX = cockpit.cockpitRoot.transform.localPosition.x;
	  	float cY = cockpit.cockpitRoot.transform.localPosition.y;
		
		//we need to scale our values and add them to the player's camera position
		Vector3 bracketPosition = new Vector3(posX*-4.5f+cX, posY*4+-cY, posZ);
		
		// The scale clip is scrubbed by distance instead of played over time.
		bracketAnimation["scale"].normalizedTime = aniFrame;
		gameObject.transform.localPosition = bracketPosition;
		
	} // End Update
} // End Main Class
