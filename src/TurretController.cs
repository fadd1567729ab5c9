using UnityEngine;
using System.Collections.Generic;

public class TurretController : MonoBehaviour 
{
	public List<Texture2D> turretTextures;
	public int textureUsed;
	
	public GameObject barrel;
	
	// each turret has a set amount of swinging / pitching allowed.
	
	public float swingAngle;
	public float pitchAngle;

	// Use this for initialization
	void Start () 
	{
		// textureUsed has to be a valid index into turretTextures. The body and barrel share the
		// same texture.
		gameObject.renderer.material.mainTexture = turretTextures[textureUsed];
		barrel.renderer.material.mainTexture = turretTextures[textureUsed];
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
