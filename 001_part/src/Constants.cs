/*
 * Shared Inspector-serializable value holders and a static class of game-wide tuning values.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BackgroundDetail
{
    public Transform transform;
    public bool fixPositionX;
    public bool fixPositionY;
}

public static class Constants
{
    /// <summary>
    /// These statics are not readonly, so any code can change them at runtime.
    /// </summary>
    public static string True = "1";
    public static string False = "0";

    public static float PickupFlashTime = 2;
    public static float FlashRateTime = 0.1f;

    public static float BulletDeviation = 1;

    public static float CritMultiplierIncrease = 0.5f;

    /// <summary>
    /// Minimum and maximum force vectors for spawning pickups.
    /// </summary>
    public static Vector2 Pickup_AddForceOnSpawnMin = new Vector2(-10, 25);
    public static Vector2 Pickup_AddForceOnSpawnMax = new Vector2(10, 40);

    /// <summary>
    /// White at full, 0.2 and zero alpha.
    /// </summary>
    public static Color ClrEffect_Visible = new Color(1, 1, 1, 1);
    public static Color ClrEffect_HalfVisible = new Color(1, 1, 1, 0.2f);
    public static Color ClrEffect_Invisible = new Color(1, 1, 1, 0);

    /// <summary>
    /// Three opening and closing tag pairs for dialogue text.
    /// </summary>
    public static List<string> ListDialogueTags = new List<string>() { "<imp>", "</imp>", "<angry>", "</angry>", "<fun>", "</fun>" };
}

[System.Serializable]
public class FloatMatrix
{
    public float float1;
    public float float2;

    public FloatMatrix() { }
    public FloatMatrix(float float1, float float2)
    {
        this.float1 = float1;
        this.float2 = float2;
    }

    public float GetMiddlePoint()
    {
        // Average of the two values; for example 2 and 6 give 4.
        return (float1 + float2) / 2;
    }
}

[System.Serializable]
public class StringMatrix
{
    public string str1;
    public string str2;
}

[System.Serializable]
public class IntFloat
{
    public int index;
    public float float1;
}

[System.Serializable]
public class IntEvent
{
    /// <summary>
    /// Pairs an index with a UnityEvent set in the Inspector.
    /// </summary>
    public int index;
    public UnityEngine.Events.UnityEvent events;
}
