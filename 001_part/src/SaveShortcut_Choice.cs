/*
 * Gives each tracked story choice its own public method that takes a single string, so a
 * UnityEvent can record that choice's result. Each method passes a fixed key and the given result
 * to SaveSystem.Save_Choice.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;

public class SaveShortcut_Choice : MonoBehaviour
{
    /// <summary>
    /// Every call writes the whole choice file at once, so recording several choices in a row
    /// rewrites it once per call.
    /// </summary>
    public void Save_Choice_Sidekick_Case1(string result) {
        SaveSystem.Save_Choice(SaveData_Choice_Key.Sidekick_Case1, result);
    }
    public void Save_Choice_Prison_MiniLevel_Inmate(string result) {
        SaveSystem.Save_Choice(SaveData_Choice_Key.Prison_MiniLevel_Inmate, result);
    }
    public void Save_Choice_Prison_MiniLevel_Quiz(string result) {
        SaveSystem.Save_Choice(SaveData_Choice_Key.Prison_MiniLevel_Quiz, result);
    }
    public void Save_Choice_Prison_MiniLevel_GunFight(string result) {
        SaveSystem.Save_Choice(SaveData_Choice_Key.Prison_MiniLevel_GunFight, result);
    }
    public void Save_Choice_Prison_MiniLevel_Puzzle(string result) {
        SaveSystem.Save_Choice(SaveData_Choice_Key.Prison_MiniLevel_Puzzle, result);
    }
    public void Save_Choice_End(string result) {
        SaveSystem.Save_Choice(SaveData_Choice_Key.End, result);
    }
}
