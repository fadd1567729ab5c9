using UnityEngine;

public class ButtonController : MonoBehaviour {

	public string ButtonLabel;
	public ParticleSystem buttonActivateFX;
	/// <summary>
	/// Whether or not this object has been pressed.
	/// </summary>
	public bool hasBeenPressed = false;

	GameObject displayCamera;
	TextMesh buttonText;
	AnimateTiledTexture ButtonAnim;

	// Use this for initialization
	void Start () {
		//initialize components
		displayCamera = GameObject.FindGameObjectWithTag("DisplayCamera");
		buttonText = gameObject.GetComponentInChildren<TextMesh>();
		buttonText.text = ButtonLabel;
		ButtonAnim = gameObject.GetComponent<AnimateTiledTexture>();
	}
	
	/// <summary>
	/// This method checks to see if the user has clicked on the 3d
	/// object this script is matched with and acts accordingly
	/// </summary>
	void DetectClick()
	{
		RaycastHit myRaycastHit;
		// The ray comes from the display camera, not the main camera.
		Ray myRay = displayCamera.camera.ScreenPointToRay(Input.mousePosition);
		// Only this button's collider is tested, so other objects in front never block it; range
		// is 1000.
		if (gameObject.collider.Raycast (myRay, out myRaycastHit, 1000.0f))
		{
			ButtonAnim.PlayAnim("hover", AnimateTiledTexture.PlayMode.PlayAndLoop);
			// A press counts on mouse release over the button; hasBeenPressed is never cleared
			// here.
			if (Input.GetMouseButtonUp(0)) {
				hasBeenPressed = true;
				Debug.Log ("Button Press Detected");
			}
		}
		else
		{
			ButtonAnim.PlayAnim("idle", AnimateTiledTexture.PlayMode.PlayAndLoop);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
		DetectClick();
	
	}
}
