using UnityEngine;
using System.Collections.Generic;

public class MusicManager : MonoBehaviour {
	public List<AudioClip> layers;
	public float fadeSpeed = 0.5f;

	/// <summary>
	/// Static so SetIntensity can be called without an instance; Start clears out the sources of
	/// an earlier level.
	/// </summary>
	private static List<AudioSource> sources = new List<AudioSource>();
	static int intensityLevel = 0;

	void fadeIn(int layer, float speed) {
		// Volume is clamped to 100 here, but Unity clamps AudioSource volume to 0..1 anyway, so
		// full volume is reached at 1.
		if(sources[layer].volume < 100) {
			sources[layer].volume += speed;

			if(sources[layer].volume > 100) {
				sources[layer].volume = 100;
			}
		}
	}

	void fadeOut(int layer, float speed) {
		if(sources[layer].volume > 0) {
			sources[layer].volume -= speed;

			if(sources[layer].volume < 0) {
				sources[layer].volume = 0;
			}
		}
	}

	// Use this for initialization
	void Start () {
	    //initialize the layers to silence
	    sources.Clear();
	    foreach(AudioClip layer in layers) {
	    	sources.Add(gameObject.AddComponent<AudioSource>());	//add a new source
	    	int s = sources.Count-1;

	    	sources[s].clip = layer;
	    	sources[s].loop = true;
	    	sources[s].volume = 0;
	    	sources[s].Play();
	    }
	}

	public static void SetIntensity(int intensity) {
		intensityLevel = intensity;
	}

	// Update is called once per frame
	void Update () {
		// Intensities 1 and 2 both fade in layer 1; layer 2 is only ever faded out. Needs at least
		// three clips in layers.
		if(intensityLevel == 0) {
			fadeIn(0, Time.deltaTime*fadeSpeed);
			fadeOut(1, Time.deltaTime*fadeSpeed);
			fadeOut(2, Time.deltaTime*fadeSpeed);
		}
		else {
			fadeOut(0, Time.deltaTime*fadeSpeed);
			fadeIn(1, Time.deltaTime*fadeSpeed);
			fadeOut(2, Time.deltaTime*fadeSpeed);
		}
	}
}
