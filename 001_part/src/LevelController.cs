using UnityEngine;

/// <summary>
/// The level controller (the object tagged LevelController, or made from SceneController's
/// prefab). It outlives scene loads, so what one scene hands over (the player's spawn x, a
/// checkpoint snapshot) reaches the next one. It performs the scene changes SceneController asks
/// for: save where the change calls for it, let the sound and pool controllers clean up, then load
/// through the loading screen. LoadDetails sets up the new scene's player, coins and checkpoint.
/// </summary>
public class LevelController : MonoBehaviour
{
    // The value of playerCustomPosX that keeps the scene's own spawn point.
    private const float DefaultSpawnPosX = -9999;
    // Build indexes below this are the splash screen and the main menu, which are not saved as a level.
    private const int FirstLevelIndex = 2;

    [HideInInspector] public string lvlID;
    [HideInInspector] public int lvlIndex;
    [HideInInspector] public bool sceneChanging;
    [HideInInspector] public float playerCustomPosX = DefaultSpawnPosX;

    // Kept across the reload of a checkpoint restart; null for any other scene change.
    private CheckpointDynamicData checkpointData;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    #region Load
    /// <summary>
    /// Sets up the scene that just loaded. Coins and emotions come from the save. The player's
    /// weapon, disguise and anomaly bars come from the level save when it was written for this
    /// level. After a checkpoint restart all of these come from the checkpoint snapshot instead,
    /// which then restores the scene itself. A custom spawn x from the last scene moves the player.
    /// </summary>
    public void LoadDetails()
    {
        SceneController sceneController = SceneController.Instance;
        Player pScript = sceneController.pScript;
        CheckpointDynamicData cpData = checkpointData;
        checkpointData = null;

        int coins = SaveSystem.GetCoin();
        int emotionNegative = SaveSystem.GetEmotion_Negative();
        int emotionPositive = SaveSystem.GetEmotion_Positive();
        PickupTypes weaponType = PickupTypes.Empty;
        int ammo = 0;
        bool disguised = false;
        float barGravity = -1, barWrestler = -1, barCoin = -1;

        SaveData_Level saveData = SaveSystem.Load_Level();
        if (saveData.lvlIndex == lvlIndex)
        {
            weaponType = saveData.weaponType;
            ammo = saveData.ammo;
            disguised = saveData.playerDisguised;
            barGravity = saveData.barValue_AnomalyPower_Gravity;
            barWrestler = saveData.barValue_AnomalyPower_Wrestler;
            barCoin = saveData.barValue_AnomalyPower_Coin;
        }

        if (cpData != null && sceneController.checkpointController == null)
        {
            cpData = null;
        }

        if (cpData != null)
        {
            coins = cpData.coins;
            emotionNegative = cpData.emotionNegative;
            emotionPositive = cpData.emotionPositive;
            weaponType = cpData.rangedWeaponType;
            ammo = cpData.rangedWeaponAmmo;
            disguised = cpData.playerDisguised;
            barGravity = cpData.barValue_AnomalyPower_Gravity;
            barWrestler = cpData.barValue_AnomalyPower_Wrestler;
            barCoin = cpData.barValue_AnomalyPower_Coin;
        }

        sceneController.coinController.Coin_Set(coins);
        sceneController.coinController.EmotionNegative_Set(emotionNegative);
        sceneController.coinController.EmotionPositive_Set(emotionPositive);

        if (weaponType != PickupTypes.Empty)
        {
            pScript.TakePickup(weaponType, ammo);
        }

        if (disguised)
        {
            pScript.pAnim.Disguise_Set(true);
        }

        // The past player has no anomaly powers. A bar of -1 means the power is not owned.
        if (!pScript.past)
        {
            Bar_Load(pScript, SaveData_Equipment_Key.AnomalyPower_Gravity, barGravity);
            Bar_Load(pScript, SaveData_Equipment_Key.AnomalyPower_Wrestler, barWrestler);
            Bar_Load(pScript, SaveData_Equipment_Key.AnomalyPower_Coin, barCoin);
        }

        if (cpData != null)
        {
            sceneController.cam.transform.position = cpData.camPos;
            sceneController.checkpointController.SetCheckpointDataToScene(cpData);
        }

        if (playerCustomPosX != DefaultSpawnPosX)
        {
            Vector3 pos = pScript.transform.position;
            pScript.transform.position = new Vector3(playerCustomPosX, pos.y, pos.z);
            playerCustomPosX = DefaultSpawnPosX;
        }
    }

    private void Bar_Load(Player pScript, SaveData_Equipment_Key equipment, float value)
    {
        if (value < 0f)
        {
            return;
        }

        pScript.shieldAttackController.Bar_Update(equipment, value);
    }
    #endregion

    #region Scene Change
    public void NextLevel()
    {
        ChangeScene(lvlIndex + 1, true, null);
    }

    public void PreviousLevel()
    {
        ChangeScene(lvlIndex - 1, false, null);
    }

    public void ToCustomLevel(int sceneIndex, bool withSave)
    {
        ChangeScene(sceneIndex, withSave, null);
    }

    /// <summary>
    /// Reloads the level from its start, as it was saved when the level was entered.
    /// </summary>
    public void RestartLevel()
    {
        ChangeScene(lvlIndex, false, null);
    }

    /// <summary>
    /// Reloads the level and restores the last checkpoint reached. Without a reached checkpoint
    /// (or a checkpoint controller) this is a plain restart.
    /// </summary>
    public void RestartCheckpoint()
    {
        CheckpointController checkpointController = SceneController.Instance.checkpointController;
        CheckpointDynamicData cpData = null;

        if (checkpointController != null)
        {
            cpData = checkpointController.GetDynamicData();
        }

        ChangeScene(lvlIndex, false, cpData);
    }

    /// <summary>
    /// Repeated requests are dropped until the next scene's SceneController clears sceneChanging.
    /// </summary>
    private void ChangeScene(int sceneIndex, bool withSave, CheckpointDynamicData cpData)
    {
        if (sceneChanging)
        {
            return;
        }

        sceneChanging = true;
        checkpointData = cpData;

        SceneController sceneController = SceneController.Instance;

        if (withSave && sceneIndex >= FirstLevelIndex)
        {
            Save(sceneController, sceneIndex);
        }

        // Both controllers outlive the load: sound loops of this scene are stopped and objects
        // still out of the pools go back to them.
        sceneController.soundScript.BeforeChangeScene();
        sceneController.objectPool.OnSceneChange();

        LoadingScreenManager.LoadScene(sceneIndex);
    }

    /// <summary>
    /// Saves the progress made in this level for the level being entered: the player's weapon,
    /// disguise and anomaly bars, coins and emotions, and the equipment and upgrades held in the
    /// save cache. The furthest level and the New Game+ flags carry over from the last save.
    /// </summary>
    private void Save(SceneController sceneController, int sceneIndex)
    {
        Player pScript = sceneController.pScript;
        SaveData_Level lastData = SaveSystem.Load_Level();

        PickupTypes weaponType = PickupTypes.Empty;
        int ammo = 0;
        if (pScript.rangedWeapon_Main != null)
        {
            weaponType = pScript.rangedWeapon_Main.weaponType;
            ammo = pScript.rangedWeapon_Main.ammo;
        }

        SaveData_Level data = new SaveData_Level(sceneIndex, lastData.furthestLvlIndex, weaponType, ammo, pScript.pAnim.disguised,
            Bar_Get(pScript, SaveData_Equipment_Key.AnomalyPower_Gravity),
            Bar_Get(pScript, SaveData_Equipment_Key.AnomalyPower_Wrestler),
            Bar_Get(pScript, SaveData_Equipment_Key.AnomalyPower_Coin),
            lastData.newGamePlusUnlocked, lastData.onNewGamePlus);
        SaveSystem.Save_Level(data);

        CoinController coinController = sceneController.coinController;
        SaveSystem.SaveCoinAndEmotions(coinController.Coin_Get(), coinController.EmotionNegative_Get(), coinController.EmotionPositive_Get());
        SaveSystem.SaveCache_Equipment();
        SaveSystem.SaveCache_Upgrade();
    }

    private float Bar_Get(Player pScript, SaveData_Equipment_Key equipment)
    {
        if (pScript.past)
        {
            return -1f;
        }

        return pScript.shieldAttackController.GetBarValue_ForSaveData(equipment);
    }
    #endregion
}
