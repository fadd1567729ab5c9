/*
 * Loads the named clip from Resources/SFX into this object's AudioSource and plays it with the set
 * volume, pitch and falloff. The object is destroyed once playback stops.
 */
using UnityEngine;

public class SFXSpawner : MonoBehaviour {
	
	public string clipToPlay;
	public bool loop;

	public float falloff = 150;
    public float volume = 0.5f;
    public float pitch = 1.0f;

	// Use this for initialization
	void Start () {

		AudioSource AudioPlayer = 
			(AudioSource)this.gameObject.GetComponent("AudioSource");
		
		AudioPlayer.clip = (AudioClip)Resources.Load("SFX/" + clipToPlay);
        AudioPlayer.volume = volume;
        AudioPlayer.pitch = pitch;
        
        
		AudioPlayer.maxDistance = falloff;
		// Attenuation starts at half the falloff distance, e.g. 75 of the default 150.
		AudioPlayer.minDistance = falloff/2;
		AudioPlayer.clip = (AudioClip)Resources.Load("SFX/" + clipToPlay);
		AudioPlayer.loop = loop;
		AudioPlayer.Play();



	}
	
	// Update is called once per frame
	void Update () {
	
		if (!audio.isPlaying) {
			Destroy(gameObject);
		}
		
		
	}
}
