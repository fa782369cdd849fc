/*
 * Holds the serializable records that make up a save: equipment unlocks, achievements, story
 * choices, level progress, audio, general and video settings, and tutorial flags. The
 * dictionary-backed classes share one pattern. The constructor seeds default entries, GetData
 * returns a fallback for a missing key, and SetData inserts the key or overwrites it.
 * SaveData_Level also stamps the running application version when it is built from gameplay
 * values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SavaData_Equipment
{
    public Dictionary<SaveData_Equipment_Key, bool> dicEquipments;

    /// <summary>
    /// A missing key reads as locked (false) and is not added.
    /// </summary>
    public bool GetData(SaveData_Equipment_Key key)
    {
        if(!dicEquipments.ContainsKey(key))
        {
            return false;
        }
        return dicEquipments[key];
    }

    public void SetData(SaveData_Equipment_Key key, bool result)
    {
        if (dicEquipments.ContainsKey(key))
        {
            dicEquipments[key] = result;
        }
        else
        {
            dicEquipments.Add(key, result);
        }
    }

    /// <summary>
    /// Seeds each listed key as false, so most reads find a real entry.
    /// </summary>
    public SavaData_Equipment()
    {
        Dictionary<SaveData_Equipment_Key, bool> data = new Dictionary<SaveData_Equipment_Key, bool>();

        data.Add(SaveData_Equipment_Key.Boomerang, false);
        data.Add(SaveData_Equipment_Key.Hammer, false);
        data.Add(SaveData_Equipment_Key.Shield, false);
        data.Add(SaveData_Equipment_Key.DodgeAttack, false);
        data.Add(SaveData_Equipment_Key.ShieldAttack, false);
        data.Add(SaveData_Equipment_Key.RangedWeapon, false);

        data.Add(SaveData_Equipment_Key.Hammer_Combo, false);
        data.Add(SaveData_Equipment_Key.Hammer_Combo2, false);
        data.Add(SaveData_Equipment_Key.Ranged_Combo, false);
        data.Add(SaveData_Equipment_Key.Boomerang2, false);
        data.Add(SaveData_Equipment_Key.Boomerang_Electric, false);
        data.Add(SaveData_Equipment_Key.Dodge_Combo, false);
        data.Add(SaveData_Equipment_Key.Dodge_Combo_Tip1, false);

        data.Add(SaveData_Equipment_Key.AnomalyPower_Gravity, false);
        data.Add(SaveData_Equipment_Key.AnomalyPower_Wrestler, false);
        data.Add(SaveData_Equipment_Key.AnomalyPower_Coin, false);

        data.Add(SaveData_Equipment_Key.Empty, false);

        dicEquipments = data;
    }

    /// <summary>
    /// SetData also adds Hammer_Combo3, which the constructor does not seed, and Empty stays false.
    /// </summary>
    public void SetAllDataToTrue()
    {
        // Update the list every time you add another content.
        SetData(SaveData_Equipment_Key.Boomerang, true);
        SetData(SaveData_Equipment_Key.Hammer, true);
        SetData(SaveData_Equipment_Key.Shield, true);
        SetData(SaveData_Equipment_Key.DodgeAttack, true);
        SetData(SaveData_Equipment_Key.ShieldAttack, true);
        SetData(SaveData_Equipment_Key.RangedWeapon, true);

        // combo
        SetData(SaveData_Equipment_Key.Hammer_Combo, true);
        SetData(SaveData_Equipment_Key.Hammer_Combo2, true);
        SetData(SaveData_Equipment_Key.Hammer_Combo3, true);
        SetData(SaveData_Equipment_Key.Ranged_Combo, true);
        SetData(SaveData_Equipment_Key.Boomerang2, true);
        SetData(SaveData_Equipment_Key.Boomerang_Electric, true);
        SetData(SaveData_Equipment_Key.Dodge_Combo, true);
        SetData(SaveData_Equipment_Key.Dodge_Combo_Tip1, true);
        // anomaly
        SetData(SaveData_Equipment_Key.AnomalyPower_Gravity, true);
        SetData(SaveData_Equipment_Key.AnomalyPower_Wrestler, true);
        SetData(SaveData_Equipment_Key.AnomalyPower_Coin, true);
    }
}

[Serializable]
public class SaveData_Achievement
{
    public List<SaveData_AchievementItem> listAchievementItems;

    public SaveData_Achievement()
    {
        listAchievementItems = new List<SaveData_AchievementItem>();
    }

    /// <summary>
    /// A linear search returns the first item with a matching ID. An unknown ID creates, stores and
    /// returns a locked item, so reads can grow the list.
    /// </summary>
    public SaveData_AchievementItem GetAchievementItem(string achievementID)
    {
        foreach (var item in listAchievementItems)
        {
            if(item.achievementID == achievementID)
            {
                return item;
            }
        }

        SaveData_AchievementItem newAchievement = new SaveData_AchievementItem(achievementID, false);
        listAchievementItems.Add(newAchievement);
        return newAchievement;
    }
}

[Serializable]
public class SaveData_AchievementItem
{
    public string achievementID;
    public bool unlocked;
    public string statProgressID;
    public int statProgressValue_Cur;
    public int statProgressValue_Goal;

    public SaveData_AchievementItem()
    {
        achievementID = "";
        unlocked = false;
        statProgressID = "";
        statProgressValue_Cur = 0;
        // New items default to a progress goal of 50 with nothing counted yet.
        statProgressValue_Goal = 50;
    }

    public SaveData_AchievementItem(string achievementID, bool unlocked)
    {
        this.achievementID = achievementID;
        this.unlocked = unlocked;
        statProgressID = "";
        statProgressValue_Cur = 0;
        statProgressValue_Goal = 50;
    }

    public SaveData_AchievementItem(string achievementID, string statProgressID, int statProgressValue_Cur, int statProgressValue_Goal)
    {
        this.achievementID = achievementID;
        this.unlocked = false;
        this.statProgressID = statProgressID;
        this.statProgressValue_Cur = statProgressValue_Cur;
        this.statProgressValue_Goal = statProgressValue_Goal;
    }
}

[Serializable]
public class SaveData_Choice
{
    public Dictionary<SaveData_Choice_Key, string> dicChoices;

    /// <summary>
    /// Unset choices read as "", which Portal's "sidekick" test sends down the other branch.
    /// </summary>
    public string GetData(SaveData_Choice_Key key)
    {
        if (!dicChoices.ContainsKey(key))
        {
            return "";
        }
        return dicChoices[key];
    }

    public void SetData(SaveData_Choice_Key key, string result)
    {
        if (dicChoices.ContainsKey(key))
        {
            dicChoices[key] = result;
        }
        else
        {
            dicChoices.Add(key, result);
        }
    }

    public SaveData_Choice()
    {
        Dictionary<SaveData_Choice_Key, string> data = new Dictionary<SaveData_Choice_Key, string>();

        data.Add(SaveData_Choice_Key.Empty, "");
        data.Add(SaveData_Choice_Key.Sidekick_Case1, "");
        data.Add(SaveData_Choice_Key.Prison_MiniLevel_Inmate, "");
        data.Add(SaveData_Choice_Key.Prison_MiniLevel_Quiz, "");
        data.Add(SaveData_Choice_Key.Prison_MiniLevel_GunFight, "");
        data.Add(SaveData_Choice_Key.Prison_MiniLevel_Puzzle, "");

        dicChoices = data;
    }
}

[Serializable]
public class SaveData_Level
{
    [Header("Level")]
    public int lvlIndex;
    public int furthestLvlIndex;

    public bool newGamePlusUnlocked;
    public bool onNewGamePlus;

    [Header("Player Variables")]
    public PickupTypes weaponType = PickupTypes.Empty;
    public int ammo;
    public bool playerDisguised;
    public float barValue_AnomalyPower_Gravity = -1;
    public float barValue_AnomalyPower_Wrestler = -1;
    public float barValue_AnomalyPower_Coin = -1;

    [Header("Game Version")]
    public int version;

    public SaveData_Level()
    {
        lvlIndex = -1;
        furthestLvlIndex = -1;

        newGamePlusUnlocked = false;
        onNewGamePlus = false;

        weaponType = PickupTypes.Empty;
        ammo = 0;
        playerDisguised = false;
        barValue_AnomalyPower_Gravity = -1;
        barValue_AnomalyPower_Wrestler = -1;
        barValue_AnomalyPower_Coin = -1;

        version = 0;
    }

    /// <summary>
    /// furthestLvlIndex is raised to lvlIndex when it is lower; for example (5, 3) stores 5 for
    /// both.
    /// </summary>
    public SaveData_Level(int lvlIndex, int furthestLvlIndex, PickupTypes weaponType, int ammo, bool playerDisguised, float barValue_AnomalyPower_Gravity , float barValue_AnomalyPower_Wrestler, float barValue_AnomalyPower_Coin, bool newGamePlusUnlocked, bool onNewGamePlus)
    {
        this.lvlIndex = lvlIndex;
        if (lvlIndex > furthestLvlIndex)
        {
            furthestLvlIndex = lvlIndex;
        }
        this.furthestLvlIndex = furthestLvlIndex;
        this.weaponType = weaponType;
        this.ammo = ammo;
        this.playerDisguised = playerDisguised;

        this.barValue_AnomalyPower_Gravity = barValue_AnomalyPower_Gravity;
        this.barValue_AnomalyPower_Wrestler = barValue_AnomalyPower_Wrestler;
        this.barValue_AnomalyPower_Coin = barValue_AnomalyPower_Coin;

        // Dots are stripped before parsing, so "1.2.3" gives 123. A result that isn't an integer
        // makes TryParse leave version at 0.
        int.TryParse(Application.version.Replace(".", ""), out version);

        this.newGamePlusUnlocked = newGamePlusUnlocked;
        this.onNewGamePlus = onNewGamePlus;
    }
}

[Serializable]
public class SaveData_SettingsAudio
{
    public Dictionary<AudioType, float> dicAudioVolumes;

    /// <summary>
    /// A missing key is added with its default (0.8 for Master and Music, 1 otherwise) before it is
    /// returned, so reading fills in the dictionary.
    /// </summary>
    public float GetData(AudioType key)
    {
        if (!dicAudioVolumes.ContainsKey(key))
        {
            float _vol = 1;
            if (key == AudioType.Master)
            {
                _vol = 0.8f;
            }
            else if (key == AudioType.Music)
            {
                _vol = 0.8f;
            }
            dicAudioVolumes.Add(key, _vol);
        }
        return dicAudioVolumes[key];
    }

    public void SetData(AudioType key, float vol)
    {
        if (dicAudioVolumes.ContainsKey(key))
        {
            dicAudioVolumes[key] = vol;
        }
        else
        {
            dicAudioVolumes.Add(key, vol);
        }
    }

    public SaveData_SettingsAudio()
    {
        Dictionary<AudioType, float> dicVolumes = new Dictionary<AudioType, float>();

        dicVolumes.Add(AudioType.Master, 0.8f);
        dicVolumes.Add(AudioType.Music, 0.8f);
        dicVolumes.Add(AudioType.Ambient, 1f);
        dicVolumes.Add(AudioType.SFX, 1f);

        dicAudioVolumes = dicVolumes;
    }
}

[Serializable]
public class SaveData_SettingsGeneral
{
    public string lang = "";
    /// <summary>
    /// The field initializers and the constructor set the same defaults.
    /// </summary>
    public Difficulty difficulty = Difficulty.Normal;
    public bool attakWarningUI = true;
    public bool vibration = true;
    public bool screenShake = true;
    public bool screenFlash = true;
    public bool uiVisibility = true;
    public bool bloodDisabled;
    public bool cheatOn;
    public string inputConfig = "";

    public SaveData_SettingsGeneral()
    {
        lang = "";
        difficulty = Difficulty.Normal;
        attakWarningUI = true;
        vibration = true;
        screenShake = true;
        screenFlash = true;
        uiVisibility = true;
        bloodDisabled = false;
        cheatOn = false;
        inputConfig = "";
    }
}

[Serializable]
public class SaveData_SettingsVideo
{
    public int width;
    public int height;
    public bool fullScreen = true;
    public bool vsync = true;
}

[Serializable]
public class SaveData_Tutorial
{
    public bool rangedWeapon_Fire;
}
