using UnityEngine;

// Scrolls the offset of a texture over time, to emulate a flow of lava or water
public class AnimatedUVs : MonoBehaviour 
{
	public float scrollSpeed = 0.8f;
	public bool affectAll;	// animate the shared material (every object using it)?

	void Start() 
	{
	}

	void Update() 
	{
		// The offset comes from level time rather than a per-frame sum, so speed does not depend
		// on frame rate.
		float offsetY = Time.timeSinceLevelLoad * scrollSpeed;
		
		if( affectAll )
		{
			renderer.sharedMaterial.mainTextureOffset = new Vector2(0, offsetY);
		}
		else
		{
			renderer.material.mainTextureOffset = new Vector2(0, offsetY);
		}
	}
	
	void OnDestroy() 
	{
		if (renderer != null)
		{
			var mat = affectAll ? renderer.sharedMaterial : renderer.materials[0];
			
			// This resets the offset so a shared material does not keep the scrolled value.
			mat.SetTextureOffset("_MainTex", Vector2.zero);
		}
	}
}
