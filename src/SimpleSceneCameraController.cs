using UnityEngine;
using System.Collections.Generic;

public class SimpleSceneCameraController : MonoBehaviour
{
	private List<Transform> angles;
	private float timer;
	private int currentAngleIndex;
	
	private void Start()
	{
		// Set up the list to hold camera angles
		angles = new List<Transform>();
		
		// Get our set list. We need to set this up in the editor.
		Transform cameraSet = GameObject.Find("Scene Camera Angle List").transform;
		
		// The camera angles are the direct children of that object, in hierarchy order.
		for (int i = 0; i < cameraSet.GetChildCount(); i++)
		{
			angles.Add(cameraSet.GetChild(i));
		}
	}
	
	private void Update()
	{	
		// The timer starts at 0, so an angle is chosen on the first frame. Each angle is then held
		// for about 4 seconds.
		if (timer <= 0)
		{
			int newAngleIndex;
			
			// We need to pick a new angle. We want to repeat angles as rarely as possible
			do {
				// The upper bound of the int Range is exclusive. The loop rerolls until it gets an
				// angle different from the current one, unless only one angle exists.
				newAngleIndex = Random.Range(0, angles.Count);	
			} while(newAngleIndex == currentAngleIndex && angles.Count > 1);
			
			// Set our angle to the right one
			currentAngleIndex = newAngleIndex;
			
			// Move our camera to the new angle
			transform.position = angles[currentAngleIndex].transform.position;
			transform.rotation = angles[currentAngleIndex].transform.rotation;
			
			// Reset our timer
			timer = 4f;
		}
		else
		{
			timer -= Time.deltaTime;
		}
	}
}
