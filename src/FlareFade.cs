using UnityEngine;

public class FlareFade : MonoBehaviour {

	LensFlare flare;
	float initialBrightness;
	public float fadeSpeed = 2.0f;
	public bool isDirectional;
	// Use this for initialization
	void Start () 
	{
		flare = this.gameObject.GetComponent<LensFlare>();
		initialBrightness = this.flare.brightness;
	}
	
	private void FixedUpdate () //fade the flare
	{
		//Direction and position to check flare against
		Vector3 posToCheck = Camera.main.transform.position;
		// A directional flare is tested along its backward axis rather than toward its position.
		Vector3 dirToCheck = -gameObject.transform.forward;
		float distToCheck = float.PositiveInfinity;
		
		if (! isDirectional)//check towards the flare itself.
		{
			dirToCheck = Vector3.Normalize(gameObject.transform.position - Camera.main.transform.position);
			distToCheck = Vector3.Distance(gameObject.transform.position, posToCheck);
		}
		
		float maxBrightness = initialBrightness;//max brightness of the flare
		
		// Any hit on a non-weapon layer between the camera and the flare (along the whole ray for a
		// directional one) drops the target to zero.
		if(Physics.Raycast(posToCheck, dirToCheck, distToCheck, ~LayerUtil.WeaponsMask))//whatever object is in the way of the sun, and flare
		{
			maxBrightness = 0.0f;
		}
			
		// In FixedUpdate deltaTime is the fixed step, so fadeSpeed 2 at 0.02 s gives 8 per step.
		float fadeStep = fadeSpeed * 200.0f * Time.deltaTime;
		
		flare.brightness = Mathf.MoveTowards(flare.brightness, maxBrightness, fadeStep);

	}
}
