/*
 * Runs sprite-sheet animation through the engine's step loop and checks it frame by frame, then
 * calls the coordinate converter directly. Frames steps the engine n times and records
 * AnimateTiledTexture.CurrentFrame after each step, so a list reads as a timeline at six steps per
 * tenth of a second. Sprite resets the engine before building a bare object with a renderer and an
 * animator, and the material checks read that renderer's material back.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class CoreTests
{
    /// <summary>The frames a sprite shows over n frames of play.</summary>
    static List<int> Frames(AnimateTiledTexture anim, int n)
    {
        List<int> frames = new List<int>();
        // The step comes before the read, so element 0 is the frame after one step, not the frame
        // before any.
        for (int i = 0; i < n; i++) { Engine.Step(); frames.Add(anim.CurrentFrame); }
        return frames;
    }

    [Fact]
    public void J6_TheMainMenuCursorLoopsAndShowsItsClickFramesWhileMouse0IsHeld()
    {
        Play.Level("MainMenu");
        GameObject cursor = GameObject.Find("Cursor");
        AnimateTiledTexture anim = cursor.GetComponent<AnimateTiledTexture>();
        // "loop: 0-3" at 10 fps: each cell a tenth of a second, then back to the first.
        List<int> loop = Frames(anim, 60);
        // Distinct and OrderBy compare the set of cells seen rather than their order, so this
        // holds whichever cell the 60 steps start on.
        Assert.Equal(new[] { 0, 1, 2, 3 }, loop.Distinct().OrderBy(f => f));
        // IndexOf finds the first step showing cell 3; six steps later, a tenth of a second, the
        // loop must be back at 0. A four-cell loop at six steps a cell takes 24 steps, so that
        // first 3 falls well inside the 60 frames.
        Assert.Equal(0, loop[loop.IndexOf(3) + 6]);

        Play.Do("press Mouse0");
        // All 60 frames while Mouse0 is held must stay in the click cells 4 to 7.
        Assert.All(Frames(anim, 60), f => Assert.InRange(f, 4, 7));
        // Cell 4 + k of the 4x4 sheet is column k of row 1.
        Assert.Equal(new Vector2(anim.CurrentFrame % 4 * 0.25f, 0.5f), cursor.renderer.material.GetTextureOffset("_MainTex"));
        // One frame after the release the cursor must be back in its 0-3 loop.
        Play.Do("release Mouse0;1");
        Assert.InRange(anim.CurrentFrame, 0, 3);
    }

    /// <summary>A sprite sheet on an object with a renderer, run by the loop.</summary>
    static AnimateTiledTexture Sprite()
    {
        // The reset comes first, so the sprite is built in a fresh engine state rather than in a
        // level an earlier test loaded.
        Engine.Reset();
        GameObject sprite = new GameObject("sprite");
        sprite.AddComponent<Renderer>();
        return sprite.AddComponent<AnimateTiledTexture>();
    }

    [Fact]
    public void J6_SpriteSheetSequencesPlayThroughTheLoop()
    {
        AnimateTiledTexture anim = Sprite();
        GameObject sprite = anim.gameObject;
        anim.Animations = new List<string> { "idle: 0-3", "hit: 2x 4-5", "no sequence here" };

        // The list is parsed during the step rather than at assignment, so the parse message is
        // captured around Engine.Step.
        string log = Play.Output(() => Engine.Step());
        Assert.Contains("Could not parse animation: 'no sequence here'", log);
        Assert.Equal(new[] { 0, 1, 2, 3 }, anim.ParsedAnimations["idle"]);
        // "2x 4-5" repeats the range twice, giving 4,5,4,5; the third entry fails to parse and is
        // left out, so two keys remain.
        Assert.Equal(new[] { 4, 5, 4, 5 }, anim.ParsedAnimations["hit"]);
        Assert.Equal(2, anim.ParsedAnimations.Count);

        List<int> changes = new List<int>();
        // Only the new frame of each change is recorded.
        anim.AnimationFrameChanged += (from, to) => changes.Add(to);
        anim.PlayAnim("hit", AnimateTiledTexture.PlayMode.Play);
        for (int i = 0; i < 6; i++) Engine.Step();
        // 0.1 s at 10 fps: the second cell of "hit", frame 5, is column 1 and row 1 of the 4x4 sheet.
        Assert.Equal(5, anim.CurrentFrame);
        Material mat = sprite.renderer.material;
        Assert.Equal(new Vector2(0.25f, 0.5f), mat.GetTextureOffset("_MainTex"));
        // A 4x4 sheet gives each cell a quarter of the texture both ways, hence a scale of 0.25.
        Assert.Equal(new Vector2(0.25f, 0.25f), mat.scales["_MainTex"]);
        Assert.False(anim.isDone);

        // Another half second is well past the sequence's four cells, so isDone is set and the
        // last cell, 5, stays shown.
        for (int i = 0; i < 30; i++) Engine.Step();
        Assert.True(anim.isDone);
        Assert.Equal(5, anim.CurrentFrame);
        // Four change events, one for each cell of "hit", in the order played.
        Assert.Equal(new[] { 4, 5, 4, 5 }, changes);
    }

    [Fact]
    public void J6_ScriptControlledFramesComeFromSetCurrentFrame()
    {
        AnimateTiledTexture anim = Sprite();
        GameObject sprite = anim.gameObject;
        anim.startupOption = AnimateTiledTexture.PlayMode.ScriptControlled;
        Engine.Step();
        anim.SetCurrentFrame(6);
        // The step after SetCurrentFrame(6) applies it: cell 6 is column 6 % 4 = 2, x 0.5, in row
        // 1, y 0.5.
        Engine.Step();
        Assert.Equal(new Vector2(0.5f, 0.5f), sprite.renderer.material.GetTextureOffset("_MainTex"));
    }

    [Fact]
    public void J32_CartesianToSphericalAndRotationMatrix()
    {
        // Both angles start at 9, so the assertions show that the call overwrote them.
        float theta = 9, phi = 9;
        Converter.CartesianToSpherical(new Vector3(1, 0, 0), ref theta, ref phi, 1e-6f);
        Assert.Equal(Mathf.PI / 2, theta, 4);
        Assert.Equal(0f, phi, 4);
        Converter.CartesianToSpherical(new Vector3(0, 2, 0), ref theta, ref phi, 1e-6f);
        Assert.Equal(0f, theta, 4);
        Assert.Equal(Mathf.PI / 2, phi, 4);
        // Shorter than the tolerance: both angles are zero.
        Converter.CartesianToSpherical(new Vector3(1e-4f, 1e-4f, 0), ref theta, ref phi, 1e-3f);
        // Exact zeros: the π/2 that the previous call left in phi must be replaced.
        Assert.Equal(0f, theta);
        Assert.Equal(0f, phi);

        // The columns are the second, third and first arguments in that order, not normalized
        // (lengths 3, 4 and 2), and the fourth column is 0,0,0,1.
        Matrix4x4 m = Converter.DirectionVectorsToRotationMatrix(new Vector3(0, 0, 2), new Vector3(3, 0, 0), new Vector3(0, 4, 0));
        Assert.Equal(new[] { 3f, 0, 0, 0 }, new[] { m[0, 0], m[1, 0], m[2, 0], m[3, 0] });
        Assert.Equal(new[] { 0f, 4, 0, 0 }, new[] { m[0, 1], m[1, 1], m[2, 1], m[3, 1] });
        Assert.Equal(new[] { 0f, 0, 2, 0 }, new[] { m[0, 2], m[1, 2], m[2, 2], m[3, 2] });
        Assert.Equal(new[] { 0f, 0, 0, 1 }, new[] { m[0, 3], m[1, 3], m[2, 3], m[3, 3] });
    }
}
