/*
 * At start, caps the frame rate at 60 and registers cInput keys and axes for mouse look, roll,
 * throttle, brake and firing guns. Each axis is set after the two keys it combines.
 */
using UnityEngine;

public class SimpleGameManager : MonoBehaviour {	
    void Start() {
        Application.targetFrameRate = 60;
        
        cInput.SetKey("Mouse Left", Keys.MouseLeft);
        cInput.SetKey("Mouse Right", Keys.MouseRight);
        cInput.SetKey("Mouse Up", Keys.MouseUp);
        cInput.SetKey("Mouse Down", Keys.MouseDown);
        cInput.SetAxis("Mouse Yaw", "Mouse Left", "Mouse Right");
        cInput.SetAxis("Mouse Pitch", "Mouse Up", "Mouse Down");

        cInput.SetKey("Roll Left", Keys.A, Keys.Joy1Axis4Negative);
        cInput.SetKey("Roll Right", Keys.D, Keys.Joy1Axis4Positive);
        cInput.SetAxis("Roll", "Roll Left", "Roll Right"); 

        cInput.SetKey("Throttle", Keys.W, Keys.Joy1Axis3Negative);
        cInput.SetKey("Brake", Keys.S, Keys.Joy1Axis3Positive);

        cInput.SetKey("Fire Guns", Keys.Mouse0, Keys.Joystick1Button0);
    }
}
