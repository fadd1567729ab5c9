/*
 * Draws the gameplay page of the options menu. Six static on/off settings are each shown as a
 * labelled toggle inside a scroll view, with Default and Back buttons below. Like the other option
 * pages, it draws only while OptionsMenu.subMenu is Gameplay, and Back sets that shared value to
 * Root. The settings are static, so changes persist after this component is gone and can be read
 * through the class name.
 */
using UnityEngine;

public class GameplayOptionsMenu : MonoBehaviour {
	
	public static bool showWeaponFlashes = true;
	public static bool showDamageFlashes = true;
	public static bool dynamicCockpitLighting = true;
	public static bool cockpitShake = true;
	public static bool lensFlares = true;
	public static bool persistentDebris = true;
	
	
	Vector2 scrollPosition = new Vector2(0,0);
	/// <summary>
	/// Sets every setting to true, the same values the field initializers give, so the defaults are
	/// written in two places that have to agree.
	/// </summary>
	void Default()
	{
		persistentDebris = true;
		lensFlares = true;
		cockpitShake = true;
		dynamicCockpitLighting = true;
		showDamageFlashes = true;
		showWeaponFlashes = true;
	}
	
	
	void OnGUI() {
		if(OptionsMenu.subMenu != OptionsMenu.SubMenu.Gameplay)
			return;
		
		// Uses the same centred 550x550 area as the controls and graphics pages, so the panel
		// stays in place when switching pages.
		GUILayout.BeginArea(new Rect(Screen.width/2-275,Screen.height/2-275,550,550));
		
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginVertical("box");
		
		// Scroll view container
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		
		GUILayout.BeginVertical("box");
		
		// Each row pairs a 150-wide label with an untitled toggle whose result is written straight
		// back. The setting therefore changes on the click itself, with no apply step.
		GUILayout.BeginHorizontal();
		GUILayout.Label("Show Weapon Flashes", GUILayout.Width(150));
		showWeaponFlashes = GUILayout.Toggle(showWeaponFlashes, string.Empty);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Show Damage Flashes", GUILayout.Width(150));
		showDamageFlashes = GUILayout.Toggle(showDamageFlashes, string.Empty);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Dynamic Cockpit Lighting", GUILayout.Width(150));
		dynamicCockpitLighting = GUILayout.Toggle(dynamicCockpitLighting, string.Empty);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Cockpit Shake", GUILayout.Width(150));
		cockpitShake = GUILayout.Toggle(cockpitShake, string.Empty);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Lens Flares", GUILayout.Width(150));
		lensFlares = GUILayout.Toggle(lensFlares, string.Empty);
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Persistent Debris", GUILayout.Width(150));
		persistentDebris = GUILayout.Toggle(persistentDebris, string.Empty);
		GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();
		
		// End the scrollview we began above
		GUILayout.EndScrollView();
		
		GUILayout.BeginHorizontal();
		if(GUILayout.Button("Default",GUILayout.Width(100)))
		{
			Default();
		}
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Back",GUILayout.Width(100)))
		{
			OptionsMenu.subMenu = OptionsMenu.SubMenu.Root;
		}
		GUILayout.EndHorizontal();
		
		GUILayout.EndVertical();
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		
		GUILayout.EndArea();

	}
}
