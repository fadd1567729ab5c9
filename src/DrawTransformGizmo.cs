using UnityEngine;

// guizmos to draw directions of objects we place in the editor.
// it puts all the guizmos in the correct locations where the gun 
// would fire out.
public class DrawTransformGizmo : MonoBehaviour {

	/// <summary>
	/// This runs in the editor for every object, not only selected ones. Lines are 5 units long.
	/// The larger forward sphere marks the firing direction.
	/// </summary>
	void OnDrawGizmos () 
	{
		Gizmos.color = Color.blue; 
		Gizmos.DrawLine(transform.position, transform.position + transform.forward * 5 );
		Gizmos.DrawSphere(transform.position + transform.forward * 5, 0.7F);
		Gizmos.color = Color.red; 
		Gizmos.DrawLine(transform.position, transform.position + transform.right * 5 );
		Gizmos.DrawSphere(transform.position + transform.right * 5, 0.3F);
		Gizmos.color = Color.green; 
		Gizmos.DrawLine(transform.position, transform.position + transform.up * 5 );
		Gizmos.DrawSphere(transform.position + transform.up * 5, 0.3F);
	}
}
