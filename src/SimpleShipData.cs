using UnityEngine;

public class SimpleShipData : MonoBehaviour
{
	
	// Enums
	public enum ShipRace { Human, Alien };
	
	// These are the variables that are used for Flight
	public ShipRace race;
	public Vector3 direction;
	public float speed;
	public float topSpeed;
	public float throttleSpeed;
	public float brakeSpeed;
	public float pitchSpeed;
	public float yawSpeed;
	public float rollSpeed;
	/// <summary>
	/// Fuel is lowered each frame in proportion to speed by the player controller.
	/// </summary>
	public float fuel;
	public float maxFuel;
	/// <summary>
	/// While this is true, throttle and brake input are ignored.
	/// </summary>
	public bool isAfterburning;
	
	// These are the variables used for Shields.
	public float frontShield;
	public float rearShield;
	
	// These are the variables used for Armor.
	public float frontArmor;
	public float rearArmor;
	
	// This is the variable used for hit feedback...
	public float diameter;
	
}
