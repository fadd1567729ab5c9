using UnityEngine;
using System.Collections.Generic;

public class AudioController : MonoBehaviour 
{	// audio controller.  just used for debris so that sfx that continue
	// after the object is destroyed still play out to completion before
	// also destroying the sfx.
	public bool killWhenFinished = true;
	public List<AudioClip> clips;
	public float volume;
	public float randomPitch;
	public float basePitch;
	private AudioSource sfx;
	
	void Start () 
	{
		// This needs an AudioSource on the same object. With an empty clips list, the source keeps
		// its own clip.
		sfx = (AudioSource) gameObject.GetComponent("AudioSource");
		if ( clips.Count > 0 )
		{
			sfx.clip = clips[Random.Range(0, clips.Count)];
		}
		sfx.volume = volume;
		// Pitch is uniform in basePitch ± randomPitch, e.g. 1 ± 0.1 gives 0.9 to 1.1.
		sfx.pitch = Random.Range(basePitch-randomPitch, basePitch+randomPitch);
		sfx.Play();
	}
	
	void Update () 
	{
	}
}
