/*
 * Draws the graphics page of the options menu and applies display changes to the screen. Start
 * copies the current display state into private draft fields. The display mode, resolution and
 * window scale rows edit only those drafts and set changesMade, which enables Apply; OnApply then
 * passes the drafts to Screen.SetResolution. VSync, brightness and contrast take effect as soon as
 * they are changed and are not part of Apply. Back reloads the drafts from the live screen,
 * dropping unapplied edits, and sets OptionsMenu.subMenu to Root.
 */
using UnityEngine;

public class GraphicsOptionsMenu : MonoBehaviour {
	
	/// <summary>
	/// Windowed mode uses whole multiples of this base size, from 640x400 at scale 1 to 1920x1200
	/// at scale 3.
	/// </summary>
	private const int originalResolutionX = 640;		
	private const int originalResolutionY = 400;
	
	public static float contrast = 0f;
	public static float brightness = 0;
	
	/// <summary>
	/// DisplayModeRow relies on the values 0 and 1, since it steps the mode with -- and ++ and
	/// stops at these two ends.
	/// </summary>
	public enum DisplayMode {Fullscreen = 0, Windowed = 1};		
	
	private DisplayMode displayMode;
	private int resolutionX;
	private int resolutionY;
	private int refreshRate;
	private int windowScale;
	private bool vSync;
	private bool changesMade = false;
	private Resolution[] resolutions;
	/// <summary>
	/// Holds the index in resolutions of the entry matching the draft width, height and refresh
	/// rate, or -1 when no entry matches.
	/// </summary>
	private int resolutionIndex;
	
	void Start()
	{
		LoadDataFromCurrentSituation();
	}
	/// <summary>
	/// In fullscreen, the draft resolution comes from Screen.currentResolution with scale 1. In
	/// windowed mode it comes from the last entry of Screen.resolutions, and the scale is read from
	/// the window height: 400 gives 1, 800 gives 2, and any other height gives 3.
	/// </summary>
	void LoadDataFromCurrentSituation()
	{
		resolutions = Screen.resolutions;
		vSync = QualitySettings.vSyncCount > 0;
		displayMode = Screen.fullScreen ? DisplayMode.Fullscreen : DisplayMode.Windowed;
		
		if(displayMode == DisplayMode.Fullscreen)
		{
			resolutionX = Screen.currentResolution.width;
			resolutionY = Screen.currentResolution.height;
			refreshRate = Screen.currentResolution.refreshRate;
			windowScale = 1;
		}
		else
		{
			resolutionX = resolutions[resolutions.Length - 1].width;
			resolutionY = resolutions[resolutions.Length - 1].height;
			refreshRate = resolutions[resolutions.Length - 1].refreshRate;
			
			if(Screen.height == originalResolutionY)
			{
				windowScale = 1;
			}
			else if(Screen.height == 800)
			{
				windowScale = 2;
			}
			else
			{
				windowScale =  3;
			}
		}
		
		resolutionIndex = GetResolutionIndex();
	}
	
	/// <summary>
	/// Returns the first entry equal in width, height and refresh rate. At -1, the left arrow in
	/// ResolutionRow stays disabled and the right arrow moves to entry 0.
	/// </summary>
	int GetResolutionIndex()
	{
		for(int i = 0; i < resolutions.Length; i++)
		{
			if(resolutions[i].width == resolutionX && resolutions[i].height == resolutionY && resolutions[i].refreshRate == refreshRate)
			{
				return i;
			}
		}
		
		return -1;
	}
	
	void MarkChange()
	{
		if(!changesMade)
			changesMade = true;
	}
	
	private void DisplayModeRow()
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("Display Mode:", GUILayout.Width(150));
		
		// Disabling each arrow at its end of the enum keeps displayMode at either Fullscreen or
		// Windowed. A change here only marks the draft as changed.
		if(displayMode <= DisplayMode.Fullscreen)
			GUI.enabled = false;
		
		if(GUILayout.Button("<",GUILayout.Width(25)))
		{
			displayMode--;
			MarkChange();
		}
		
		if(!GUI.enabled)
			GUI.enabled = true;
		
		GUILayout.FlexibleSpace();
		GUILayout.Label((displayMode == DisplayMode.Fullscreen) ? "Fullscreen" : "Windowed");
		GUILayout.FlexibleSpace();
		
		if(displayMode >= DisplayMode.Windowed)
			GUI.enabled = false;
		
		if(GUILayout.Button(">",GUILayout.Width(25)))
		{
			displayMode++;
			MarkChange();
		}
		
		if(!GUI.enabled)
			GUI.enabled = true;
		
		GUILayout.EndHorizontal();
	}
	
	private void ResolutionRow()
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("Resolution:", GUILayout.Width(150));
		
		//hit the left
		if(resolutionIndex <= 0 || displayMode == DisplayMode.Windowed)
			GUI.enabled = false;
		
		// Steps through resolutions in the order Screen.resolutions lists them, copying that
		// entry's width, height and refresh rate into the draft.
		if(GUILayout.Button("<",GUILayout.Width(25)))
		{ 
			resolutionIndex--;
			resolutionX = resolutions[resolutionIndex].width;
			resolutionY = resolutions[resolutionIndex].height;
			refreshRate = resolutions[resolutionIndex].refreshRate;
			MarkChange();
		}
		
		if(!GUI.enabled)
			GUI.enabled = true;
		
		// The resolution label is greyed out in windowed mode too, because OnApply ignores the
		// chosen resolution there.
		if(displayMode == DisplayMode.Windowed)
			GUI.enabled = false;
		
		GUILayout.FlexibleSpace();
		GUILayout.Label(resolutionX + "x" + resolutionY + " (" + refreshRate + " Hz)");
		GUILayout.FlexibleSpace();
		
		if(!GUI.enabled)
			GUI.enabled = true;
		
		//hit the right
		if(resolutionIndex >= resolutions.Length-1 || displayMode == DisplayMode.Windowed)
			GUI.enabled = false;
		
		if(GUILayout.Button(">",GUILayout.Width(25)))
		{
			resolutionIndex++;
			resolutionX = resolutions[resolutionIndex].width;
			resolutionY = resolutions[resolutionIndex].height;
			refreshRate = resolutions[resolutionIndex].refreshRate;
			MarkChange();
		}
		
		if(!GUI.enabled)
			GUI.enabled = true;
		
		
		
		GUILayout.EndHorizontal();

	}
	
	private void WindowScalingRow()
	{
	
		GUILayout.BeginHorizontal();
		GUILayout.Label("Window Scaling:", GUILayout.Width(150));
		
		// Scale runs from 1 to 3 and can only be edited in windowed mode. The label shows scale 2
		// as "2x (1280x800)".
		if(windowScale <= 1 || displayMode == DisplayMode.Fullscreen)
			GUI.enabled = false;
		
		if(GUILayout.Button("<",GUILayout.Width(25)))
		{
			windowScale--;
			MarkChange();
		}
		
		if(!GUI.enabled)
			GUI.enabled = true;
		
		if(displayMode == DisplayMode.Fullscreen)
			GUI.enabled = false;
		
		GUILayout.FlexibleSpace();
		GUILayout.Label(windowScale + "x" + " (" + (originalResolutionX * windowScale) + "x" + (originalResolutionY * windowScale) + ")");
		GUILayout.FlexibleSpace();
		
		if(!GUI.enabled)
			GUI.enabled = true;
		
		if(windowScale >= 3 || displayMode == DisplayMode.Fullscreen)
			GUI.enabled = false;
		
		if(GUILayout.Button(">",GUILayout.Width(25)))
		{
			windowScale++;
			MarkChange();
		}
		
		if(!GUI.enabled)
			GUI.enabled = true;
		
		GUILayout.EndHorizontal();

	}
	
	private void VSyncRow()
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("VSync:", GUILayout.Width(150));
		
		// Keeping the previous value means vSyncCount is written only on the frame the toggle
		// flips: 1 when switched on, 0 when switched off, without waiting for Apply.
		bool vSyncTemp = vSync;
		
		vSync = GUILayout.Toggle(vSync,string.Empty);
		
		
		if(vSyncTemp == false && vSync == true)
		{
			QualitySettings.vSyncCount = 1;
		}
		
		else if(vSyncTemp == true  && vSync == false)
		{
			QualitySettings.vSyncCount = 0;
		}
		
		
		GUILayout.EndHorizontal();
	}
	
	void BrightnessRow()
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("Brightness:", GUILayout.Width(150));
		// A scrollbar with zero thumb size over 0 to 100. The label truncates, so 42.7 shows as
		// 42%. Contrast below works the same way.
		brightness = GUILayout.HorizontalScrollbar(brightness,0,0,100,GUILayout.Width(250));
		GUILayout.Label((int)brightness + "%", GUILayout.Width(50));
		GUILayout.EndHorizontal();
	}
	
	void ContrastRow()
	{
		GUILayout.BeginHorizontal();
		GUILayout.Label("Contrast:", GUILayout.Width(150));
		contrast = GUILayout.HorizontalScrollbar(contrast,0,0,100,GUILayout.Width(250));
		GUILayout.Label((int)contrast + "%", GUILayout.Width(50));
		GUILayout.EndHorizontal();
	}

	void BottomRow()
	{
		GUILayout.BeginHorizontal();
		// Apply stays disabled until a draft change is made; toggling VSync or moving the sliders
		// does not enable it.
		if(!changesMade)
			GUI.enabled = false;
		if(GUILayout.Button("Apply", GUILayout.Width(100)))
		{
			OnApply();
		}
		if(!GUI.enabled)
				GUI.enabled = true;
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Back", GUILayout.Width(100)))
		{
			OnBack();
		}
		GUILayout.EndHorizontal();
	}
	
	Vector2 scrollPosition = new Vector2(0,0);
	
	void OnGUI() {
		
		if(OptionsMenu.subMenu != OptionsMenu.SubMenu.Graphics)
			return;
		
		GUILayout.BeginArea(new Rect(Screen.width/2-275,Screen.height/2-275,550,550));
		
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginVertical("box");
		
		// Scroll view container
		scrollPosition = GUILayout.BeginScrollView(scrollPosition);
		
		GUILayout.BeginVertical("box");
		
		DisplayModeRow();
		ResolutionRow();
		WindowScalingRow();
		VSyncRow();
		BrightnessRow();
		ContrastRow();
		
		GUILayout.EndVertical();
		
		// End the scrollview we began above
		GUILayout.EndScrollView();
		
		BottomRow();
		
		GUILayout.EndVertical();
		
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		
		GUILayout.EndArea();
	}
	
	void OnApply()
	{
			// Fullscreen applies the chosen resolution and refresh rate. Windowed applies 640x400
			// times the scale and ignores the chosen resolution.
			if(displayMode == DisplayMode.Fullscreen)
				Screen.SetResolution(resolutionX, resolutionY, true, refreshRate);
			else
				Screen.SetResolution(originalResolutionX * windowScale, originalResolutionY * windowScale, false);
		
			// Clearing the flag disables Apply again until the next edit.
			changesMade = false;
	}
	
	void OnBack()
	{
		// Reloading discards edits that were never applied, so reopening the page shows the live
		// settings.
		LoadDataFromCurrentSituation();
		OptionsMenu.subMenu = OptionsMenu.SubMenu.Root;
		changesMade = false;
	}
}
