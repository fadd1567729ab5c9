/*
 * Plays the intro, the main menu and the selection screens as a player would, with clicks, mouse
 * moves and waits counted in frames at sixty a second. It checks text, camera, fader, button and
 * level changes. Text reads a named object's TextMesh. Screen projects a named object into screen
 * pixels through the camera tagged DisplayCamera, which gives the button test a point to place the
 * mouse over. Many checks rest on exact frame counts, so a timing change in a scene shifts the
 * numbers here.
 */
using System.Diagnostics;
using UnityEngine;
using Xunit;

public class MenuTests
{
    static string Text(string name) { return GameObject.Find(name).GetComponent<TextMesh>().text; }
    static Vector3 Screen(string name)
    {
        return GameObject.FindGameObjectWithTag("DisplayCamera").camera.WorldToScreenPoint(GameObject.Find(name).transform.position);
    }

    [Fact]
    public void J1_IntroTypesItsTextsThenGoesToTheMenuKeepingTheMusic()
    {
        Play.Level("Intro");
        // At 84 frames nothing has been typed; by 180 the first text has begun, and a single frame
        // adds at most one character.
        Play.Do("84");
        Assert.Equal("", Text("Intro Text"));
        Play.Do("96");
        string typed = Text("Intro Text");
        Assert.StartsWith(">>> Warning!", typed);
        Play.Do("1");
        Assert.InRange(Text("Intro Text").Length - typed.Length, 0, 1);
        // The first text clears, the second starts 90 frames later, and it clears 400 frames after
        // that.
        Play.Do("510");
        Assert.Equal("", Text("Intro Text"));
        Play.Do("90");
        Assert.StartsWith("Alex Doe", Text("Intro Text"));
        Play.Do("400");
        Assert.Equal("", Text("Intro Text"));

        // Skip and 140 frames reach MainMenu, and the object tagged Music survives the level
        // change.
        Play.Do("click Skip;140");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.NotNull(GameObject.FindGameObjectWithTag("Music"));
    }

    [Fact]
    public void J1_IntroShipsTurnOnAfterburnerThenAreSteeredAheadOfTheCamera()
    {
        // The turn's roll is drawn at random; with some draws the loop drifts aside for long.
        UnityEngine.Random.seed = 1;
        Play.Level("Intro");
        ShipController ship = GameObject.Find("Intro Ship 0").GetComponent<ShipController>();
        bool burned = false;
        // Runs up to 1800 frames until overRide turns on; afterburn counts only while the ship is
        // still short of z 75.
        for (int i = 0; i < 1800 && !ship.overRide; i++)
        {
            Play.Do("1");
            if (ship.transform.position.z < 75) burned |= ship.afterBurn;
        }
        Assert.True(burned);
        Assert.True(ship.overRide && ship.transform.position.z > 85);
        Transform cam = Camera.main.transform;
        // Once the ship is overridden, its destination is 50 units in front of the main camera.
        Assert.Equal(cam.position + cam.forward * 50, ship.destination);
    }

    [Fact]
    public void J1_TheIntroEndsByItselfAfterFadeOutSeconds()
    {
        Play.Level("Intro");
        // After 1920 frames, 32 seconds, the intro is still playing; 140 more frames reach
        // MainMenu.
        Play.Do("1920");
        Assert.Equal("Intro", Application.loadedLevelName);
        Play.Do("140");
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void J2_MainMenuFollowsTheMouseFetchesNewsAndRunsItsButtons()
    {
        Play.Level("MainMenu");
        Play.Do("mouse 1280 800;2");
        GameObject cursor = GameObject.Find("Cursor");
        // The mouse at 1280,800 puts the cursor at 1/2.1 and 1/3.35 and tilts the camera to Euler
        // -1,1,0; the rotations are compared as strings, which rounds them.
        Assert.Equal(new Vector3(1 / 2.1f, 1 / 3.35f, 0.5f), cursor.transform.localPosition);
        Assert.Equal(Quaternion.Euler(-1, 1, 0).ToString(), GameObject.Find("Main Camera").transform.rotation.ToString());

        FadeObjectInOut fader = GameObject.Find("Backdrop").GetComponent<FadeObjectInOut>();
        Quaternion debris = GameObject.Find("Debris").transform.rotation;
        // The backdrop fader is at 0 after 796 frames, partway through a fade 70 frames later
        // while the debris has turned, and back at 0 after 125 more.
        Play.Do("796");
        Assert.Equal(0f, fader.fadeAlpha);
        Play.Do("70");
        Assert.NotEqual(debris.ToString(), GameObject.Find("Debris").transform.rotation.ToString());
        Assert.InRange(fader.fadeAlpha, 0.01f, 0.99f);
        Play.Do("125");
        Assert.Equal(0f, fader.fadeAlpha);

        // Waits on real time, at most 15 seconds, not on a frame count, while the news reads
        // "Fetching news..."; the text must then be empty.
        Stopwatch clock = Stopwatch.StartNew();
        while (Text("News") == "Fetching news..." && clock.Elapsed.TotalSeconds < 15) Play.Do("1");
        Assert.Equal("", Text("News"));

        Play.Do("click Credits;2");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Play.Do("click Options;1");
        Assert.NotNull(GameObject.Find("Options Menu(Clone)"));
        // Quit doesn't end the game within 60 frames, but it has by 80.
        Play.Do("click Quit;60");
        Assert.False(Engine.quit);
        Play.Do("20");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void J3_PlayRetractsTheMenuFadesAndStartsTheMission()
    {
        Play.Level("Intro");
        // Solo, then 70 frames, opens ShipSelect, where a mouse at 1280,400 eases the camera to x
        // 2 over 120 frames.
        Play.Do("click Skip;140;click Solo;70");
        Assert.Equal("ShipSelect", Application.loadedLevelName);
        Play.Do("mouse 1280 400;120");
        Assert.Equal(2f, GameObject.Find("Main Camera").transform.position.x, 1);
        Play.Do("click OptionsButton_01;1");
        Assert.NotNull(GameObject.Find("Options Menu(Clone)"));
        Play.Do("click PlayButton_01;1");
        // Play enables the panel's retract animation; the music lasts past 60 frames and is gone
        // once CockpitTest loads 210 frames later.
        AnimationState retract = GameObject.Find("Menu Panel").animation["retract"];
        Assert.True(retract.enabled);
        Play.Do("60");
        Assert.NotNull(GameObject.FindGameObjectWithTag("Music"));
        Play.Do("210");
        Assert.Equal("CockpitTest", Application.loadedLevelName);
        Assert.Null(GameObject.FindGameObjectWithTag("Music"));
    }

    [Fact]
    public void J4_SelectScreensEaseTheCameraTowardTheMouse()
    {
        foreach (string level in new[] { "RaceSelect", "AlienShipSelect" })
        {
            Play.Level(level);
            Play.Do("mouse 1280 800;1");
            Transform cam = GameObject.Find("Main Camera").transform;
            float first = cam.position.x;
            // After one frame the camera has moved part way, between 0.01 and 1.9; 120 frames
            // later it has settled at x 2 and y 1, to one decimal.
            Assert.InRange(first, 0.01f, 1.9f);
            Play.Do("120");
            Assert.Equal(2f, cam.position.x, 1);
            Assert.Equal(1f, cam.position.y, 1);
            Assert.True(GameObject.Find("Cursor").transform.localPosition.x > 0.15f);
        }
    }

    [Fact]
    public void J5_ButtonsHoverAndCountAPressOnReleaseOverThem()
    {
        Play.Level("MainMenu");
        GameObject solo = GameObject.Find("Solo");
        ButtonController button = solo.GetComponent<ButtonController>();
        AnimateTiledTexture anim = solo.GetComponent<AnimateTiledTexture>();
        Play.Do("2");
        Assert.Equal(0, anim.CurrentFrame);
        Vector3 over = Screen("Solo");
        Play.Do("mouse " + over.x + " " + over.y + ";2");
        // Hovering over the button moves its animation to cell 1 or 2.
        Assert.InRange(anim.CurrentFrame, 1, 2);
        // A press released away from the button, at 640,400, doesn't count and resets it to cell
        // 0; a press released back over it does count.
        Play.Do("press Mouse0;1;mouse 640 400;release Mouse0;1");
        Assert.False(button.hasBeenPressed);
        Assert.Equal(0, anim.CurrentFrame);
        Play.Do("press Mouse0;1;mouse " + over.x + " " + over.y + ";release Mouse0;1");
        Assert.True(button.hasBeenPressed);
    }
}
