/*
 * Scales an existing LensFlare by flareBrightness, camera distance, a smoothed flareMultiplier and
 * a smoothed occlusion fade. This uses the same staggered heading refresh, 50-degree view cone and
 * every-third-frame linecast as the light-driven flare.
 */
using UnityEngine;

public class FlareDistanceScale : MonoBehaviour
{
	
	public Flare flareDisplay;
	public float flareBrightness;
	LensFlare flare;
	public float occludeSpeed = 0.2f;
	public float flareMultiplier = 1;
	float smoothFade = 1;
	float fadeMultiplier = 1;
	float smoothMulti = 1;

	float curVel;
	float curMulti;
	Vector3 heading = new Vector3(1, 1, 1);
	float dist = 1;

	/// <summary>
	/// Linecasts ignore layers 12 and 13 only.
	/// </summary>
	LayerMask ignoreMask = ~( (1 << 12) | (1 << 13) );
	public bool Log;//for finding issues.
	
	
	int frameCounter;
	int randomCalc;
	float angleBetween;
	
	void Start ()
	{
		flare = this.gameObject.GetComponent<LensFlare>();
		fadeMultiplier = 1;
		heading = this.gameObject.transform.position - Camera.main.transform.position;
		dist = heading.magnitude;	
	}

	void LateUpdate ()
	{
		randomCalc = Random.Range(2, 5);
		if (frameCounter % randomCalc == 0)
		{
			heading = this.gameObject.transform.position - Camera.main.transform.position;
			angleBetween = Vector3.Angle(Camera.main.transform.forward, heading);
		}
		
		if (angleBetween < 50)
		{
			if (smoothMulti != flareMultiplier)
			{
				smoothMulti = Mathf.SmoothDamp(smoothMulti, 
					flareMultiplier, 
					ref curMulti, 
					Time.deltaTime * occludeSpeed * 15);
			}
			if (smoothFade != fadeMultiplier)
			{
				smoothFade = Mathf.SmoothDamp(smoothFade, 
					fadeMultiplier, 
					ref curVel, 
					Time.deltaTime * occludeSpeed * 15);
			}
			// Example: flareBrightness 1, dist 50, both smoothed values 1 gives 1 / 50 * 200 = 4.
			flare.brightness = flareBrightness / dist * 200 * smoothFade * smoothMulti;
		}	
		if (frameCounter % 3 == 0)
		{
			if (flareDisplay)
			{// sets flare to the flare display
				// Reassigning every third frame lets a change to flareDisplay take effect while
				// running.
				flare.flare = flareDisplay;
			}
			
			// Skipping the linecast when smoothMulti is near zero leaves fadeMultiplier and dist
			// unchanged.
			if (angleBetween < 50 && smoothMulti >= 0.02F )
			{
				RaycastHit hit;
				if (Physics.Linecast(Camera.main.transform.position, this.gameObject.transform.position, out hit, ignoreMask))
				{//for explosions for example
					fadeMultiplier = 0;
				} 
				else 
				{
					fadeMultiplier = 1;
					dist = heading.magnitude;
				}
			}
		}
		frameCounter ++;
	}
}
