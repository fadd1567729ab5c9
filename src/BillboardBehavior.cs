using UnityEngine;

// this script uses a more advanced system to make billboards face the camera.
// it makes the +Z axis of the object point towards the camera, using the
// camera's up vector, so the billboard follows the camera when it rolls.
public class BillboardBehavior : MonoBehaviour {

	// Update is called once per frame
	void Update () 
	{
		//this game object LOOKS at our camera, and makes it Z axis point towards it.
		transform.LookAt(Camera.main.transform.position, Camera.main.transform.up);
	}
}
