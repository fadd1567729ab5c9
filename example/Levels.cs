using UnityEngine;

/// <summary>The game's levels, in build order; each builds just what its scripts look up.</summary>
public static partial class Levels
{
    public static void Register()
    {
        Engine.AddLevel("Intro", Intro);
        Engine.AddLevel("MainMenu", MainMenu);
        Engine.AddLevel("ShipSelect", ShipSelect);
        Engine.AddLevel("CockpitTest", CockpitTest);
        Engine.AddLevel("RaceSelect", RaceSelect);
        Engine.AddLevel("AlienShipSelect", AlienShipSelect);
        Engine.AddLevel("NetworkTest", NetworkTest);
    }
}
