/*
 * Builds the menu levels, each around a display camera nested under a main camera. MainMenu,
 * ShipSelect, RaceSelect and AlienShipSelect put their script on that main camera; Intro puts
 * LogoIntro on its own object. Intro and MainMenu share the planet, backdrop, debris and
 * lens-flare pieces. Buttons are 3D objects with colliders, which Program.Click reaches through
 * the display camera.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>Levels Intro, MainMenu, ShipSelect, RaceSelect and AlienShipSelect.</summary>
public static partial class Levels
{
    /// <summary>The camera the 3D buttons are clicked through, tagged DisplayCamera.</summary>
    static GameObject DisplayCamera()
    {
        GameObject main = Make("Main Camera");
        main.tag = "MainCamera";
        main.AddComponent<Camera>();
        // Nesting the display camera under Main Camera is what lets builders below reach the main
        // camera through camera.transform.parent.
        GameObject display = Make("Display Camera", main);
        // Program.Click looks up this tag and projects a button's collider center through this
        // camera to place the mouse.
        display.tag = "DisplayCamera";
        display.AddComponent<Camera>();
        return display;
    }

    static ButtonController Button(string label, float x, float y)
    {
        GameObject g = Shown(label, null, x, y, 10);
        // Click aims at this collider's bounds center, so a button without a collider can't be
        // clicked.
        g.AddComponent<SphereCollider>().radius = 0.6f;
        // Frame 0 is the idle animation and frames 1-2 the hover.
        Sprite(g, AnimateTiledTexture.PlayMode.PlayAndLoop, "idle: 0", "hover: 1-2");
        Text(label + " Text", g);
        ButtonController b = g.AddComponent<ButtonController>();
        // The label is also the object's name, which Click finds with GameObject.Find; "click
        // Solo" reaches the Solo button.
        b.ButtonLabel = label;
        return b;
    }

    static GameObject Cursor(GameObject camera)
    {
        // As the camera's child, the cursor sits half a unit in front of it and moves with it.
        GameObject cursor = Shown("Cursor", camera, 0, 0, 0.5f);
        Sprite(cursor, AnimateTiledTexture.PlayMode.PlayAndLoop, "loop: 0-3", "click: 4-7");
        return cursor;
    }

    static GameObject PlanetWithAnimation()
    {
        GameObject planet = Shown("Planet", null, 0, 0, 200);
        Animated(planet)["PlanetAnimation"].speed = 1;
        return planet;
    }

    static GameObject Backdrop(out FadeObjectInOut fader)
    {
        GameObject backdrop = Shown("Backdrop", null, 0, 0, 300);
        Animated(backdrop)["BackgroundAnimation"].speed = 1;
        // The out parameter lets a caller store the fader in its own field within the same call,
        // as Intro and MainMenu do.
        fader = backdrop.AddComponent<FadeObjectInOut>();
        return backdrop;
    }

    static GameObject LensFlareFader()
    {
        GameObject g = Make("Lens Flare Fader", null, 0, 0, 250);
        g.AddComponent<SphereCollider>();
        return g;
    }

    static void Intro()
    {
        DisplayCamera();
        GameObject music = Make("Music");
        music.tag = "Music";
        music.AddComponent<AudioSource>().clip = Sound("Theme");
        music.AddComponent<KeepObject>();

        GameObject intro = Make("Logo Intro");
        Animated(intro)["LogoIntro"].speed = 1;
        LogoIntro logo = intro.AddComponent<LogoIntro>();
        logo.timeScale = 1;
        logo.textObj = Text("Intro Text", intro);
        logo.Planet = PlanetWithAnimation();
        logo.planetTextures = Arts("Planet", 6).ToArray();
        logo.Background = Backdrop(out logo.backgroundFader);
        logo.Debris = Make("Debris").transform;
        logo.lensflareFader = LensFlareFader();
        logo.SkipButton = Button("Skip", 3, -2);

        for (int i = 0; i < 2; i++)
        {
            ShipController ship = Ship("Intro Ship " + i, ShipController.defineFaction.Procyon, ShipController.defineClass.Fighter);
            // Ship 0 lands at (-10, 0, 160) and ship 1 at (10, 0, 190); both face down the
            // negative z axis.
            ship.transform.position = new Vector3(i * 20 - 10, 0, 160 + i * 30);
            ship.transform.rotation = Quaternion.LookRotation(Vector3.back);
            ship.gameObject.AddComponent<IntroAI>();
        }
    }

    static void MainMenu()
    {
        GameObject camera = DisplayCamera();
        // The parent of the display camera is the Main Camera object that DisplayCamera made.
        MainMenu menu = camera.transform.parent.gameObject.AddComponent<MainMenu>();
        menu.mainMenuRoot = Make("Main Menu Root");
        menu.Planet = PlanetWithAnimation();
        menu.planetTextures = Arts("Planet", 6).ToArray();
        menu.Background = Backdrop(out menu.backgroundFader);
        menu.Debris = Make("Debris").transform;
        menu.lensflareFader = LensFlareFader();
        menu.mMButtonSolo = Button("Solo", -4, 2);
        menu.mMButtonMulti = Button("Multi", -4, 1);
        menu.mMButtonOptions = Button("Options", -4, 0);
        menu.mMButtonCredits = Button("Credits", -4, -1);
        menu.mMButtonQuit = Button("Quit", -4, -2);
        menu.optionsMenu = OptionsOverlay();
        menu.mMCursor = Cursor(camera);
        // This is the same AnimateTiledTexture that Cursor added to the cursor object.
        menu.CursorControl = menu.mMCursor.GetComponent<AnimateTiledTexture>();
        menu.displayText = Text("News", menu.mainMenuRoot);
        // While active, Screen lists this as "News: Fetching news...".
        menu.displayText.text = "Fetching news...";
    }

    static void ShipSelect()
    {
        GameObject camera = DisplayCamera();
        HumanShipSelect select = camera.transform.parent.gameObject.AddComponent<HumanShipSelect>();
        select.mMCursor = Cursor(camera);
        select.floatingMenu = Make("Floating Menu");
        Animated(Make("Menu Panel", select.floatingMenu))["retract"].speed = 1;
        select.optionsMenu = OptionsOverlay();
        // These two buttons are kept in no field here; Click finds them by object name.
        Button("PlayButton_01", 2, 0);
        Button("OptionsButton_01", 2, -1.5f);
    }

    static void RaceSelect()
    {
        GameObject camera = DisplayCamera();
        camera.transform.parent.gameObject.AddComponent<RaceSelect>().mMCursor = Cursor(camera);
    }

    static void AlienShipSelect()
    {
        GameObject camera = DisplayCamera();
        camera.transform.parent.gameObject.AddComponent<AlienShipSelect>().mMCursor = Cursor(camera);
    }
}
