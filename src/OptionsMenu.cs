/*
 * Draws the root options page while the static subMenu is Root; each button switches subMenu so
 * that a matching page script, such as SoundOptionsMenu, draws instead. Because subMenu is static,
 * the chosen page is shared by all instances and outlives this object. While it exists, the menu
 * unlocks and shows the cursor each frame. If a MissionManager is found, Done or F10 unpauses it,
 * and the object destroys itself once that manager is no longer paused.
 */
using UnityEngine;

public class OptionsMenu : MonoBehaviour
{
	public enum SubMenu
	{
		Root,
		Graphics,
		Sound,
		Gameplay,
		Controls,
	}
	
	private MissionManager missionManager;
	
	public static SubMenu subMenu = SubMenu.Root;
	
	
	void Start()
	{
		// With no object tagged MissionManager, missionManager stays null, so Done only destroys
		// the menu and the check in Update never fires.
		GameObject missionObject = GameObject.FindGameObjectWithTag("MissionManager");
		if (missionObject) {
			missionManager = (MissionManager) missionObject.GetComponent("MissionManager");
		}
	}
	
	void OnGUI()
	{
		if (subMenu != SubMenu.Root) {
			return;
		}
		
		GUILayout.BeginArea(new Rect(Screen.width/2-275, Screen.height/2-275, 550, 550));
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical("box");	
		
		if (GUILayout.Button("Graphics", GUILayout.Width(150))) {
			subMenu = SubMenu.Graphics;
		}
		
		if (GUILayout.Button("Sound", GUILayout.Width(150))) {
			subMenu = SubMenu.Sound;
		}
		
		if (GUILayout.Button("Gameplay", GUILayout.Width(150))) {
			subMenu = SubMenu.Gameplay;
		}
		
		if (GUILayout.Button("Controls", GUILayout.Width(150))) {
			subMenu = SubMenu.Controls;
		}
		
		if (GUILayout.Button("Done", GUILayout.Width(150))) {
			if (missionManager) {
				missionManager.isPaused = false;
			}
		
			Destroy(gameObject);
		}
		
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		
		GUILayout.FlexibleSpace();
		GUILayout.EndArea();
	}
	
	
	void Update()
	{
		if (Screen.lockCursor) {
			Screen.lockCursor = false;
		}
		
		if (!Screen.showCursor) {
			Screen.showCursor = true;
		}
		
		if (Input.GetKeyDown(KeyCode.F10)) {
			if (missionManager) {
				missionManager.isPaused = false;
			}
		}
		else if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
		
		if (missionManager && !missionManager.isPaused) {
			Destroy(gameObject);
		}
	}
}
