using UnityEngine;
using System.Collections.Generic;

public class MotionBlurredStars : MonoBehaviour {
	
	public int		starfieldSeed;
	public int 		numberOfStars; // total number of stars in starfield
	public float	starSizeMin; // minimum star size
	public float	starSizeMax; // maximum star size
	public Color	starColor; // base star color
	public float	randomColorAmt; // the amount by which each star's color varies from base color
	
	// holds the list of stars, so we can apply motion to them via script.
	private List<GameObject> starList;

	public GameObject starMesh; // provides the star mesh
	
	private Transform cameraMain;
	private GameObject star;
	private Vector3 oldScreenPos, newScreenPos;
	
	
	// Use this for initialization
	void Start () {
		
		cameraMain = Camera.main.transform;
		starList = new List<GameObject>();
		
		// build random starfield
		for (int i = 0; i < numberOfStars; i ++) {
		
			// Reseeding per star from starfieldSeed + i repeats each star's position, size and
			// color on every run. It also leaves the shared Random generator reseeded for later
			// code.
			Random.seed = starfieldSeed + i;
			// Stars sit on a sphere of radius 100 around this object, which Update keeps on the
			// camera.
			star = (GameObject)Instantiate(starMesh, Random.onUnitSphere * 100, Quaternion.identity);
	
			float tempScale = Random.Range(starSizeMin, starSizeMax);
			
			star.transform.localScale = new Vector3(tempScale,tempScale,tempScale);
			// Channels are only darkened from starColor, each by up to randomColorAmt.
			float tempR = starColor.r - Random.Range(0, randomColorAmt);
			float tempG = starColor.g - Random.Range(0, randomColorAmt);
			float tempB = starColor.b - Random.Range(0, randomColorAmt);
			Color tempColor = new Color(tempR, tempG, tempB, 1);
			star.renderer.material.SetColor("_TintColor", tempColor);
			// Stars face the camera only once, here at creation.
			star.gameObject.transform.LookAt(cameraMain, cameraMain.transform.up);
			// Parenting moves every star along with this object.
			star.transform.parent = gameObject.transform;
			starList.Add(star);
		
		}
	}


	// Update is called once per frame
	void Update () {
		
		// This script runs later in the script execution order than the camera script,
		// so the camera position is already set for this frame.
		gameObject.transform.position = cameraMain.transform.position;

		foreach (GameObject iStar in starList) {
			iStar.transform.RotateAroundLocal(iStar.transform.forward, 0);
		}

	}
}
