using UnityEngine;

public class InheritMotion : MonoBehaviour {
	
	public float		speed;
	public float		falloffTime;
	private float		refFalloff;
	private float		falloff=1.0f;
	
	public Vector3 direction = new Vector3(0,0,0);
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Falloff eases from 1 toward 0 over about falloffTime seconds; below 0.01 it snaps to 0
		// and the drift stops.
		if (falloff>0.01f) {
			falloff = Mathf.SmoothDamp(falloff,0.0f,ref refFalloff,falloffTime);
		} else {
			falloff=0.0f;	
		}
		gameObject.transform.position += direction*speed*falloff*Time.deltaTime;
		
	}
}
