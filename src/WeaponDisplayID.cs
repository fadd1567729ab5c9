using UnityEngine;

public class WeaponDisplayID : MonoBehaviour {
	
	/// <summary>
	/// Plain data holder; Start and Update do nothing.
	/// </summary>
	public int weaponID;
	public string weaponType;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
