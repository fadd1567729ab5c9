/*
 * Runs the intro scene. On start it registers the default cInput bindings, sets animation speeds
 * from timeScale, randomizes the planet and fades in from black. Each Update then follows a text
 * timeline keyed to Time.time. It types the warning text up to 10 seconds, then types the credits
 * from 12 to 19 seconds into the same TextMesh, then blanks it. The scene ends with a fade to
 * black that loads level 1, either once timeSinceLevelLoad passes fadeOut or whenever the skip
 * button reports a press.
 */
using UnityEngine;

public class LogoIntro : MonoBehaviour 
{			
	public Transform Debris;
	public FadeObjectInOut backgroundFader;
	public GameObject lensflareFader;
	public GameObject Background;
	public TextMesh textObj;
	/// <summary>
	/// Multiplies the logo animation speed (0.5 × timeScale) and the planet animation speed (0.2 ×
	/// timeScale); at 0 both animations stand still.
	/// </summary>
	public float timeScale;
	public float skewAmount = 20.0f;
	public GameObject mainMenuRoot;
	public GameObject Planet;
	public Texture2D[] planetTextures;
	public Camera displayCamera;
	public ButtonController SkipButton;
	
	/// <summary>
	/// Time of the last character appended by BlendInTextCharByChar; both text passes share it, so
	/// it paces the warning and the credits alike.
	/// </summary>
	private float lastBlendInTime;
	private string initialText = ">>> Warning! <<<\nTHIS IS AN ALPHA BUILD OF AN UNFINISHED GAME.\nBUGS AND CRASHES MAY OCCUR.\nPLEASE SEND AnY FEEDBACK TO: \n\n\nFEEDBACK(at)GAMESTUDIO.EXAMPLE";
	private string creditsText = "Alex Doe\n Sam Roe\n anD Kim Poe\n \nPresent:";
	private bool fadeDone;
	private bool doneWithIntro;
	
	
	
	/// <summary>
	/// Seconds since level load after which the intro fades to black and loads level 1.
	/// </summary>
	public float fadeOut = 32.0f;
	
	
	/// <summary>
	/// Binds named actions to a primary and an optional secondary input in cInput, then builds axes
	/// from pairs of those names; each axis is set after the two keys it combines.
	/// </summary>
	private void LoadDefaultKeyBindings()
	{	
		// Mouse buttons
		cInput.SetKey("Mouse Left", Keys.MouseLeft);  
		cInput.SetKey("Mouse Right", Keys.MouseRight);  
		cInput.SetKey("Mouse Up", Keys.MouseUp);  
		cInput.SetKey("Mouse Down", Keys.MouseDown);  
		
		// Joystick nose
		cInput.SetKey("Nose Left", Keys.Joy1Axis1Negative);  
		cInput.SetKey("Nose Right", Keys.Joy1Axis1Positive);  
		cInput.SetKey("Nose Up", Keys.Joy1Axis2Negative);  
		cInput.SetKey("Nose Down", Keys.Joy1Axis2Positive);  
		
		// Gameplay keys
		cInput.SetKey("Fire Guns", Keys.Mouse0, Keys.Joystick1Button0);  
		cInput.SetKey("Fire Missiles", Keys.Mouse1, Keys.Joystick1Button5);  
		
		cInput.SetKey("Throttle", Keys.W, Keys.Joy1Axis3Negative);  
		cInput.SetKey("Brake", Keys.S, Keys.Joy1Axis3Positive);  
		cInput.SetKey("Roll Left", Keys.A, Keys.Joy1Axis4Negative);  
		cInput.SetKey("Roll Right", Keys.D, Keys.Joy1Axis4Positive);  
		cInput.SetKey("Cycle Guns", Keys.Q, Keys.Joystick1Button3);  
		cInput.SetKey("Cycle Missiles", Keys.E, Keys.Joystick1Button2);  

		cInput.SetKey("Target Nearest Enemy", Keys.R, Keys.Joystick1Button1); 
		
		cInput.SetKey("Orbit Camera", Keys.Tab, Keys.Joystick1Button4); 
		
		cInput.SetAxis("Roll", "Roll Left", "Roll Right");
		
		cInput.SetAxis("Mouse Yaw", "Mouse Left", "Mouse Right");  
		cInput.SetAxis("Mouse Pitch", "Mouse Up", "Mouse Down");  
		
		
		cInput.SetAxis("Joy Yaw", "Nose Left", "Nose Right"); 
		cInput.SetAxis("Joy Pitch", "Nose Up", "Nose Down"); 
		cInput.SetAxis("Roll", "Roll Left", "Roll Right"); 
	}
	
	
	void Start () 
	{
		Application.targetFrameRate = 60;
		
		LoadDefaultKeyBindings();
		
		gameObject.animation["LogoIntro"].speed = 0.5f * timeScale;
		
		textObj.text = initialText;
		
		float x = Random.Range(1.0f, 2.0f);
		
		
		Planet.animation["PlanetAnimation"].normalizedTime = Random.Range(0.1f, 0.8f);
		Planet.animation["PlanetAnimation"].speed = 0.2f * timeScale;
		// Random.Range with int arguments excludes the upper bound, so this picks index 0 to 5 and
		// planetTextures needs at least six entries.
		Planet.renderer.material.mainTexture = planetTextures[Random.Range(0, 6)];
		Planet.transform.localScale = new Vector3(x, x, x);
		Planet.transform.rotation = Quaternion.Euler(0, 180, Random.Range(-180, 180));
		
		
		CameraFade.StartAlphaFade(Color.black, true, 6.0f, 0.5f);
		lensflareFader.collider.enabled = false;
	}
	
	
	/// <summary>
	/// Appends at most one character per call, and only once delay seconds have passed since the
	/// last append. It takes text[current length], so the TextMesh must already hold a prefix of
	/// text. For example, with "ab" shown and text "abc", the next call after the delay adds 'c',
	/// and further calls return at once.
	/// </summary>
	void BlendInTextCharByChar(TextMesh textMesh, string text, float delay)
	{
		// Check to make sure the new text is actually longer than current.
		if (textMesh.text.Length >= text.Length)
			return;
			
		// With delay 0.03 at 60 fps (about 0.0167 s per frame), a character is added roughly every
		// other frame.
		if (Time.time > lastBlendInTime + delay)
		{
			// Add the next character from the proper index
			textMesh.text += text[textMesh.text.Length];
			lastBlendInTime = Time.time; // to prevent mulitple adds in one Update
			
			//Play typing sound if TextMesh gameObject has AudioSource Component
			if (textMesh.gameObject.audio)
				textMesh.gameObject.audio.Play();
		}
	}
	
	void DoTextAnimation()
	{ 
		// Before 1.5 seconds the text is kept blank, which clears the initialText set in Start so
		// it is retyped from empty.
		if (Time.time < 1.5f) 
			textObj.text = "";
            	
		else
            if (Time.time < 12)
			BlendInTextCharByChar(textObj, initialText, 0.03f);
	}
	
	
	void DoCreditsAnimation()
	{ 
		// In the window Update allows, this branch covers 11 to 12 seconds and blanks the warning
		// so the credits type from an empty string.
		if (Time.time < 12) 
			textObj.text = "";
            	
		else
		if (Time.time > 12 ) 
			BlendInTextCharByChar(textObj, creditsText, 0.05f);
	}
	
	
	
	void Update () 
	{
		float x = Random.Range(1.0f, 3.0f);

		float y = Random.Range(-180, 180);
		float z = Random.Range(-180, 180);
		float w = Random.Range(-180, 180);
		
		// The three windows split the timeline: warning until 10 s, credits from 11 to 19 s, empty
		// after 19 s. From 10 to 11 s the text is left as it stands.
		if (Time.time < 10) 
		{
			DoTextAnimation();
		}
		
		if (Time.time > 11 && Time.time < 19) 
		{
			DoCreditsAnimation();
		}
		
		if (Time.time > 19) 
		{
			textObj.text = "";
		}

		// Runs when the fader reports full alpha and fadeDone is set. It rerandomizes the debris,
		// background and planet, then fades the background out over 2 seconds, clearing fadeDone
		// so one cycle runs once.
		if((backgroundFader.fadeAlpha == 1.0f) && (fadeDone == true))
		{
			Debris.rotation = Quaternion.Euler( y, z, w);
			
			Background.animation["BackgroundAnimation"].normalizedTime = Random.Range(0.1f, 0.8f);
			Planet.animation["PlanetAnimation"].normalizedTime = Random.Range(0.1f, 0.8f);
			
			Planet.transform.localScale = new Vector3(x, x, x);

			Planet.renderer.material.mainTexture = planetTextures[Random.Range(0, 6)];
			Planet.transform.rotation = Quaternion.Euler(0, 180, Random.Range(-180, 180));
			
			fadeDone = false;
			lensflareFader.collider.enabled = false;
			
			backgroundFader.FadeOut(2.0f);	
		}
		
		// doneWithIntro latches, so the timed fade starts once instead of on every frame after
		// fadeOut.
		if(fadeOut < Time.timeSinceLevelLoad && !doneWithIntro)
		{
			CameraFade.StartAlphaFade( Color.black , false , 2.0f, 0.125f, delegate{Application.LoadLevel(1);});
				
			doneWithIntro = true;
		
		}
		
		// The flag is cleared after starting the fade, so each press starts exactly one fade.
		if( SkipButton.hasBeenPressed)
		{
			CameraFade.StartAlphaFade( Color.black , false , 2.0f, 0.125f, delegate{Application.LoadLevel(1);});
			
  			SkipButton.hasBeenPressed = false;
		}
		
	}
}
