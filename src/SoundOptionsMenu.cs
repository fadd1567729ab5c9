/*
 * Draws the sound page while OptionsMenu.subMenu is Sound. Three scrollbars edit the static music,
 * sound and voice volumes from 0 to 100. Default restores the stored defaults, and Back returns
 * subMenu to Root. The volumes are static and shared, but Start resets them to the defaults
 * whenever an instance starts.
 */
using UnityEngine;

public class SoundOptionsMenu : MonoBehaviour
{
	private static float musicVolumeDefault = 65.0f;
	private static float soundVolumeDefault = 100.0f;
	private static float voiceVolumeDefault = 100.0f;
	
	
	/// <summary>
	/// Static initializers run in textual order, so the defaults declared above are already set
	/// here.
	/// </summary>
	public static float musicVolume = musicVolumeDefault;
	public static float soundVolume = soundVolumeDefault;
	public static float voiceVolume = voiceVolumeDefault;
	
	private Vector2 scrollPosition = new Vector2(0, 0);
	
	void Start()
	{
		Default();
	}
	
	void Default()
	{
		musicVolume = musicVolumeDefault;
		soundVolume = soundVolumeDefault;
		voiceVolume = voiceVolumeDefault;
	}
	
	void OnGUI()
	{
		if (OptionsMenu.subMenu != OptionsMenu.SubMenu.Sound) {
			return;
		}
		
		// Uses the same centered 550-pixel area as the root options page, so the pages replace
		// each other in place.
		GUILayout.BeginArea(new Rect(Screen.width/2-275, Screen.height/2-275, 550, 550));
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.BeginVertical("box");	
		
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		
		GUILayout.BeginVertical("box");
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Music Volume:", GUILayout.Width(100));
		// The scrollbar has size 0 and range 0 to 100, so it returns the dragged value directly;
		// the label truncates it, so 64.7 shows as 64%.
		musicVolume = GUILayout.HorizontalScrollbar(musicVolume, 0, 0, 100, GUILayout.Width(150));
		GUILayout.Label((int) musicVolume + "%", GUILayout.Width(50));
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Sound Volume:", GUILayout.Width(100));
		soundVolume = GUILayout.HorizontalScrollbar(soundVolume, 0, 0, 100, GUILayout.Width(150));
		GUILayout.Label((int) soundVolume + "%", GUILayout.Width(50));
		GUILayout.EndHorizontal();
		
		GUILayout.BeginHorizontal();
		GUILayout.Label("Voice Volume:", GUILayout.Width(100));
		voiceVolume = GUILayout.HorizontalScrollbar(voiceVolume, 0, 0, 100, GUILayout.Width(150));
		GUILayout.Label((int) voiceVolume + "%", GUILayout.Width(50));
		GUILayout.EndHorizontal();
		
		
		GUILayout.EndVertical();
		GUILayout.EndScrollView();
		
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Default", GUILayout.Width(100))) {
			Default();
		}
			
		GUILayout.FlexibleSpace();
		
		if (GUILayout.Button("Back", GUILayout.Width(100))) {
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
