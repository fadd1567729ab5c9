/*
 * Fills this object's particle system with a fixed sphere of coloured points that follows the main
 * camera. Each star dims as it sweeps across the view, so fast turns fade the field. Start must
 * build the arrays before LateUpdate reads them. Update copies the camera pose, then LateUpdate
 * recomputes every particle and pushes the array with SetParticles.
 */
using UnityEngine;

public class RotateStarfield : MonoBehaviour {

	public int starfieldSeed;

	public int								starfieldCount 		= 100;
	public int								starfieldScale 		= 100; 
	public float							starfieldDimDistance	= 0.5f;
	public float							starfieldStarSize		= 0.2f;
	public Color							starColorA			= new Color(1,1,1,1);
	public Color							starColorB			= new Color(0.25f,0.3f,0.65f,1);

	Vector3 								radius;
	private ParticleSystem.Particle[]		points;
	private Vector3[]						startingPosition;
	private Color[]							starColor;
	GameObject								mainCam;
	
	
	// Use this for initialization
	void Start () {		
		mainCam = Camera.main.gameObject;
		points = new ParticleSystem.Particle[starfieldCount];
		startingPosition = new Vector3[starfieldCount];
		starColor = new Color[starfieldCount];
		// build random starfield
		for (int i = 0; i < starfieldCount; i ++) {
			startingPosition[i] = Random.onUnitSphere * starfieldScale;
			starColor[i] = Color.Lerp(starColorA, starColorB, Random.Range(0.0f, 1.0f));
			points[i].position = startingPosition[i];
			points[i].color = starColor[i]; 
			points[i].size = starfieldStarSize * Random.Range(0.5f, 1.0f);
			points[i].velocity = new Vector3(1, 0.0002f, 0);
		}
	}
	
	// Update is called once per frame
	void Update () {
		mainCam = Camera.main.gameObject;
		gameObject.transform.position = mainCam.transform.position;
		gameObject.transform.rotation = mainCam.transform.rotation;
	}
	
	void LateUpdate () {
		for(int i = 0; i < starfieldCount; i ++) {
			Vector3 lastPosition = points[i].position;
			// Counter-rotating by the camera keeps each star on a fixed world direction, and the
			// change since the last frame becomes its velocity.
			points[i].position = Quaternion.Inverse(mainCam.transform.rotation) * startingPosition[i];
			points[i].velocity = points[i].position - lastPosition;
			// Still stars get a floor velocity of 0.1, which gives 80% brightness when
			// starfieldDimDistance is 0.5.
			if(points[i].velocity.magnitude < 0.05f)
				points[i].velocity = new Vector3(0.1f, 0, 0);
			// Brightness scales by (dim - speed) / dim. With dim 0.5, a star moving 0.25 per frame
			// shows at half colour, and speeds of 0.5 or more give a zero or negative factor.
			points [i].color = starColor[i] * (starfieldDimDistance - points[i].velocity.magnitude) / starfieldDimDistance;
		}
		particleSystem.SetParticles(points, points.Length);
	}
}
