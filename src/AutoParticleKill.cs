using UnityEngine;

// auto particle killer is a script for auto cleaning up particle systems and
// links, without having destroy them over time, or on damage.
public class AutoParticleKill : MonoBehaviour 
{
	private ParticleSystem main;
	private float lifetimer;
	void Start () 
	{
		// This needs a ParticleSystem on the same object.
		main = (ParticleSystem)this.gameObject.GetComponent("ParticleSystem");
		lifetimer = Time.time;
	}
	
	void Update () 
	{
		// check for if its dead (if its completely out of particles
		// and its not emitting more particles)
		if( !main.IsAlive() )
		{
			// destroys object
			Destroy(gameObject);
		}
		// check to see that theirs no particles left, and that its been the standard of
		// 1 second called "Lifetimer" since its existence
		if ( main.particleCount <= 0 && Time.time > ( lifetimer + 1 ) )
		{
			// if true, destroy object.
			Destroy(gameObject);
		}
	}
}
