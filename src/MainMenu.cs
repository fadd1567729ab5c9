/*
 * Drives the main menu scene: it starts a web request for info text, randomizes the planet and
 * fades in from black. Each frame it shows the request's text once it completes. It maps the mouse
 * to -1..1 to move a 3D cursor and tilt both this object and mainMenuRoot. It counts frames to
 * cycle the background: after more than 800 frames it fades the background in, and at full alpha
 * it rerandomizes the scenery and fades out again. It polls and clears ButtonController flags to
 * load level 2, open the options menu or quit.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour 
{	
	public Transform Debris;
	public FadeObjectInOut backgroundFader;
	public GameObject lensflareFader;
	public GameObject Background;
	public GameObject mainMenuRoot;
	public GameObject Planet;

	public Camera displayCamera;
	public Texture2D[] planetTextures;
	public ButtonController mMButtonSolo;
	public ButtonController mMButtonMulti;
	public ButtonController mMButtonOptions;
	public GameObject optionsMenu;	
	public ButtonController mMButtonCredits;
	public ButtonController mMButtonQuit;
	public GameObject mMCursor;
	public AnimateTiledTexture CursorControl;
	public TextMesh displayText;
	
	private WWW infoText;
	/// <summary>
	/// Counts Update calls, not seconds, so the 800-frame wait lasts about 13 seconds at 60 fps.
	/// </summary>
	private int timer;	
	
	public float skewAmount = 20.0f;
	
	private bool fadeDone;
	
		
	void Start () 
	{			
		infoText = new WWW("http://www.gamestudio.example/info.txt");
		
		Screen.showCursor = false;
		
		Background.animation["BackgroundAnimation"].speed = 0.5f;
		

		float x = Random.Range(1.0f, 3.0f);
		
		
		Planet.animation["PlanetAnimation"].normalizedTime = Random.Range(0.1f, 0.8f);
		Planet.animation["PlanetAnimation"].speed = 0.2f;
		Planet.renderer.material.mainTexture = planetTextures[Random.Range(0, 6)];
		Planet.transform.localScale = new Vector3(x, x, x);
		Planet.transform.rotation = Quaternion.Euler(0, 180, Random.Range(-180, 180));
		
		
		CameraFade.StartAlphaFade(Color.black, true, 4.0f, 0.5f);
		lensflareFader.collider.enabled = false;
	}
	
	void Update () 
	{
		// OptionsMenu turns the cursor on each frame while it exists; this hides it again every
		// frame here.
		Screen.showCursor = false;
		
		if (infoText.isDone)
		{	
			displayText.text = infoText.text;
		}
		
		float x = Random.Range(1.0f, 3.0f);
		
		float y = Random.Range(-180, 180);
		float z = Random.Range(-180, 180);
		float w = Random.Range(-180, 180);

		
		
		// At the screen center this gives 0, at the left edge -1 and at the right edge 1; xPos 1
		// puts the cursor at local x ≈ 0.476.
		float xPos = Input.mousePosition.x / Screen.width * 2 - 1;
		float yPos = Input.mousePosition.y / Screen.height * 2 - 1;
		mMCursor.transform.localPosition = new Vector3(xPos/2.1f, yPos/3.35f, 0.5f);
		
		Quaternion newRotation = Quaternion.Euler(-yPos, xPos, 0);
		transform.rotation = newRotation;
		
		
		// With skewAmount 20 and xPos 1, lookX = 20 − 10 = 10 and the root's yaw becomes 170; at
		// the center, lookX is −10 and the yaw is 190.
		float lookX = (skewAmount * xPos) - (skewAmount/2);
		float lookY = (skewAmount * yPos) - (skewAmount/2);
		
		
		Vector3 newCenter = new Vector3(lookY/2, 180 - lookX, 0);
				
		mainMenuRoot.transform.eulerAngles = newCenter;
		
		// fadeDone pairs the steps: the fade-in sets it, and the block at full alpha clears it and
		// resets timer, so the cycle repeats.
		if ((timer > 800) && (fadeDone == false))
		{
			backgroundFader.FadeIn(1.0f);
			lensflareFader.collider.enabled = true;
			timer = 0;
			fadeDone = true;
		}
		
		// check for mouse down
		if (Input.GetMouseButtonDown(0)) {
			CursorControl.PlayAnim("click", AnimateTiledTexture.PlayMode.PlayAndLoop);
			Debug.Log("click Detected");
		}

		// check for mouse up
		if (Input.GetMouseButtonUp(0)) {
			CursorControl.PlayAnim("loop", AnimateTiledTexture.PlayMode.PlayAndLoop);
		}
		
		timer += 1;
		
		if((backgroundFader.fadeAlpha == 1.0f) && (fadeDone == true))
		{
			
			Debris.rotation = Quaternion.Euler( y, z, w);
			
			Background.animation["BackgroundAnimation"].normalizedTime = Random.Range(0.1f, 0.8f);
			Planet.animation["PlanetAnimation"].normalizedTime = Random.Range(0.1f, 0.8f);
			
			Planet.transform.localScale = new Vector3(x, x, x);

			Planet.renderer.material.mainTexture = planetTextures[Random.Range(0, 6)];
			Planet.transform.rotation = Quaternion.Euler(0, 180, Random.Range(-180, 180));
			
			fadeDone = false;
			timer = 0;
			lensflareFader.collider.enabled = false;
			
			backgroundFader.FadeOut(2.0f);
		}
		
		
		if (mMButtonSolo.hasBeenPressed) {
  			CameraFade.StartAlphaFade( Color.black , false , 1.0f, 0.125f, delegate{Application.LoadLevel(2);});	
  			mMButtonSolo.hasBeenPressed = false;
 		}
		
		if (mMButtonOptions.hasBeenPressed) {
			// Each press creates a new options menu object.
			Instantiate(optionsMenu);
  			mMButtonOptions.hasBeenPressed = false;
 		}

		if (mMButtonCredits.hasBeenPressed) {
  			mMButtonCredits.hasBeenPressed = false;
 		}

		if (mMButtonQuit.hasBeenPressed) {
  			CameraFade.StartAlphaFade( Color.black , false , 1.0f, 0.125f, delegate{Application.Quit();});	
  			mMButtonQuit.hasBeenPressed = false;
 		}
		
 	}
}
