using UnityEngine;

// this script turns the object to face the same way as the camera,
// aligned to the camera's up vector.
public class CameraFacingBillboard : MonoBehaviour
{
    void Update()
    {
		// This aims +Z opposite the camera's forward, so every billboard shares one orientation.
		transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.back, Camera.main.transform.rotation * Vector3.up);
    }
}
