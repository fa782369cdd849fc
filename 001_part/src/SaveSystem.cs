/*
 * Reads and writes the game's persistent data as one binary-serialized file per category: level,
 * upgrade, choice, equipment, tutorial, three settings groups and achievements. The files sit
 * under a per-user folder in Application.persistentDataPath. Each Load_ method returns a static
 * in-memory instance, reading the file only the first time or creating a new object when none is
 * stored. Callers change that shared instance and a Save_ call writes it. Upgrade and equipment
 * also allow deferred writes: a dirty flag is set by the Cache_ methods and checked by SaveCache_.
 * Delete methods remove files and drop the matching in-memory instances so the next load starts
 * fresh.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.InputSystem;



public class SaveSystem
{
    /// <summary>
    /// Maps each category key to its file name. GetAllFiles lists the nine files that Delete_All
    /// and Delete_All_NewGame walk through.
    /// </summary>
    public static class SaveFileKeys {
        public static string level = "level";
        public static string upgrade = "upgrade";
        public static string choice = "choice";
        public static string equipment = "equipment";
        public static string tutorial = "tutorial";
        public static string settings_audio = "settings_audio";
        public static string settings_general = "settings_general";
        public static string settings_video = "settings_video";
        public static string achievement = "achievement";

        public static string[] GetAllKeys() {
            return new string[] {
                level, upgrade, choice, equipment, tutorial, settings_audio, settings_general, settings_video, achievement
            };
        }
        public static string[] GetAllFiles() {
            return new string[] {
                GetFileName(level), GetFileName(upgrade), GetFileName(choice), GetFileName(equipment), GetFileName(tutorial), GetFileName(settings_audio), GetFileName(settings_general), GetFileName(settings_video), GetFileName(achievement)
            };
        }
        /// <summary>
        /// For example, the key "level" becomes "level.bin", which callers place inside the user
        /// folder.
        /// </summary>
        public static string GetFileName(string key) {
            return key + ".bin";
        }
    }


    /// <summary>
    /// In-memory copies handed out by the Load_ methods and shared by all callers. Null means not
    /// loaded yet, or dropped by a delete or Cache_Clear, so the next Load_ reads the file again.
    /// </summary>
    private static SaveData_Level levelSaveData = null;
    private static SaveData_Upgrade upgradeSaveData = null;
    private static SaveData_Choice choiceSaveData = null;
    private static SavaData_Equipment equipmentSaveData = null;
    private static SaveData_Tutorial tutorialSaveData = null;
    private static SaveData_SettingsAudio settingsAudioSaveData = null;
    private static SaveData_SettingsGeneral settingsGeneralSaveData = null;
    private static SaveData_SettingsVideo settingsVideoSaveData = null;
    private static SaveData_Achievement achievementSaveData = null;

    /// <summary>
    /// Dirty flags for deferred writes: true means the cached instance holds changes that
    /// SaveCache_Upgrade or SaveCache_Equipment still has to write.
    /// </summary>
    private static bool equipmentSaveData_OnCache = false;
    private static bool upgradeSaveData_OnCache = false;


    /// <summary>
    /// Builds the per-user subfolder name once, creating the folder if absent, and caches it with a
    /// trailing slash. Examples are "user/", or "user-" plus the ID from Steamworks.SteamUser when
    /// SteamManager.Initialized is true.
    /// </summary>
    private static string GetRootFolderName() {
        //  if its cached, return it
        if (!string.IsNullOrEmpty(rootFolder)) {
            return rootFolder;
        }

        
        //  if not cached, get it here
        rootFolder = "user";
        if (SteamManager.Initialized) {
            rootFolder += "-" + Steamworks.SteamUser.GetSteamID().ToString();
        }
        if (!Directory.Exists(Application.persistentDataPath + "/" + rootFolder)) {
            // The nested GetRootFolderName call returns the name built so far without recursing
            // further. rootFolder is already non-empty at this point and has no slash yet.
            Directory.CreateDirectory(Application.persistentDataPath + "/" + GetRootFolderName());
        }
        rootFolder += "/";

        
        return rootFolder;
    }
    /// <summary>
    /// Stays unset until the first GetRootFolderName call fills it. Every path built in this class
    /// goes through that method.
    /// </summary>
    private static string rootFolder = "";

    //  save methods
    public static void Save<T>(string key, T data) {
        // FileMode.Create creates or truncates the file, so each save replaces the whole category.
        // If Serialize throws, the exception leaves the method and no save icon is shown.
        string filePath = Application.persistentDataPath + "/" + GetRootFolderName() + SaveFileKeys.GetFileName(key);
        bool savedSuccess = false;

        BinaryFormatter formatter = new BinaryFormatter();
        using (FileStream stream = new FileStream(filePath, FileMode.Create)) {
            formatter.Serialize(stream, data);
            Debug.Log("save - " + key);
            savedSuccess = true;
            stream.Close();
        }

        // Achievement writes never show the save icon. Other successful writes show it only when
        // the global UI controller instance exists.
        if (savedSuccess) {
            if (key != SaveFileKeys.achievement) {
                if (UIController_Global.Instance != null) {
                    UIController_Global.Instance.SaveIcon_Enable(true);
                }
            }
        }
    }




    /// <summary>
    /// Writes the given object and makes it the cached instance, replacing whatever Load_Level
    /// handed out before.
    /// </summary>
    public static void Save_Level(SaveData_Level data) {
        Save(SaveFileKeys.level, data);

        levelSaveData = data;
    }
    /// <summary>
    /// Changes the instance shared with every Load_Level caller in place, then writes it, marking
    /// New Game Plus as both started and unlocked.
    /// </summary>
    public static void Save_Level_NewGamePlusStarted() {
        SaveData_Level data = Load_Level();

        data.furthestLvlIndex = 221; //  FURTHEST LEVEL INDEX IS STORY COMPLETED LEVEL
        data.onNewGamePlus = true;
        data.newGamePlusUnlocked = true;
        Save(SaveFileKeys.level, data);

        levelSaveData = data;
    }
    public static void Save_Level_NewGamePlusUnlocked_True() {
        SaveData_Level data = Load_Level();

        data.newGamePlusUnlocked = true;
        Save(SaveFileKeys.level, data);

        levelSaveData = data;
    }

    /// <summary>
    /// A direct write clears the dirty flag because the file now matches memory.
    /// </summary>
    public static void Save_Upgrade(SaveData_Upgrade data) {
        Save(SaveFileKeys.upgrade, data);

        upgradeSaveData = data;
        upgradeSaveData_OnCache = false;
    }
    /// <summary>
    /// Holds the data in memory only; nothing reaches disk until SaveCache_Upgrade or another
    /// upgrade write runs.
    /// </summary>
    public static void Cache_Upgrade(SaveData_Upgrade data) {
        upgradeSaveData = data;
        upgradeSaveData_OnCache = true;
    }
    /// <summary>
    /// Does nothing unless something was cached since the last write, so it can be called at any
    /// checkpoint without extra disk writes.
    /// </summary>
    public static void SaveCache_Upgrade() {
        if (!upgradeSaveData_OnCache) {
            return;
        }

        Save(SaveFileKeys.upgrade, upgradeSaveData);
        upgradeSaveData_OnCache = false;
    }

    
    /// <summary>
    /// Loads or creates the choice data, sets one key and writes the whole choice file at once.
    /// Choices have no deferred mode.
    /// </summary>
    public static void Save_Choice(SaveData_Choice_Key key, string result) {
        SaveData_Choice data = Load_Choice();

        data.SetData(key, result);
        Save_Choice(data);
    }
    static void Save_Choice(SaveData_Choice data) {
        Save(SaveFileKeys.choice, data);
        
        choiceSaveData = data;
    }



    /// <summary>
    /// Equipment changes are never written here. They only update the shared instance and set the
    /// dirty flag, so SaveCache_Equipment must run later, or Cache_Clear will discard them.
    /// </summary>
    public static void Cache_Equipment(SaveData_Equipment_Key key, bool state) {
        SavaData_Equipment data = Load_Equipment();

        data.SetData(key, state);
        Cache_Equipment(data);
    }
    public static void Cache_Equipment_AllTrue() {
        SavaData_Equipment data = Load_Equipment();

        data.SetAllDataToTrue();
        Cache_Equipment(data);
    }
    static void Cache_Equipment(SavaData_Equipment data) {
        equipmentSaveData = data;
        equipmentSaveData_OnCache = true;
    }
    public static void SaveCache_Equipment() {
        if (!equipmentSaveData_OnCache) {
            return;
        }

        Save(SaveFileKeys.equipment, equipmentSaveData);
        equipmentSaveData_OnCache = false;
    }



    /// <summary>
    /// Updates one tutorial flag on the shared instance and writes the tutorial file immediately.
    /// </summary>
    public static void Save_Tutorial_RangedWeapon_Fire(bool state) {
        SaveData_Tutorial data = Load_Tutorial();
        data.rangedWeapon_Fire = state;
        Save_Tutorial(data);
    }
    public static void Save_Tutorial(SaveData_Tutorial data) {
        Save(SaveFileKeys.tutorial, data);

        tutorialSaveData = data;
    }



    /// <summary>
    /// Sets one volume and writes at once. The parameterless overload rewrites whatever audio
    /// values are currently in memory.
    /// </summary>
    public static void Save_Settings_Audio(AudioType key, float vol) {
        SaveData_SettingsAudio data = Load_Settings_Audio();

        data.SetData(key, vol);
        Save_Settings_Audio(data);
    }
    public static void Save_Settings_Audio() {
        Save_Settings_Audio(Load_Settings_Audio());
    }
    static void Save_Settings_Audio(SaveData_SettingsAudio data) {
        Save(SaveFileKeys.settings_audio, data);
        settingsAudioSaveData = data;
    }
    /// <summary>
    /// With cache true, the default, the change stays only in memory, in the same instance
    /// Load_Settings_General returns. A later Save_Settings_General() writes it together with any
    /// other cached general settings. With cache false it is written now. The other general setters
    /// with a cache flag behave the same way.
    /// </summary>
    public static void Save_Settings_General_Language(string lang, bool cache = true) {
        SaveData_SettingsGeneral data = Load_Settings_General();

        data.lang = lang;
        if (cache) {
            settingsGeneralSaveData = data;
        }
        else {
            Save_Settings_General(data);
        }
    }
    public static void Save_Settings_General_Difficulty(Difficulty difficulty, bool cache = true) {
        SaveData_SettingsGeneral data = Load_Settings_General();

        data.difficulty = difficulty;
        if (cache) {
            settingsGeneralSaveData = data;
        }
        else {
            Save_Settings_General(data);
        }
    }
    public static void Save_Settings_General_InputConfig(bool cache = true) {
        SaveData_SettingsGeneral data = Load_Settings_General();

        // Stores the current input binding overrides as a JSON string, read through
        // Singleton<UserInput>.Instance and its PlayerInput actions.
        string json = Singleton<UserInput>.Instance.GetPlayerInput().actions.SaveBindingOverridesAsJson();
        data.inputConfig = json;
        if (cache) {
            settingsGeneralSaveData = data;
        }
        else {
            Save_Settings_General(data);
        }
    }
    public static void Save_Settings_General_Vibration(bool state, bool cache = true) {
        SaveData_SettingsGeneral data = Load_Settings_General();

        data.vibration = state;
        if (cache) {
            settingsGeneralSaveData = data;
        }
        else {
            Save_Settings_General(data);
        }
    }
    public static void Save_Settings_General_ScreenShake(bool state, bool cache = true) {
        SaveData_SettingsGeneral data = Load_Settings_General();

        data.screenShake = state;
        if (cache) {
            settingsGeneralSaveData = data;
        }
        else {
            Save_Settings_General(data);
        }
    }
    public static void Save_Settings_General_ScreenFlash(bool state, bool cache = true) {
        SaveData_SettingsGeneral data = Load_Settings_General();

        data.screenFlash = state;
        if (cache) {
            settingsGeneralSaveData = data;
        }
        else {
            Save_Settings_General(data);
        }
    }
    public static void Save_Settings_General_AttackWarningUI(bool state, bool cache = true) {
        SaveData_SettingsGeneral data = Load_Settings_General();

        data.attakWarningUI = state;
        if (cache) {
            settingsGeneralSaveData = data;
        }
        else {
            Save_Settings_General(data);
        }
    }
    /// <summary>
    /// The UI visibility, blood and cheat setters have no cache option and always write
    /// immediately. Any earlier cached general changes are written with them.
    /// </summary>
    public static void Save_Settings_General_UIVisibility(bool state) {
        SaveData_SettingsGeneral data = Load_Settings_General();

        data.uiVisibility = state;
        Save_Settings_General(data);
    }
    public static void Save_Settings_General_BloodDisabled(bool state) {
        SaveData_SettingsGeneral data = Load_Settings_General();

        data.bloodDisabled = state;
        Save_Settings_General(data);
    }
    public static void Save_Settings_General_CheatOn(bool state) {
        SaveData_SettingsGeneral data = Load_Settings_General();

        data.cheatOn = state;
        Save_Settings_General(data);
    }
    /// <summary>
    /// Writes whatever general settings are currently in memory, including changes made with cache
    /// true.
    /// </summary>
    public static void Save_Settings_General() {
        Save_Settings_General(Load_Settings_General());
    }
    public static void Save_Settings_General(SaveData_SettingsGeneral data) {
        Save(SaveFileKeys.settings_general, data);
        settingsGeneralSaveData = data;
    }



    /// <summary>
    /// The resolution, fullscreen and vsync setters only change memory. Save_Settings_Video() must
    /// be called afterwards to write them.
    /// </summary>
    public static void Save_Settings_Video_Resolution(int width, int height) {
        SaveData_SettingsVideo data = Load_Settings_Video();
        data.width = width;
        data.height = height;
        settingsVideoSaveData = data;
    }
    public static void Save_Settings_Video_Fullscreen(bool state) {
        SaveData_SettingsVideo data = Load_Settings_Video();
        data.fullScreen = state;
        settingsVideoSaveData = data;
    }
    public static void Save_Settings_Video_Vsync(bool state) {
        SaveData_SettingsVideo data = Load_Settings_Video();
        data.vsync = state;
        settingsVideoSaveData = data;
    }
    public static void Save_Settings_Video_MaxFPS(int fps) {
    }
    /// <summary>
    /// Writes the in-memory video settings, or defaults if none were stored or loaded.
    /// </summary>
    public static void Save_Settings_Video() {
        Save_Settings_Video(Load_Settings_Video());
    }
    static void Save_Settings_Video(SaveData_SettingsVideo data) {
        Save(SaveFileKeys.settings_video, data);
        settingsVideoSaveData = data;
    }



    /// <summary>
    /// Looks up the achievement by ID with a linear search. The first match is marked unlocked;
    /// otherwise a new unlocked item is appended, so repeated calls add no duplicates. The file is
    /// written on every call.
    /// </summary>
    public static void Save_Achievement_Unlock(string achievementID) {
        SaveData_Achievement achievement = Load_Achievement();

        bool found = false;
        foreach (SaveData_AchievementItem item in achievement.listAchievementItems) {
            if (item.achievementID == achievementID) {
                found = true;
                item.unlocked = true;
                break;
            }
        }
        if (!found) {
            achievement.listAchievementItems.Add(new SaveData_AchievementItem(achievementID, true));
        }

        Save_Achievement(achievement);
    }
    /// <summary>
    /// An existing item gets its progress ID and current value updated, but its stored goal is
    /// kept; the goal argument is used only for a new item. With cache true the data stays in
    /// memory without a dirty flag, so only the next achievement write saves it.
    /// </summary>
    public static void Save_Achievement_StatProgress(string achievementID, string statProgressID, int statProgressValue_Cur, int statProgressValue_Goal, bool cache = false) {
        SaveData_Achievement achievement = Load_Achievement();

        bool found = false;
        foreach (SaveData_AchievementItem item in achievement.listAchievementItems) {
            if (item.achievementID == achievementID) {
                found = true;
                item.statProgressID = statProgressID;
                item.statProgressValue_Cur = statProgressValue_Cur;
                break;
            }
        }
        if (!found) {
            achievement.listAchievementItems.Add(new SaveData_AchievementItem(achievementID, statProgressID, statProgressValue_Cur, statProgressValue_Goal));
        }


        if (cache) {
            achievementSaveData = achievement;
        }
        else {
            Save_Achievement(achievement);
        }
    }
    public static void Save_Achievement(SaveData_Achievement data) {
        Save(SaveFileKeys.achievement, data);
        achievementSaveData = data;
    }





    //  load methods
    static T Load<T>(string key) {
        // Returns default(T) when the file is missing or zero-length, which the Load_ wrappers
        // treat as no saved data. Errors from opening or deserializing propagate to the caller.
        string filePath = Application.persistentDataPath + "/" + GetRootFolderName() + SaveFileKeys.GetFileName(key);

        T data = default(T);
        if (File.Exists(filePath)) {
            BinaryFormatter formatter = new BinaryFormatter();
            using (FileStream stream = new FileStream(filePath, FileMode.Open)) {
                if (stream.Length > 0) {
                    data = (T)formatter.Deserialize(stream);
                    stream.Close();
                }
            }
        }

        return data;
    }
    /// <summary>
    /// Returns the cached instance when present, so every caller shares one object and later
    /// changes to it are visible everywhere. The other Load_ methods follow the same pattern.
    /// </summary>
    public static SaveData_Level Load_Level() {
        if (levelSaveData != null) {
            return levelSaveData;
        }

        SaveData_Level data = Load<SaveData_Level>(SaveFileKeys.level);
        if (data == null) {
            data = new SaveData_Level();
        }

        levelSaveData = data;
        return data;
    }
    public static SaveData_Upgrade Load_Upgrade() {
        if (upgradeSaveData != null) {
            return upgradeSaveData;
        }

        SaveData_Upgrade data = Load<SaveData_Upgrade>(SaveFileKeys.upgrade);
        if (data == null) {
            data = new SaveData_Upgrade();
        }

        upgradeSaveData = data;
        return data;
    }
    public static SaveData_Choice Load_Choice() {
        if (choiceSaveData != null) {
            return choiceSaveData;
        }

        SaveData_Choice data = Load<SaveData_Choice>(SaveFileKeys.choice);
        if (data == null) {
            data = new SaveData_Choice();
        }

        choiceSaveData = data;
        return data;
    }
    public static SavaData_Equipment Load_Equipment() {
        if (equipmentSaveData != null) {
            return equipmentSaveData;
        }

        SavaData_Equipment data = Load<SavaData_Equipment>(SaveFileKeys.equipment);
        if (data == null) {
            data = new SavaData_Equipment();
        }

        equipmentSaveData = data;
        return data;
    }
    public static SaveData_Tutorial Load_Tutorial() {
        if (tutorialSaveData != null) {
            return tutorialSaveData;
        }

        SaveData_Tutorial data = Load<SaveData_Tutorial>(SaveFileKeys.tutorial);
        if (data == null) {
            data = new SaveData_Tutorial();
        }

        tutorialSaveData = data;
        return data;
    }
    public static SaveData_SettingsAudio Load_Settings_Audio() {
        if (settingsAudioSaveData != null) {
            return settingsAudioSaveData;
        }

        SaveData_SettingsAudio data = Load<SaveData_SettingsAudio>(SaveFileKeys.settings_audio);
        if (data == null) {
            data = new SaveData_SettingsAudio();
        }

        settingsAudioSaveData = data;
        return data;
    }
    public static SaveData_SettingsGeneral Load_Settings_General() {
        if (settingsGeneralSaveData != null) {
            return settingsGeneralSaveData;
        }

        SaveData_SettingsGeneral data = Load<SaveData_SettingsGeneral>(SaveFileKeys.settings_general);
        if (data == null) {
            data = new SaveData_SettingsGeneral();
        }

        settingsGeneralSaveData = data;
        return data;
    }
    public static SaveData_SettingsVideo Load_Settings_Video() {
        if (settingsVideoSaveData != null) {
            return settingsVideoSaveData;
        }

        SaveData_SettingsVideo data = Load<SaveData_SettingsVideo>(SaveFileKeys.settings_video);
        if (data == null) {
            data = new SaveData_SettingsVideo();
        }

        settingsVideoSaveData = data;
        return data;
    }
    public static SaveData_Achievement Load_Achievement() {
        if (achievementSaveData != null) {
            return achievementSaveData;
        }

        SaveData_Achievement data = Load<SaveData_Achievement>(SaveFileKeys.achievement);
        if (data == null) {
            data = new SaveData_Achievement();
        }

        achievementSaveData = data;
        return data;
    }






    
    /// <summary>
    /// Drops only the upgrade and equipment caches and their dirty flags, discarding unsaved cached
    /// changes. The next load reads those files again.
    /// </summary>
    public static void Cache_Clear() {
        upgradeSaveData = null;
        equipmentSaveData = null;
        upgradeSaveData_OnCache = false;
        equipmentSaveData_OnCache = false;
    }


    //  delete methods
    public static void Delete_All() {
        // Deletes all nine category files in the user folder, settings included, then nulls every
        // cached instance so later loads start from new objects.
        foreach (string key in SaveFileKeys.GetAllFiles()) {
            string filePath = Application.persistentDataPath + "/" + GetRootFolderName() + key;
            if (File.Exists(filePath)) {
                File.Delete(filePath);
            }
        }

        levelSaveData = null;
        upgradeSaveData = null;
        choiceSaveData = null;
        equipmentSaveData = null;
        tutorialSaveData = null;
        settingsAudioSaveData = null;
        settingsGeneralSaveData = null;
        settingsVideoSaveData = null;
        achievementSaveData = null;
    }
    public static void Delete_All_NewGame() {
        foreach (string key in SaveFileKeys.GetAllFiles()) {
            // Skips the three settings files, whose names contain "settings". The level, upgrade,
            // choice, equipment, tutorial and achievement files are removed.
            if (key.Contains("settings")) {
                continue;
            }

            string filePath = Application.persistentDataPath + "/" + GetRootFolderName() + key;
            if (File.Exists(filePath)) {
                File.Delete(filePath);
            }
        }

        // Resets the cheat toggle only when general settings were already loaded. The write keeps
        // the other general settings.
        if (settingsGeneralSaveData != null) {
            Save_Settings_General_CheatOn(false);
        }

        // Only these five caches are cleared; the settings instances stay loaded.
        levelSaveData = null;
        upgradeSaveData = null;
        choiceSaveData = null;
        equipmentSaveData = null;
        tutorialSaveData = null;
    }
    public static void Delete_Upgrade() {
        // Does nothing unless upgrade data is in memory and its file exists. After deleting, the
        // cache is dropped so Load_Upgrade starts from a new object.
        if (upgradeSaveData == null) {
            return;
        }

        string key = SaveFileKeys.upgrade;
        string filePath = Application.persistentDataPath + "/" + GetRootFolderName() + SaveFileKeys.GetFileName(key);
        if (!File.Exists(filePath)) {
            return;
        }

        File.Delete(filePath);
        upgradeSaveData = null;
    }




    //  custom methods
    public static int GetCoin() {
        return Load_Upgrade().coins;
    }
    public static void SaveCoinIncrease(int coinIncrease) {
        // Load_Upgrade makes sure upgradeSaveData is set before it is passed to Save_Upgrade. For
        // example, 10 coins plus an increase of 5 writes 15.
        Load_Upgrade().coins += coinIncrease;
        Save_Upgrade(upgradeSaveData);
    }
    /// <summary>
    /// The value is already set on the shared instance, so with cache true only the dirty flag is
    /// needed. SaveCache_Upgrade writes it later.
    /// </summary>
    public static void SaveCoinValue(int coinValue, bool cache = false) {
        Load_Upgrade().coins = coinValue;
        if (cache) {
            upgradeSaveData_OnCache = true;
        }
        else {
            Save_Upgrade(upgradeSaveData);
        }
    }

    public static int GetEmotion_Negative() {
        return Load_Upgrade().emotionNegative;
    }
    public static int GetEmotion_Positive() {
        return Load_Upgrade().emotionPositive;
    }
    public static void SaveEmotion_NegativeValue(int value, bool cache = false) {
        Load_Upgrade().emotionNegative = value;
        if (cache) {
            upgradeSaveData_OnCache = true;
        }
        else {
            Save_Upgrade(upgradeSaveData);
        }
    }
    public static void SaveEmotion_PositiveValue(int value, bool cache = false) {
        Load_Upgrade().emotionPositive = value;
        if (cache) {
            upgradeSaveData_OnCache = true;
        }
        else {
            Save_Upgrade(upgradeSaveData);
        }
    }

    /// <summary>
    /// All three Load_Upgrade calls return the same cached object. The values land in one instance,
    /// which is then written once or left dirty.
    /// </summary>
    public static void SaveCoinAndEmotions(int coinValue, int emotionNegativeValue, int emotionPositiveValue, bool cache = false) {
        Load_Upgrade().coins = coinValue;
        Load_Upgrade().emotionNegative = emotionNegativeValue;
        Load_Upgrade().emotionPositive = emotionPositiveValue;

        if (cache) {
            upgradeSaveData_OnCache = true;
        }
        else {
            Save_Upgrade(upgradeSaveData);
        }
    }

    public static void BuyUpgrade(UpgradeItemType upgradeItemType, bool cache = false) {
        Load_Upgrade().BuyUpgrade(upgradeItemType);
        if (cache) {
            upgradeSaveData_OnCache = true;
        }
        else {
            Save_Upgrade(upgradeSaveData);
        }
    }
    /// <summary>
    /// Same effect as BuyUpgrade with cache true: the purchase is applied in memory and marked for
    /// SaveCache_Upgrade.
    /// </summary>
    public static void BuyUpgrade_Cache(UpgradeItemType upgradeItemType) {
        Load_Upgrade().BuyUpgrade(upgradeItemType);
        Cache_Upgrade(upgradeSaveData);
    }
    /// <summary>
    /// Opening a chest is always written immediately; there is no cached mode.
    /// </summary>
    public static void OpenChest(ChestLevelType chestLvlType) {
        Load_Upgrade().OpenChest(chestLvlType);
        Save_Upgrade(upgradeSaveData);
    }


    /// <summary>
    /// These read helpers go through the Load_ methods, so they also see cached changes that are
    /// not yet written.
    /// </summary>
    public static string GetChoiceResult(SaveData_Choice_Key key) {
        return Load_Choice().GetData(key);
    }
    public static bool GetEquipmentResult(SaveData_Equipment_Key key) {
        return Load_Equipment().GetData(key);
    }

    public static float GetSettings_AudioVolume(AudioType key) {
        return Load_Settings_Audio().GetData(key);
    }
    public static bool GetSettings_General_UIVisibility() {
        return Load_Settings_General().uiVisibility;
    }
    public static bool GetSettings_General_AttackWarningUI() {
        return Load_Settings_General().attakWarningUI;
    }
    public static string GetSettings_General_InputConfig() {
        return Load_Settings_General().inputConfig;
    }
}
