/*
 * Creates the radar blip for a ship. It picks a prefab by the ship's class and whether the ship is
 * targeted, and stores the instance on the ship's controller. It then parents the blip under the
 * blip container and attaches a RadarBlipController fed with this manager's map centre and scales.
 */
using UnityEngine;

public class RadarManager : MonoBehaviour 
{
	public GameObject fighterBlip;
	public GameObject targetedFighterBlip;

	public GameObject capshipBlip;
	public GameObject targetedCapshipBlip;

	public Transform radarMapCenter;
	public Transform radarBlipParent;
	public float radarMapXScale = 0.33f;
	public float radarMapYScale = 0.25f;

	public void SpawnRadarBlip(GameObject ship, bool isTargeted = false)
	{
		// A null ship, or one without a ShipController, gets no blip.
		if (!ship) 
					return;
		
		ShipController shipController = (ShipController)ship.GetComponent ("ShipController");
		if (!shipController) 
					return;
		
		if (isTargeted) 
		{
			// Capital, SuperHeavy and Corvette share the capital-ship prefab, while Fighter and
			// Bomber share the fighter one.
			if (shipController.shipClass == ShipController.defineClass.Capital) 
			{
				shipController.radarBlip = (GameObject)Instantiate (targetedCapshipBlip);
			} 
			else if (shipController.shipClass == ShipController.defineClass.SuperHeavy) 
			{
				shipController.radarBlip = (GameObject)Instantiate (targetedCapshipBlip);
			} 
			else if (shipController.shipClass == ShipController.defineClass.Corvette) 
			{
				shipController.radarBlip = (GameObject)Instantiate (targetedCapshipBlip);
			} 
			else if (shipController.shipClass == ShipController.defineClass.Fighter) 
			{
				shipController.radarBlip = (GameObject)Instantiate (targetedFighterBlip);
			} 
			else if (shipController.shipClass == ShipController.defineClass.Bomber) 
			{
				shipController.radarBlip = (GameObject)Instantiate (targetedFighterBlip);
			}
		} 
		else {
			if (shipController.shipClass == ShipController.defineClass.Capital) 
			{
				shipController.radarBlip = (GameObject)Instantiate (capshipBlip);
			} 
			else if (shipController.shipClass == ShipController.defineClass.SuperHeavy) 
			{
				shipController.radarBlip = (GameObject)Instantiate (capshipBlip);
			} 
			else if (shipController.shipClass == ShipController.defineClass.Corvette) 
			{
				shipController.radarBlip = (GameObject)Instantiate (capshipBlip);
			} 
			else if (shipController.shipClass == ShipController.defineClass.Fighter) 
			{
				shipController.radarBlip = (GameObject)Instantiate (fighterBlip);
			} 
			else if (shipController.shipClass == ShipController.defineClass.Bomber) 
			{
				shipController.radarBlip = (GameObject)Instantiate (fighterBlip);
			}
		}
		
		// A class outside the five above leaves radarBlip as it was before this call, and that
		// object is the one parented and configured here.
		shipController.radarBlip.transform.parent = radarBlipParent;
		// Scale values are copied per blip, so changing this manager's scales later affects only
		// blips spawned afterwards.
		RadarBlipController Blip = (RadarBlipController)shipController.radarBlip.AddComponent("RadarBlipController");
		Blip.radarMapCenter = radarMapCenter;
		Blip.radarMapXScale = radarMapXScale;
		Blip.radarMapYScale = radarMapYScale;
		Blip.ship = ship;
	}
}
