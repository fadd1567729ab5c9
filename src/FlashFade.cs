/*
 * Shows a white flash drawn in render queue 6000, then fades every colour channel by 4 per second,
 * reaching zero after 0.25 seconds, and destroys the object.
 */
using UnityEngine;

// flash script for making sure things die over time.
public class FlashFade : MonoBehaviour 
{
	private float alpha;
	void Start () 
	{
		alpha = 1;
		Color color = new Color(1, 1, 1, alpha);
		gameObject.renderer.material.color = color;
		gameObject.renderer.material.renderQueue = 6000;
	}
	
	void Update () 
	{
		if ( alpha > 0 )
		{
			alpha = alpha - Time.deltaTime * 4;
			Color color = new Color(alpha, alpha, alpha, alpha);
			gameObject.renderer.material.color = color;
		}
		else 
		{
			Destroy(gameObject);
		}
	}
}
