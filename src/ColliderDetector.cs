using UnityEngine;

// script for logging collisions with the cockpit.
public class ColliderDetector : MonoBehaviour 
{
	
	void Start () 
	{
	}
	
	/// <summary>
	/// Unity only calls this when a Rigidbody is involved in the contact.
	/// </summary>
	void OnCollisionEnter(Collision other) 
	{
		Debug.Log("" + other.gameObject.name + " Has collided with the cockpit!");
	}
	void Update () 
	{
	}
}
