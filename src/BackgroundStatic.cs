using UnityEngine;

//Keeps the 3D star cubes centred on the camera to prevent parallax
public class BackgroundStatic : MonoBehaviour 
{
	void Start () 
	{
	
	}
	
	void Update () 
	{
		// Only position is copied, so the stars turn into view but never get nearer.
		transform.position = Camera.main.transform.position;
	}
}
