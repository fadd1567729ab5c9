using UnityEngine;

public class ShieldControl : MonoBehaviour {
	
	AnimateTiledTexture shieldAnimation;
	public bool isDone;
	
	// Use this for initialization
	void Start () {

		shieldAnimation = (AnimateTiledTexture)this.gameObject.GetComponent("AnimateTiledTexture");
		isDone = false;

	}
	
	// Update is called once per frame
	void Update () {
		
		if(shieldAnimation.isDone)
			isDone = true;
	}
	
	/// <summary>
	/// Destroying in LateUpdate lets other scripts still read isDone during this frame's Update.
	/// </summary>
	void LateUpdate () {
		if(isDone){ 
			Destroy(gameObject);
		}
	}
}
