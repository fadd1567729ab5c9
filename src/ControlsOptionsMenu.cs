/*
 * Draws the controls page of the options menu with Unity's immediate-mode GUI. It edits three
 * static settings (aim device, pitch inversion and mouse sensitivity) and the key bindings held by
 * cInput. OnGUI is called for every GUI event but draws nothing unless OptionsMenu.subMenu is
 * Controls, and its Back button sets that shared value to Root. The row helpers are called from
 * inside OnGUI's layout groups, so each one must pair its own Begin and End calls. The settings
 * are static, so their values outlive this component and are shared by every instance.
 */
using UnityEngine;
using UsefulExtensions;

public class ControlsOptionsMenu : MonoBehaviour {

    public static bool aimWithController = false;
    public static float mouseSensitivity = 2.0f;
    public static bool invertPitch = false;

    Vector2 scrollPosition = new Vector2(0, 0);

    /// <summary>
    /// Turns Unity key names into labels for the binding buttons. Mouse0 to Mouse9 become mouse
    /// button text counted from one after the first three, so "Mouse3" gives "Mouse Button 4".
    /// Alpha0 to Alpha9 become the bare digit. Any other name is returned unchanged.
    /// </summary>
    private string BeautifyKeyName( string keyName )
    {
        if( keyName == "Mouse0" )
        {
            return "Left Mouse Button";
        }
        else if( keyName == "Mouse1" )
        {
            return "Right Mouse Button";
        }
        else if( keyName == "Mouse2" )
        {
            return "Middle Mouse Button";
        }
        else if( keyName == "Mouse3" )
        {
            return "Mouse Button 4";
        }
        else if( keyName == "Mouse4" )
        {
            return "Mouse Button 5";
        }
        else if( keyName == "Mouse5" )
        {
            return "Mouse Button 6";
        }
        else if( keyName == "Mouse6" )
        {
            return "Mouse Button 7";
        }
        else if( keyName == "Mouse7" )
        {
            return "Mouse Button 8";
        }
        else if( keyName == "Mouse8" )
        {
            return "Mouse Button 9";
        }
        else if( keyName == "Mouse9" )
        {
            return "Mouse Button 10";
        }
        else if( keyName == "Alpha0" )
        {
            return "0";
        }
        else if( keyName == "Alpha1" )
        {
            return "1";
        }
        else if( keyName == "Alpha2" )
        {
            return "2";
        }
        else if( keyName == "Alpha3" )
        {
            return "3";
        }
        else if( keyName == "Alpha4" )
        {
            return "4";
        }
        else if( keyName == "Alpha5" )
        {
            return "5";
        }
        else if( keyName == "Alpha6" )
        {
            return "6";
        }
        else if( keyName == "Alpha7" )
        {
            return "7";
        }
        else if( keyName == "Alpha8" )
        {
            return "8";
        }
        else if( keyName == "Alpha9" )
        {
            return "9";
        }
        else
            return keyName;
    }

    /// <summary>
    /// The arrow that would pick the device already chosen is greyed out by turning GUI.enabled off
    /// around it. GUI.enabled is then set back on so the controls drawn after it stay active.
    /// </summary>
    private void AimWithRow()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label( "Aim with:", GUILayout.Width( 150 ) );

        if( !aimWithController )
            GUI.enabled = false;

        if( GUILayout.Button( "<", GUILayout.Width( 25 ) ) )
        {
            aimWithController = false;
        }

        if( !GUI.enabled )
            GUI.enabled = true;

        GUILayout.FlexibleSpace();
        GUILayout.Label( aimWithController ? "Controller" : "Mouse" );
        GUILayout.FlexibleSpace();

        if( aimWithController )
            GUI.enabled = false;

        if( GUILayout.Button( ">", GUILayout.Width( 25 ) ) )
        {
            aimWithController = true;
        }

        if( !GUI.enabled )
            GUI.enabled = true;

        GUILayout.EndHorizontal();
    }

    private void MouseSensitivityRow()
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label( "Mouse Sensitivity:", GUILayout.Width( 150 ) );

        if( aimWithController )
            GUI.enabled = false;

        // The slider keeps the value between 0.5 and 3.0. The label shows it truncated as a
        // percentage, so 1.255 reads 125%.
        mouseSensitivity = GUILayout.HorizontalSlider( mouseSensitivity, 0.5f, 3.0f );
        GUILayout.Label( ( (int)( mouseSensitivity * 100 ) ) + "%", GUILayout.Width( 100 ) );

        if( !GUI.enabled )
            GUI.enabled = true;

        GUILayout.EndHorizontal();
    }

    private void ControllerRow()
    {
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        // Chooses the message by how many names Input.GetJoystickNames reports: none, exactly one
        // (quoted by name) or more than one.
        if( Input.GetJoystickNames().Length <= 0 )
            GUILayout.Label( "No external controllers detected!" );
        else if( Input.GetJoystickNames().Length == 1 )
            GUILayout.Label( "External controller '" + Input.GetJoystickNames().GetValue( 0 ) + "' detected!" );
        else
            GUILayout.Label( "Several external controllers detected!" );
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    private void RebindingRow()
    {
        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        // The empty label shown while cInput.scanning is false keeps the row in the layout, so the
        // buttons around it don't shift when the prompt appears.
        GUILayout.Label( cInput.scanning ? "Press new key..." : string.Empty );
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
    }

    void OnGUI() {

        if( OptionsMenu.subMenu != OptionsMenu.SubMenu.Controls )
            return;

        // A fixed 550x550 area centred on the screen; on a 1280x800 screen its corner is at (365,
        // 125). The flexible spaces around the box then centre it inside the area.
        GUILayout.BeginArea( new Rect( ( Screen.width / 2 ) - 275, ( Screen.height / 2 ) - 275, 550, 550 ) );

        GUILayout.FlexibleSpace();

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();

        GUILayout.BeginVertical( "box" );

        // Scroll view container
        scrollPosition = GUILayout.BeginScrollView( scrollPosition );

        GUILayout.BeginVertical( "box" );

        AimWithRow();

        GUILayout.BeginHorizontal();
        GUILayout.Label( "Invert Pitch", GUILayout.Width( 150 ) );
        invertPitch = GUILayout.Toggle( invertPitch, string.Empty );
        GUILayout.EndHorizontal();

        MouseSensitivityRow();

        // Walks cInput's entries from index 4 up to cInput.length, so entries 0 to 3 never get a
        // row here. Entries 4 to 7 only show their name and buttons while aiming with the
        // controller.
        for( int i = 4; i < cInput.length; i++ )
        {
            // Every entry opens a row, even a hidden one. In a hidden row a blank 150-wide label
            // takes the place of the name and buttons.
            GUILayout.BeginHorizontal();

            // Don't display player controls when aiming with the mouse
            if( !aimWithController && i < 8 )
                GUILayout.Label( string.Empty, GUILayout.Width( 150 ) );
            else
            {
                GUILayout.Label( cInput.GetText( i ) + ":", GUILayout.Width( 150 ) );
                // Each entry has two binding slots, y = 1 and y = 2, each shown as a button
                // labelled with its beautified key. Clicking a button passes the entry and slot to
                // cInput.ChangeKey.
                for( int y = 1; y < 3; y++ )
                {
                    if( GUILayout.Button( BeautifyKeyName( cInput.GetText( i, y ) ), GUILayout.Width( 150 ) ) )
                    {
                        cInput.ChangeKey( i, y );
                    }
                }
            }

            GUILayout.EndHorizontal();
        }

        GUILayout.EndVertical();

        // End the scrollview we began above
        GUILayout.EndScrollView();

        ControllerRow();

        RebindingRow();

        GUILayout.BeginHorizontal();
        // Default only calls cInput.ResetInputs and leaves the three static settings as they are.
        if( GUILayout.Button( "Default", GUILayout.Width( 100 ) ) )
        {
            cInput.ResetInputs();
        }
        GUILayout.FlexibleSpace();
        if( GUILayout.Button( "Back", GUILayout.Width( 100 ) ) )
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
