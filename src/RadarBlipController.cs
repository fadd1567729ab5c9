/*
 * Places one ship's blip on the radar each frame. The ship's direction from the main camera,
 * projected on the camera's right and up axes and scaled, offsets the blip from the map centre.
 * Distance sets its size, and how far the ship lies in front of the camera blends its colour
 * between the faction's far and close shades.
 */
using UnityEngine;

public class RadarBlipController : MonoBehaviour {
	public Transform radarMapCenter;
	public GameObject ship;
	ShipController ShipInfo;
	public Texture normalBlip;
	public Texture targetedBlip;

	Color PSNClose = new Color(7, 108, 188)/255;
	Color PSNFar = new Color(10, 10, 20)/255;
	Color LSCClose = new Color(124, 198, 35)/255;
	Color LSCFar = new Color(0, 75, 24)/255;
	Color GCGClose = new Color(239, 156, 0)/255;
	Color GCGFar = new Color(74, 45, 13)/255;
	Color ALNClose = new Color(225, 0, 82)/255;
	Color ALNFar = new Color(20, 10, 20)/255;
	Color HZDClose = new Color(237, 78, 15)/255;
	Color HZDFar = new Color(94, 34, 10)/255;
	Color ASTClose = new Color(82, 68, 60)/255;
	Color ASTFar = new Color(34, 28, 27)/255;

	Color currentColor = new Color(0, 0, 0);
	
	public float radarMapXScale = 0.33f;
	public float radarMapYScale = 0.25f;
	
	// Use this for initialization
	void Start () {
		ShipInfo = (ShipController)ship.gameObject.GetComponent("ShipController");
	}
	
	// Update is called once per frame
	void Update () {
		//light up the blip based on what faction they are om the end
		if(!ship) {
			// Once the tracked ship is destroyed the blip destroys itself, before any of the
			// ship's fields are read.
			Destroy (gameObject);
			return;
		}

		Vector3 toObj = ship.transform.position - Camera.main.transform.position;

		float distance = toObj.magnitude;
		toObj.Normalize();
		float lateral = Vector3.Dot(toObj, Camera.main.transform.right);
		float vertical = Vector3.Dot(toObj, Camera.main.transform.up);
		
		transform.position = radarMapCenter.transform.position;
		transform.Translate(lateral*radarMapXScale, vertical*radarMapYScale, -0.0035f);

		// Maps 500 to 2000 units onto 0 to 1. At 1250 units distance is 0.5 and scaleSize is
		// 0.5+0.5*1.5=1.25. Closer than 500 gives 2, and beyond 2000 gives 0.5.
		distance = (distance - 500)/1500f;
		distance = distance < 0 ? 0 : distance;
		distance = distance > 1 ? 1 : distance;
		float scaleSize = 0.5f + (1f-distance)*1.5f;

		//scale blip based on distance
		if(ShipInfo.shipClass == ShipController.defineClass.SuperHeavy) {
			transform.localScale = new Vector3(scaleSize*3f, scaleSize*3f, scaleSize*3f);
		} else {
			transform.localScale = new Vector3(scaleSize, scaleSize, scaleSize);
		}

		//dot product for front of camera (not exact because radar is dist based, so subtle inaccuracies would be noticeable)
		float dotMul = ((Vector3.Dot(toObj, Camera.main.transform.forward) + 1)/2);

		// A faction not matched here keeps the previous frame's colour, which is black at first.
		if(ShipInfo.shipFaction == ShipController.defineFaction.Procyon) {
			currentColor = Color.Lerp(PSNFar, PSNClose, dotMul);
		} else if(ShipInfo.shipFaction == ShipController.defineFaction.Luyten) {
			currentColor = Color.Lerp(LSCFar, LSCClose, dotMul);
		} else if(ShipInfo.shipFaction == ShipController.defineFaction.Goldilocks) {
			currentColor = Color.Lerp(GCGFar, GCGClose, dotMul);
		} else if(ShipInfo.shipFaction == ShipController.defineFaction.Ctholtian) {
			currentColor = Color.Lerp(ALNFar, ALNClose, dotMul);
		}

		renderer.material.SetTexture ("_Texture", normalBlip);
		renderer.material.SetColor ("_Color", currentColor);
	}
}
