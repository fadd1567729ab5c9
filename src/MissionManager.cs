using UnityEngine;
using System.Collections.Generic;

public class MissionManager : MonoBehaviour 
{
	public bool spawnEnemies = false;
	public Transform transformsContainer;
	public List<GameObject> humanFighterPrefabs;
	public List<GameObject> alienFighterPrefabs;
	public enum ShipType { Copperhead, RandomAlien };
	public int waveSize = 3;
	float nextWave = 25;

	public GameObject optionsMenu;
	public float pauseTimeScale;
	public bool isPaused = false;
	private CockpitController cockpit;
	private RadarManager radarManager;

	private void LoadDefaultKeyBindings()
	{
		//configure the keys the first time the game is run
		cInput.SetKey("Mouse Left", Keys.MouseLeft);
		cInput.SetKey("Mouse Right", Keys.MouseRight);
		cInput.SetKey("Mouse Up", Keys.MouseUp);
		cInput.SetKey("Mouse Down", Keys.MouseDown);
		
		cInput.SetKey("Nose Left", Keys.Joy1Axis1Negative);
		cInput.SetKey("Nose Right", Keys.Joy1Axis1Positive);
		cInput.SetKey("Nose Up", Keys.Joy1Axis2Negative);
		cInput.SetKey("Nose Down", Keys.Joy1Axis2Positive);
		
		cInput.SetKey("Fire Guns", Keys.Mouse0, Keys.Joystick1Button0);
		cInput.SetKey("Fire Missiles", Keys.Mouse1, Keys.Joystick1Button5);
		cInput.SetKey("Throttle", Keys.W, Keys.Joy1Axis3Negative);
		cInput.SetKey("Brake", Keys.S, Keys.Joy1Axis3Positive);
		cInput.SetKey("Roll Left", Keys.A, Keys.Joy1Axis4Negative);
		cInput.SetKey("Roll Right", Keys.D, Keys.Joy1Axis4Positive);
		
		cInput.SetKey("Cycle Guns", Keys.Q, Keys.Joystick1Button3);
		cInput.SetKey("Cycle Missiles", Keys.E, Keys.Joystick1Button6);
		cInput.SetKey("Target Nearest Enemy", Keys.R, Keys.Joystick1Button1);
		cInput.SetKey("Target Nearest Enemy to Crosshair", Keys.T, Keys.Joystick1Button2);
		cInput.SetKey("Orbit Camera", Keys.Tab, Keys.Joystick1Button4);
		
		cInput.SetAxis("Roll", "Roll Left", "Roll Right");
		cInput.SetAxis("Mouse Yaw", "Mouse Left", "Mouse Right");
		cInput.SetAxis("Mouse Pitch", "Mouse Up", "Mouse Down");
		cInput.SetAxis("Joy Yaw", "Nose Left", "Nose Right");
		cInput.SetAxis("Joy Pitch", "Nose Up", "Nose Down");
		cInput.SetAxis("Roll", "Roll Left", "Roll Right");
	}

	/// <summary>
	/// Empty aiModule adds no AI; ships without a ShipController get no blip from the radar
	/// manager.
	/// </summary>
	public void RegisterShip(GameObject ship, string aiModule = "", bool hasRadarBlip = true)
	{
		if(!ship) return;

		//attach the AI to the ship
		if(!string.IsNullOrEmpty(aiModule)) {
			// Adds the component by type name, so the string must match a script class name.
			ship.AddComponent(aiModule);
		}

		//give the ship a radar blip
		if(hasRadarBlip && radarManager) {
			radarManager.SpawnRadarBlip(ship, false);
		}
	}

	public void SpawnShip(ShipType type, Vector3 position, Quaternion rotation, string aiModule = "", bool hasRadarBlip = true)
		{
		GameObject instShip;

		//instantiate the ship prefab
		if(type == ShipType.Copperhead) {
			// Only the first human prefab is ever used.
			instShip = (GameObject)Instantiate(humanFighterPrefabs[0]);
		} else	// ShipType.RandomAlien;
		{
			// Picks any alien prefab, since the upper bound of the int Range is exclusive; an
			// empty list throws here.
			instShip = (GameObject)Instantiate(alienFighterPrefabs[Random.Range(0, alienFighterPrefabs.Count)]);
		}

		//move the ship to the proper place and orientation
		instShip.transform.parent = transformsContainer;
		instShip.transform.position = position;
		instShip.transform.rotation = rotation;

		//set up all the other stuff
		RegisterShip(instShip, aiModule, hasRadarBlip);
	}

	// Use this for initialization
	void Start () 
	{
		Screen.showCursor = false; //we're using the target for that :D
		
		Application.targetFrameRate = 60;

		LoadDefaultKeyBindings();		//set up default keys

		//references to the other scripts
		cockpit = GameObject.FindGameObjectWithTag("Cockpit").GetComponent<CockpitController>();
		radarManager = GameObject.FindGameObjectWithTag("RadarDisplay").GetComponent<RadarManager>();

		//register any ships in the level
		foreach(Transform shipTransform in transformsContainer) {
			RegisterShip(shipTransform.gameObject, string.Empty, true);
		}

		//spawn some ships
		for(int i = 0; i < 3; i++) {
			SpawnShip(ShipType.Copperhead, Camera.main.transform.position + Camera.main.transform.forward*2000f, Camera.main.transform.rotation, "AlternateFriendlyAI", true);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		//testing functions
		if (Input.GetKeyDown(KeyCode.Space))
		{
			SpawnShip(ShipType.RandomAlien, Camera.main.transform.position + Camera.main.transform.forward*250f, Camera.main.transform.rotation, "AlternateAI", true);
		}
		else if (Input.GetKeyDown(KeyCode.F2))
		{
			// The options menu opens only when the cockpit has no launch object.
			if(!cockpit.launchObj)
			{
				Instantiate(optionsMenu);
				isPaused = true;
			}
		}
		else if(Input.GetKeyDown(KeyCode.F4)) {
			Application.CaptureScreenshot("screenshot" + Time.time + ".png");
		}
		else if (Input.GetKeyDown(KeyCode.Escape))
		{
			Application.Quit();
		}
	
		//enemy spawning
		if(spawnEnemies) {
			//spawn more enemies each time we get below 17
			if(transformsContainer.GetChildCount() <= 17 && nextWave < 0) {
				nextWave = Time.time + 10f;
			}

			//the point where we deploy the next wave
			if(nextWave >= 0 && nextWave < Time.time && Time.timeSinceLevelLoad >= 16) {
				//spawn the wave
				for(int i = 0; i < waveSize; i++) {
					SpawnShip(ShipType.RandomAlien, Camera.main.transform.position + Camera.main.transform.forward*250f, Camera.main.transform.rotation, "AlternateAI", true);
				}

				// Each wave is twice the last: 3, 6, 12, 24 ships with the default size.
				waveSize *= 2;
				// Back to -1 so the next wave is armed only once the count falls to 17 or below
				// again.
				nextWave = -1;
			}
		}
	
		// The pause slows time while the options menu is open.
		if(isPaused)
		{
			Time.timeScale = pauseTimeScale;
		}
		else
		{
			Time.timeScale = 1;
		}

		//adjust the music
		if(transformsContainer.GetChildCount() <= 17) {
			MusicManager.SetIntensity(0);
		} else if (transformsContainer.GetChildCount() <= 18) {
			MusicManager.SetIntensity(1);
		} else {
			MusicManager.SetIntensity(2);
		}
	}
}
