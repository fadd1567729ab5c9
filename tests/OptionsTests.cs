/*
 * Checks the options menus by driving them with Play scripts, either from the main menu or from a
 * paused mission, then reading the GUI.shown entries and the static option fields. Controls are
 * found by their label or their current value, with an index when a label repeats. A toggle is the
 * control right after its label. Option values persist in statics, so several tests put back what
 * they change.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OptionsTests
{
    /// <summary>
    /// Each entry reads like #1 Button Graphics, and splitting at the first two spaces leaves the
    /// text, here Graphics. Dropping the (off) marker lets disabled controls match too.
    /// </summary>
    static bool Shows(string text) { return GUI.shown.Any(c => c.Split(new[] { ' ' }, 3)[2].Replace(" (off)", "") == text); }

    static void OpenInMenu()
    {
        Play.Level("MainMenu");
        Play.Do("click Options;2");
    }

    static MissionManager OpenInMission()
    {
        Play.Level("CockpitTest");
        // After 400 steps into the cockpit level, tapping F2 opens the options overlay. The
        // returned manager exposes the pause state.
        Play.Do("400;press F2;1;release F2;1");
        return GameObject.Find("Mission Manager").GetComponent<MissionManager>();
    }

    [Fact]
    public void J7_RootPageOpensEachPageAndDoneCloses()
    {
        OpenInMenu();
        Assert.Equal(new[] { "#1 Button Graphics", "#2 Button Sound", "#3 Button Gameplay", "#4 Button Controls", "#5 Button Done" }, GUI.shown);
        Assert.True(Screen.showCursor);
        foreach (string page in new[] { "Graphics", "Sound", "Gameplay", "Controls" })
        {
            Play.Do("click " + page + ";1");
            // Each sub-page offers Back instead of the root page's Done.
            Assert.False(Shows("Done"));
            Assert.True(Shows("Back"));
            Play.Do("click Back;1");
        }
        Play.Do("click Done;1");
        Assert.Empty(GUI.shown);
        Assert.Null(GameObject.Find("Options Menu(Clone)"));
    }

    [Fact]
    public void J7_InTheMissionTheOverlayPausesAndItsKeysUnpauseOrQuit()
    {
        MissionManager mission = OpenInMission();
        Assert.True(mission.isPaused);
        // While the overlay is open the mission is paused and the cursor is free; Done reverses
        // both.
        Assert.False(Screen.lockCursor);
        Play.Do("click Done;1");
        Assert.False(mission.isPaused);
        Assert.True(Screen.lockCursor);

        Play.Do("press F2;1;release F2;1");
        Assert.True(mission.isPaused);
        Play.Do("press F10;1;release F10;1");
        Assert.False(mission.isPaused);
        Assert.Null(GameObject.Find("Options Menu(Clone)"));

        Play.Do("press F2;1;release F2;1;press Escape;1");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void J8_GraphicsStagesTheScreenAndApplyOrBackDecides()
    {
        OpenInMenu();
        Play.Do("click Graphics;1");
        Assert.True(Shows("Windowed"));
        Assert.True(Shows("2x (1280x800)"));
        // Apply stays off until a change is staged. In windowed mode the first > and the whole
        // second arrow pair are off.
        Assert.True(Play.Off(Play.Control("Apply")));
        Assert.True(Play.Off(Play.Control(">", 0)));
        Assert.True(Play.Off(Play.Control("<", 1)) && Play.Off(Play.Control(">", 1)));

        // The third > steps the scale from 2x to 3x and then turns off.
        Play.Set(Play.Control(">", 2), true);
        Play.Do("1");
        Assert.True(Shows("3x (1920x1200)"));
        Assert.True(Play.Off(Play.Control(">", 2)));
        Play.Set(Play.Control("Back"), true);
        Play.Do("1;click Graphics;1");
        Assert.True(Shows("2x (1280x800)"));

        Play.Set(Play.Control(">", 2), true);
        Play.Do("1");
        Assert.False(Play.Off(Play.Control("Apply")));
        Play.Do("click Apply;1");
        Assert.Equal(1920, Screen.width);
        Assert.False(Screen.fullScreen);
        Assert.True(Play.Off(Play.Control("Apply")));

        Play.Set(Play.Control("<", 0), true);
        // Fullscreen disables the scale arrows, and the second pair then chooses a resolution,
        // here 1280x800.
        Play.Do("1");
        Assert.True(Shows("Fullscreen"));
        Assert.True(Play.Off(Play.Control("<", 2)) && Play.Off(Play.Control(">", 2)));
        Play.Set(Play.Control("<", 1), true);
        Play.Do("1");
        Assert.True(Shows("1280x800 (60 Hz)"));
        Play.Do("click Apply;1");
        Assert.True(Screen.fullScreen);
        Assert.Equal(800, Screen.height);

        Play.Set(Play.Control("VSync:") + 1, true);
        Assert.Equal(1, QualitySettings.vSyncCount);
        Play.Set(Play.Control("VSync:") + 1, false);
        Assert.Equal(0, QualitySettings.vSyncCount);
        Play.Set(Play.Control("0", 0), 42.7f);
        Play.Do("1");
        // 42.7 shows as 42%, cut rather than rounded, while the stored value keeps the fraction.
        Assert.True(Shows("42%"));
        Assert.Equal(42.7f, GraphicsOptionsMenu.brightness, 3);
        Play.Set(Play.Control("0"), 0f);
    }

    [Fact]
    public void J9_SoundVolumesDefaultAndBack()
    {
        OpenInMenu();
        Play.Do("click Sound;1");
        Assert.True(Shows("65%"));
        // Sliders are found by their current value: 65 is music and the second 100 is voice. 30.5
        // shows as 30%.
        Play.Set(Play.Control("65"), 30.5f);
        Play.Set(Play.Control("100", 1), 12f);
        Play.Do("1");
        Assert.True(Shows("30%") && Shows("12%"));
        Assert.Equal(12f, SoundOptionsMenu.voiceVolume);
        // A scrollbar answers within its ends.
        Play.Set(Play.Control("30.5"), 150f);
        Play.Do("1");
        Assert.True(Shows("100%"));
        Assert.Equal(100f, SoundOptionsMenu.musicVolume);
        Play.Do("click Default;1");
        Assert.Equal(new[] { 65f, 100f, 100f }, new[] { SoundOptionsMenu.musicVolume, SoundOptionsMenu.soundVolume, SoundOptionsMenu.voiceVolume });
        Play.Do("click Back;1");
        Assert.True(Shows("Graphics"));
    }

    [Fact]
    public void J10_GameplayTogglesReachTheCockpit()
    {
        OpenInMission();
        Play.Do("click Gameplay;1");
        Assert.Equal(6, GUI.shown.Count(c => c.Contains("Toggle True")));
        Play.Set(Play.Control("Show Weapon Flashes") + 1, false);
        Play.Set(Play.Control("Cockpit Shake") + 1, false);
        Assert.False(GameplayOptionsMenu.showWeaponFlashes);
        Assert.False(GameplayOptionsMenu.cockpitShake);
        Play.Do("click Back;1;click Done;1");

        Transform root = GameObject.Find("Cockpit Root").transform;
        // With flashes and shake off, 30 steps of firing make no cockpit flash and leave the
        // root's x at 0. Default later brings both back.
        Play.Do("press Mouse0;30");
        Assert.Equal(0, Engine.scene.Count(g => !g.destroyed && g.name == "CockpitFlash(Clone)"));
        Assert.Equal(0f, root.localPosition.x, 3);
        Play.Do("release Mouse0;press F2;1;release F2;1;click Gameplay;1;click Default;1");
        Assert.True(GameplayOptionsMenu.showWeaponFlashes && GameplayOptionsMenu.cockpitShake && GameplayOptionsMenu.lensFlares);
        Play.Do("click Back;1;click Done;1;press Mouse0;30");
        Assert.True(Engine.scene.Count(g => !g.destroyed && g.name == "CockpitFlash(Clone)") > 0);
        Assert.NotEqual(0f, root.localPosition.x, 3);
    }

    [Fact]
    public void J11_ControlsAimSensitivityAndRebinding()
    {
        OpenInMission();
        Play.Do("click Controls;1");
        Assert.True(Shows("Mouse"));
        // With Mouse shown the < is off, and the mouse scheme hides the nose keys but keeps Fire
        // Guns.
        Assert.True(Play.Off(Play.Control("<")));
        Assert.False(Shows("Nose Left:"));
        Assert.True(Shows("Fire Guns:"));
        Assert.True(Shows("No external controllers detected!"));
        Assert.True(Shows("200%"));

        Play.Set(Play.Control(">"), true);
        Play.Do("1");
        Assert.True(Shows("Controller"));
        Assert.True(Shows("Nose Left:"));
        // Under Controller, the sensitivity slider, found by its value 2, is off.
        Assert.True(Play.Off(Play.Control("2")));
        Play.Set(Play.Control("<"), true);
        Play.Set(Play.Control("Invert Pitch") + 1, true);
        Assert.True(ControlsOptionsMenu.invertPitch);
        Play.Set(Play.Control("Invert Pitch") + 1, false);
        // 1.5 shows as 150%; 10 is held to 3, which shows as 300%, before the slider is reset to
        // 2.
        Play.Set(Play.Control("2"), 1.5f);
        Play.Do("1");
        Assert.True(Shows("150%"));
        // A slider answers within its ends: the cursor stays on the screen.
        Play.Set(Play.Control("1.5"), 10f);
        Play.Do("1");
        Assert.True(Shows("300%"));
        Play.Set(Play.Control("3"), 2f);

        // Clicking a binding waits for the next key. K then replaces the mouse button and fires
        // guns through cInput until Default restores it.
        Play.Set(Play.Control("Left Mouse Button"), true);
        Play.Do("1");
        Assert.True(Shows("Press new key..."));
        Play.Do("press K;1;release K;1");
        Assert.True(Shows("K"));
        Assert.False(Shows("Press new key..."));
        Play.Do("press K;1");
        Assert.True(cInput.GetKey("Fire Guns"));
        Play.Do("release K");
        Play.Do("click Default;1");
        Assert.True(Shows("Left Mouse Button"));
        Play.Do("click Back;1;click Done;1");
    }
}
