/*
 * Hides the system cursor and fades in from black. Each frame it maps the mouse to -1..1, places a
 * 3D cursor there and eases this object toward it.
 */
using UnityEngine;

public class RaceSelect : MonoBehaviour 
{	
	public Camera displayCamera;
	public Texture2D[] raceSelectButtonTextures;
	
	public GameObject mMCursor;
	
	public float xAmount = 2.0f;
	public float yAmount = 1.0f;
	public float skewAmount = 20.0f;
	public float flashRate = 5.0f;
	
	private float xMove;
	private float yMove;
	
	void Start () 
	{			
		Screen.showCursor = false;
		CameraFade.StartAlphaFade(Color.black, true, 4.0f, 0.5f);
	}
	
	void Update () 
	{
		float xPos = Input.mousePosition.x / Screen.width * 2 - 1;
		float yPos = Input.mousePosition.y / Screen.height * 2 - 1;
		mMCursor.transform.localPosition = new Vector3(xPos/2.1f, yPos/3.35f, 0.5f);

		float xVel = 0;
		float yVel = 0;
		
		// The velocity refs restart at zero every frame, so each SmoothDamp call eases from rest
		// toward the mouse with a 0.1 s smoothing time.
		xMove = Mathf.SmoothDamp(xMove, xPos, ref xVel, 0.1f);
		yMove = Mathf.SmoothDamp(yMove, yPos, ref yVel, 0.1f);
		
		// At the defaults the object moves up to 2 units sideways and 1 unit vertically.
		transform.position = new Vector3(xMove * xAmount, yMove * yAmount, 0);
 	}
}
