/*
 * Pans this object and a cursor object with the mouse on a selection screen: the pointer is mapped
 * to -1..1 per axis, eased, then scaled by xAmount and yAmount. Start hides the system cursor and
 * fades the screen in from black.
 */
using UnityEngine;

public class AlienShipSelect : MonoBehaviour {

	public float skewAmount = 20.0f;
	
	public float xAmount = 2.0f;
	public float yAmount = 1.0f;
	
	public float flashRate = 5.0f;
	
	public Camera displayCamera;
	
	public Texture2D[] raceSelectButtonTextures;
	
	private float xMove;
	private float yMove;
	
	public GameObject mMCursor;
	
	// Use this for initialization
	void Start () 
	{
		Screen.showCursor = false;
		CameraFade.StartAlphaFade( Color.black, true, 4, 0.5f);
	}
	
	// Update is called once per frame
	void Update () 
	{
		// At three quarters of the screen width this gives 0.75 * 2 - 1 = 0.5; the clamp covers a
		// pointer outside the window.
		float horiz = Mathf.Clamp(((Input.mousePosition.x / Screen.width) * 2.0f) - 1.0f, -1, 1);
		float vert = Mathf.Clamp(((Input.mousePosition.y / Screen.height) * 2.0f) - 1.0f, -1, 1);
		
		float xVel = 0.0f;
		float yVel = 0.0f;
		
		xMove = Mathf.SmoothDamp(xMove, horiz, ref xVel, 0.1f);
		yMove = Mathf.SmoothDamp(yMove, vert, ref yVel, 0.1f);
		
		mMCursor.transform.localPosition = new Vector3(horiz/5.1f, vert/8f, 0.5f);
			
		
		transform.position = new Vector3(xMove * xAmount, yMove * yAmount, -160.0f);
		
		
	}
}
