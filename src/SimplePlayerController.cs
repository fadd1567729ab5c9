using UnityEngine;

public class SimplePlayerController : SimpleShipController
{	
	Vector2 absoluteMousePosition; //This is the accumulated virtual mouse position in screen coordinates.
	private float xMove; //Our movements along X.
	private float yMove; //Our movements along Y.
	private float roll; //Our movements along Z.
	private bool firstRun = true; //Are we just running this for the first time?
	
	void DoMouseLook()
	{
		// Maps the virtual mouse to -1..1 around the screen centre. With a width of 1920, x=1440
		// gives (1440-960)/960 = 0.5.
		float moveAmountX = Mathf.Clamp((absoluteMousePosition.x - (Screen.width / 2)) / (Screen.width / 2), -1, 1); // Calculate the movement amount, relative to the screen center.
		float moveAmountY = Mathf.Clamp((absoluteMousePosition.y - (Screen.height / 2)) / (Screen.height / 2), -1, 1);
		float xVel = 0;
		float yVel = 0;
		// The velocity is reset to zero on every call. The smoothing therefore comes only from
		// xMove carrying over between frames.
		xMove = Mathf.SmoothDamp(xMove, moveAmountX, ref xVel, 0.05f);
		yMove = Mathf.SmoothDamp(yMove, moveAmountY, ref yVel, 0.05f);
		// The impulse is scaled by Time.deltaTime so turn rate per second does not depend on frame
		// rate.
		rigidbody.AddRelativeTorque(-Vector3.right * yMove * shipData.pitchSpeed * Time.deltaTime, ForceMode.Impulse); // Apply Pitch, times time.
		rigidbody.AddRelativeTorque(Vector3.up * xMove * shipData.yawSpeed * Time.deltaTime, ForceMode.Impulse); // Apply Yaw, times time.
	}
	
	void DoRoll()
	{
		float rollVel = 0;
		roll = Mathf.SmoothDamp(roll, -cInput.GetAxis("Roll"), ref rollVel, 0.05f);
		rigidbody.AddRelativeTorque(Vector3.forward * roll * shipData.rollSpeed * Time.deltaTime, ForceMode.Impulse);
	}
	
	void DoThrottle()
	{
		if (!shipData.isAfterburning)
		{
			if (cInput.GetButton("Throttle") && !cInput.GetButton("Brake"))
			{
				rigidbody.AddRelativeForce(Vector3.forward * shipData.throttleSpeed * Time.deltaTime, ForceMode.Force);
			}
			else if (cInput.GetButton("Brake") && !cInput.GetButton("Throttle"))
			{
				rigidbody.AddRelativeForce(-Vector3.forward * shipData.brakeSpeed * Time.deltaTime, ForceMode.Force);
			}
		}
		// Fuel drains every frame in proportion to speed, whether or not the ship is afterburning.
		// At speed 100 that is 0.01 per frame.
		shipData.fuel -= 0.0001f * (shipData.speed);
	}
	
	void Update()
	{	
		// Seeds the virtual mouse from the real cursor once, before the cursor lock takes over.
		if (firstRun) // If we are running this frame for the first time...
		{
			absoluteMousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y); // Init from the current mouse position.
			firstRun = false; // No longer the first run, dude.
		}
		
		if (!Screen.lockCursor)
		{
			Screen.lockCursor = true; // Lock the cursor. Stop distracting me when I play damn it.
		}
		
		// Mouse input moves the virtual cursor 45 units per axis unit. Pitch is inverted and
		// scaled by height/width so both axes move at a similar rate relative to screen size.
		absoluteMousePosition.x += cInput.GetAxis("Mouse Yaw")*15 * 3; // Increment our absoluteMousePosition by the input.
		absoluteMousePosition.y += cInput.GetAxis("Mouse Pitch")*15 * -3 * ((float)Screen.height/Screen.width);
		
		DoMouseLook(); // Do mouse rotation.
		DoRoll(); // Do Roll actions.
		DoThrottle();
		
		if (cInput.GetButton("Fire Guns"))
		{
			Shoot();
		}
	}
}
