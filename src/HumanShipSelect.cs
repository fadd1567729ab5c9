/*
 * Drives the main menu scene. Each frame it moves a 3D cursor, the floating menu and this object
 * from the mouse position, and it polls two ButtonController flags to start the game or open the
 * options menu. Pressing Play plays the menu's retract animation. Once that is nearly done, a fade
 * to black runs, after which the music object is destroyed and the CockpitTest level loads. Each
 * flag is cleared here after it is handled, so one press acts once.
 */
using UnityEngine;
using UsefulWrappers;

public class HumanShipSelect : MonoBehaviour
{
	// Change the parts of the menu
	public Camera displayCamera;
	public Texture2D[] raceSelectButtonTextures;
	public float skewAmount = 20;
	public float xAmount = 2;
	public float yAmount = 1;
	public float flashRate = 5;
	public GameObject mMCursor;
	public GameObject floatingMenu;
	public GameObject optionsMenu;
	private float xMove;
	private float yMove;
	private Animation MenuAnimation;
	private ButtonController PlayButton;
	private ButtonController OptionsButton;
	private bool loadingLevel;
	private GameObject Music;
	
	void Start()
	{
		Screen.showCursor = false;
		MenuAnimation = floatingMenu.GetComponentInChildren<Animation>();
		PlayButton = GameObject.Find("PlayButton_01").GetComponent<ButtonController>();
		OptionsButton = GameObject.Find("OptionsButton_01").GetComponent<ButtonController>();
		Music = GameObject.FindGameObjectWithTag("Music");
		CameraFade.StartAlphaFade(Color.black, true, 4, 0.5f);	
	}
	
	void Update()
	{
		//Normalises the mouse position relative to the screen (-1,1
		float mX = Mathf.Clamp((Input.mousePosition.x/Screen.width)*2 -1, -1, 1);
		// On a 1280-wide screen, mouse x 960 gives 960/1280*2-1 = 0.5. Positions outside the
		// screen are clamped to -1 or 1.
		float mY = Mathf.Clamp((Input.mousePosition.y/Screen.height)*2 -1, -1, 1);
		float xVel = 0, yVel = 0;
		// The cursor and menu follow the raw values, while this object follows these smoothed ones
		// with a 0.1 s smoothing time, giving the parallax lag.
		xMove = Mathf.SmoothDamp(xMove, mX, ref xVel, 0.1f);
		yMove = Mathf.SmoothDamp(yMove, mY, ref yVel, 0.1f);
		
		// Moves the cursor relative to position 1,2. 
		mMCursor.transform.localPosition = new Vector3(mX/5.1f, mY/8, 0.5f);
		// Adds a graduated rotation and movement to the main menu
		floatingMenu.transform.localPosition = new Vector3(-mX/2 + 3, -mY/4 + 7, 68);
		// Moves the background of the camera - adds a parralax effect
		this.transform.position = new Vector3(xMove * xAmount, yMove * yAmount, -160);
		
		if(PlayButton.hasBeenPressed){
			loadingLevel = true;	
			MenuAnimation.Play("retract");
			PlayButton.hasBeenPressed = false;
		}
		
		if(MenuAnimation["retract"].normalizedTime > 0.95 && loadingLevel){
			CameraFade.StartAlphaFade( Color.black, false, 2.0f, 1.5f, () => { Destroy (Music); Application.LoadLevel("CockpitTest"); } );
			// Clearing loadingLevel right after starting the fade stops later frames, where
			// normalizedTime is still above 0.95, from starting it again.
			loadingLevel = false;
		}
		
		if(OptionsButton.hasBeenPressed){
			// Each press creates a new copy of the options menu prefab.
			Instantiate(optionsMenu);
			OptionsButton.hasBeenPressed = false;
		}
	}
}
