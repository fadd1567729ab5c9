using UnityEngine;

/// <summary>The game's levels, in build order; each builds just what its scripts look up.</summary>
public static partial class Levels
{
    public static void Register()
    {
        Engine.AddLevel("CockpitTest", CockpitTest);
    }
}
