using UnityEngine;

/// <summary>
/// Data asset that RogueModeManager references; no script reads a value from it.
/// </summary>
public class RogueModeData : ScriptableObject
{
}
