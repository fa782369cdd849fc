// Frames as the host runs them (host/Program.cs Frame): the engine's frame, then the
// contacts and the player's animation events the engine would report.
using UnityEngine;

public static class PlayerFrames
{
    public static void Frame() => Program.Frame();


    /// <summary>A level from a fresh start, run until the player stands on the floor.</summary>
    public static Player Level()
    {
        World.StartLevel();
        Frame();
        return World.Player;
    }

    /// <summary>A quick fall, until the floor's contact lands the player, who stops there.</summary>
    public static void FallToFloor(Player p)
    {
        p.rBody.velocity = new Vector2(0, -10);
        for (int i = 0; i < 120 && !p.cController.m_Grounded; i++) Frame();
        p.rBody.velocity = Vector2.zero;
    }

    public static Enemy FirstEnemy() => World.Enemies()[0];
}
