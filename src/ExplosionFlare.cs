/*
 * Adds a lens flare to an object with a Light and scales it by the light's fading intensity,
 * camera distance and line of sight. Start creates the LensFlare and records the starting
 * intensity as the reference brightness. LateUpdate then smooths the flare toward its targets and,
 * every third frame, linecasts from the camera to set an occlusion target of 0 or 1. Flare and
 * script are removed once intensity drops below 0.001.
 */
using UnityEngine;

public class ExplosionFlare : MonoBehaviour
{
	
	public Flare flareToUse;
	Light sourceLight;
	LightFadeOff sourceFade;
	LensFlare flare;
	float brightness;
	public float occludeSpeed = 0.2f;
	float smoothFade = 1;
	float fadeMultiplier = 1;
	float smoothMulti = 1;

	float curVel;
	float curMulti;
	Vector3 heading = new Vector3(1, 1, 1);
	float dist = 1;
	/// <summary>
	/// Inverting the two bits makes linecasts hit every layer except 12 and 13.
	/// </summary>
	LayerMask ignoreMask = ~( (1 << 12) | (1 << 13) );
	
	int frameCounter;
	int randomCalc;
	float angleBetween;
	
	void Start ()
	{
		sourceLight = this.gameObject.GetComponent<Light>();
		sourceFade = this.gameObject.GetComponent<LightFadeOff>();
		flare = this.gameObject.AddComponent<LensFlare>();
		// Later ratios intensity / brightness start at 1 and shrink as the light fades.
		brightness = sourceLight.intensity;
		flare.flare = flareToUse;
		flare.brightness = brightness;
		flare.color = sourceLight.color;
		fadeMultiplier = 1;
		heading = this.gameObject.transform.position - Camera.main.transform.position;
		dist = heading.magnitude;	
	}

	void LateUpdate ()
	{
		// this might look odd, but this script does things extremely quickly
		// and it was making the flare drop too fast, so i needed it to wait until it got really dim
		// hence the incredibly low bright percentage at which it deletes.
		if (!sourceLight || sourceLight.intensity * 10 < 0.01f) 
		{
			//destroy the flare and the script
			Destroy(flare);
			Destroy(this);
		}
		
		// The integer Random.Range excludes its upper bound, so heading and angle refresh on
		// frames divisible by 2, 3 or 4.
		randomCalc = Random.Range(2, 5);
		if (frameCounter % randomCalc == 0)
		{
			heading = this.gameObject.transform.position - Camera.main.transform.position;
			angleBetween = Vector3.Angle(Camera.main.transform.forward, heading);
		}
		
		// Outside 50 degrees of the camera's forward direction the flare keeps its last values.
		if (angleBetween < 50)
		{
			if (sourceLight && smoothMulti != sourceLight.intensity / brightness)
			{
				smoothMulti = Mathf.SmoothDamp(smoothMulti, 
					sourceLight.intensity * 10 / brightness, 
					ref curMulti, Time.deltaTime * occludeSpeed * 15);
			}
			if (smoothFade != fadeMultiplier)
			{
				smoothFade = Mathf.SmoothDamp(smoothFade, 
					fadeMultiplier, 
					ref curVel, 
					Time.deltaTime * occludeSpeed * 15);
			}
			if (sourceLight)
			{
				flare.color = new Color(sourceLight.color.r, 
					sourceLight.color.g, 
					sourceLight.color.b, 
					sourceLight.color.a) * (sourceLight.intensity / brightness) / 4;
			}
			// Example: brightness 2 at dist 100 with smoothFade 1 gives 2 / 100 * 200 = 4.
			flare.brightness = brightness / dist * 200 * smoothFade;
		}	
		if (frameCounter % 3 == 0 && angleBetween < 50)
		{
			if (smoothMulti >= 0.02F)
			{
				RaycastHit hit;
				if (Physics.Linecast(Camera.main.transform.position, this.gameObject.transform.position, out hit, ignoreMask))
				{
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
