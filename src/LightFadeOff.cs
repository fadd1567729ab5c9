using UnityEngine;

public class LightFadeOff : MonoBehaviour {
	
	public float  timeToFade;
	public Color fadeToColor;
	public bool  killOff;

	
	Light lightToFade;
	
	// Use this for initialization
	void Start () {
		lightToFade = (Light)gameObject.GetComponent("Light");
	}
	
	// Update is called once per frame
	void Update () {
		if(lightToFade.intensity > 0)
		{
			// timeToFade is a rate, not a duration: intensity drops by timeToFade per second, so 2
			// fades intensity 1 in half a second.
			lightToFade.intensity = lightToFade.intensity - (Time.deltaTime * timeToFade);
			lightToFade.color = Color.Lerp(lightToFade.color, fadeToColor, Mathf.Clamp01(Time.deltaTime * timeToFade * 4));
		} else {
			lightToFade.intensity = 0;
			// 'killOff' kills the light when the fade is complete
			if (killOff == true) {
				Destroy(gameObject);
			}
		}
	}
}
