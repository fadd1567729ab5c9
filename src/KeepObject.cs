/*
 * Keeps this component's GameObject alive across scene loads, from Awake onward.
 */
using UnityEngine;

public class KeepObject : MonoBehaviour {

	void Awake()	{
		DontDestroyOnLoad(transform.gameObject);
	}

}
