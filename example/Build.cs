/*
 * Creates named game objects, optionally parented and placed at a local position, and attaches the
 * parts the level builders need: a renderer, a text mesh, an Animation, a tiled-texture sprite,
 * and named blank textures and clips. Each helper returns what it made so calls can nest; Text
 * builds on Shown, which builds on Make.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>Small helpers the level builders share, and the art they stand in for (blank).</summary>
public static partial class Levels
{
    static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject g = new GameObject(name);
        // The parent is set before the position, so x, y and z are offsets from the parent; with
        // no parent they are world coordinates.
        if (parent != null) g.transform.parent = parent.transform;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    /// <summary>An object with a renderer.</summary>
    static GameObject Shown(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject g = Make(name, parent, x, y, z);
        g.AddComponent<Renderer>();
        return g;
    }

    static TextMesh Text(string name, GameObject parent)
    {
        return Shown(name, parent).AddComponent<TextMesh>();
    }

    static Animation Animated(GameObject g)
    {
        return g.AddComponent<Animation>();
    }

    static Texture2D Art(string name) { return new Texture2D { name = name }; }
    static AudioClip Sound(string name) { return new AudioClip { name = name }; }

    static List<Texture2D> Arts(string name, int count)
    {
        List<Texture2D> list = new List<Texture2D>();
        // Names get the index appended, so Arts("Planet", 6) yields Planet0 through Planet5.
        for (int i = 0; i < count; i++) list.Add(Art(name + i));
        return list;
    }

    static AnimateTiledTexture Sprite(GameObject g, AnimateTiledTexture.PlayMode mode, params string[] animations)
    {
        AnimateTiledTexture a = g.AddComponent<AnimateTiledTexture>();
        a.startupOption = mode;
        // Each string names an animation and its frames, such as "idle: 0" or "hover: 1-2".
        a.Animations = new List<string>(animations);
        return a;
    }
}
