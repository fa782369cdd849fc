/*
 * Keeps the player's coin total and two emotion counters, turns game events into coin awards, and
 * keeps the HUD in step with every change. Event overloads pick a base amount, run it through the
 * upgrade drop multiplier, add it via Coin_Increase(int), then spawn a burst of coin effects sized
 * to the amount. All setters route through the _Set methods, which refresh the matching UI
 * counter; only the _WithSave variants also persist the value. The SceneController is located
 * lazily on first use and shared by every method that needs sounds, UI, pooling or upgrades.
 */
using System.Collections;
using UnityEngine;

public class CoinController : MonoBehaviour
{
    /// <summary>
    /// Counters live only in memory; they reach the save file only through the _WithSave setters.
    /// </summary>
    private int coins;
    private int emotionNegative;
    private int emotionPositive;
    private SceneController sceneController;

    /// <summary>
    /// Finds the SceneController once via the MainCameraParent tag and caches it, so later calls
    /// return at once; methods that touch sceneController call this first.
    /// </summary>
    private void SetInitials()
    {
        if (sceneController != null) { return; }
        GameObject mainCamParent = GameObject.FindGameObjectWithTag("MainCameraParent");
        sceneController = mainCamParent.GetComponent<SceneController>();
    }

    public int Coin_Get()
    {
        return coins;
    }

    public int EmotionNegative_Get()
    {
        return emotionNegative;
    }

    public int EmotionPositive_Get()
    {
        return emotionPositive;
    }

    public void Coin_Increase(GameObject obj)
    {
        SetInitials();
        // When drops are disabled the call awards nothing and shows no effect.
        if (sceneController.coinDropAllowed == false) { return; }
        // Flat base of 3 for non-enemy sources, before the upgrade multiplier.
        var increaseValue = 3;
        increaseValue = sceneController.upgradeData.GetUpgradeValue_Coin_DropMultipliedValue(increaseValue);

        Coin_Increase(increaseValue);
        Create_CoinEffect(obj.transform.position, increaseValue);
    }

    public void Coin_Increase(Enemy enemy)
    {
        SetInitials();
        if (sceneController.coinDropAllowed == false) { return; }
        int increaseValue = 0;
        // Base amounts before the multiplier: level 1 or lower gives 5 for Basic, FlyingRobot and
        // DroneWatcher and 10 for other types; higher levels give 30; a GravityAnomaly boss gives
        // 150; any other boss gives 1000, which without upgrades lands in the top band of 30 coin
        // effects.
        if (enemy.bossType == BossType.None)
        {
            if (enemy.level <= 1)
            {
                if(enemy.type == EnemyType.Basic || enemy.type == EnemyType.FlyingRobot || enemy.type == EnemyType.DroneWatcher)
                    increaseValue = 5;
                else
                    increaseValue = 10;
            }
            else
            {
                increaseValue = 30;
            }
        }
        else if (enemy.bossType == BossType.GravityAnomaly)
        {
            increaseValue = 150;
        }
        else
        {
            increaseValue = 1000;
        }
        increaseValue = sceneController.upgradeData.GetUpgradeValue_Coin_DropMultipliedValue(increaseValue);

        Coin_Increase(increaseValue);
        Create_CoinEffect(enemy.transform.position, increaseValue);
    }

    /// <summary>
    /// Coin_Increase_Custom applies the drop multiplier to these fixed amounts.
    /// </summary>
    public void Coin_Increase_5(GameObject obj)
    {
        int increase = 5;
        Coin_Increase_Custom(obj, increase);
    }

    public void Coin_Increase_10(GameObject obj)
    {
        int increase = 10;
        Coin_Increase_Custom(obj, increase);
    }

    public void Coin_Increase_100(GameObject obj)
    {
        int increase = 100;
        Coin_Increase_Custom(obj, increase);
    }

    public void Coin_Increase_250(GameObject obj)
    {
        int increase = 250;
        Coin_Increase_Custom(obj, increase);   
    }

    /// <summary>
    /// Applies the multiplier, then the same add-and-effect steps as the other overloads;
    /// coinDropAllowed is not consulted on this path.
    /// </summary>
    public void Coin_Increase_Custom(GameObject obj, int increaseValue)
    {
        SetInitials();
        increaseValue = sceneController.upgradeData.GetUpgradeValue_Coin_DropMultipliedValue(increaseValue);
        Coin_Increase(increaseValue);
        Create_CoinEffect(obj.transform.position, increaseValue);
    }

    /// <summary>
    /// Receives the already multiplied amount, so the big-coin sound threshold of 100 is checked
    /// after upgrades: if upgrades turned a base 30 into 120 the sound plays. The total is not
    /// clamped.
    /// </summary>
    public void Coin_Increase(int increaseValue)
    {
        SetInitials();
        var newVal = coins + increaseValue;
        Coin_Set(newVal);
        if(increaseValue >= 100)
        { sceneController.soundScript.Play_Coin_Big(); }
    }

    public void Coin_Set(int newValue)
    {
        coins = newValue;
        UI_Update_Coins();
    }

    /// <summary>
    /// Same as Coin_Set but also persists the value; cache is passed straight through to
    /// SaveSystem.
    /// </summary>
    public void Coin_Set_WithSave(int newValue, bool cache = false)
    {
        Coin_Set(newValue);
        SaveSystem.SaveCoinValue(newValue, cache: cache);
    }

    public void EmotionNegative_Increase(GameObject obj)
    {
        SetInitials();
        EmotionNegative_Set(emotionNegative + 1);
        // A null obj skips the floating popup, but the counter and achievement progress still
        // advance.
        if(obj != null )
        sceneController.worldCanvas.Create_EmotionNegative(obj.transform.position);

        // Each call adds one unit of achievement progress.
        AchievementManager.Achievement_Progress_Increase(AchievementID.EarnEmotion_Negative, AchievementID.EarnEmotion_Negative_Progress,AchievementID.EarnEmotion_Negative_ProgressGoal, 1);
    }

    public void EmotionPositive_Increase(GameObject obj)
    {
        SetInitials();
        EmotionPositive_Set(emotionPositive + 1);
        if(obj != null )
        sceneController.worldCanvas.Create_EmotionPositive(obj.transform.position);

        AchievementManager.Achievement_Progress_Increase(AchievementID.EarnEmotion_Positive, AchievementID.EarnEmotion_Positive_Progress,AchievementID.EarnEmotion_Positive_ProgressGoal, 1);
    }

    /// <summary>
    /// Bulk variant with no popup and no achievement progress.
    /// </summary>
    public void EmotionNegative_Increase_CustomCount(int increaseValue)
    {
        SetInitials();
        EmotionNegative_Set(emotionNegative + increaseValue);
    }

    public void EmotionPositive_Increase_CustomCount(int increaseValue)
    {
        SetInitials();
        EmotionPositive_Set(emotionPositive + increaseValue);
    }

    public void EmotionNegative_Set(int newValue)
    {
        emotionNegative = newValue;
        UI_Update_EmotionNegative();
    }

    public void EmotionPositive_Set(int newValue)
    {
        emotionPositive = newValue;
        UI_Update_EmotionPositive();
    }

    public void EmotionNegative_Set_WithSave(int newValue, bool cache = false)
    {
        EmotionNegative_Set(newValue);
        SaveSystem.SaveEmotion_NegativeValue(newValue, cache);
    }

    public void EmotionPositive_Set_WithSave(int newValue, bool cache = false)
    {
        EmotionPositive_Set(newValue);
        SaveSystem.SaveEmotion_PositiveValue(newValue, cache);
    }

    private void UI_Update_Coins()
    {
        SetInitials();
        sceneController.uiController.coinParent.Coin_Update(coins);
    }

    private void UI_Update_EmotionNegative()
    {
        SetInitials();
        sceneController.uiController.coinEmotionNegative.Coin_Update(emotionNegative);
    }

    private void UI_Update_EmotionPositive()
    {
        SetInitials();
        sceneController.uiController.coinEmotionPositive.Coin_Update(emotionPositive);
    }

    /// <summary>
    /// Maps the award to a number of coin effects by band: up to 5 gives 1, up to 10 gives 2, up to
    /// 30 gives 3, up to 50 gives 5, up to 150 gives 8, up to 300 gives 15, up to 500 gives 20,
    /// above that 30; for example 120 falls in the 150 band and spawns 8.
    /// </summary>
    public void Create_CoinEffect(Vector3 pos, int coinIncrease)
    {
        int coinCount;

        if(coinIncrease <= 5)
        { coinCount = 1; }
        else if(coinIncrease <= 10)
        { coinCount = 2; }
        else if(coinIncrease <= 30)
        { coinCount = 3; }
        else if(coinIncrease <= 50)
        { coinCount = 5; }
        else if(coinIncrease <= 150)
        { coinCount = 8; }
        else if(coinIncrease <= 300)
        { coinCount = 15; }
        else if(coinIncrease <= 500)
        { coinCount = 20; }
        else
        { coinCount = 30; }

        StartCoroutine(Coroutine_Create_CoinEffect(pos, coinCount));
    }

    /// <summary>
    /// Spawns one pooled coin effect per step at the source position with z fixed at -5.8, pausing
    /// 0.05 s between spawns but not after the last, so 8 coins take 0.35 s.
    /// </summary>
    private IEnumerator Coroutine_Create_CoinEffect(Vector3 pos, int coinCount)
    {
        for (int i = 0; i < coinCount; i++)
        {
            sceneController.objectPool.GetObj_Effect(EffectType.Coin_ToPlayer, 1, pos.x, pos.y, -5.8f);

            if (i + 1 < coinCount)
            {
                yield return new WaitForSeconds(0.05f);
            }
        }
    }

    /// <summary>
    /// Counterpart of Create_CoinEffect that spawns falling coin effects instead of ones flying to
    /// the player.
    /// </summary>
    public void Create_CoinEffect_Fall(Vector3 pos, int coinIncrease)
    {
        int coinCount;

        if(coinIncrease < 5)
        { coinCount = 1; }
        else if(coinIncrease <= 10)
        { coinCount = 2; }
        else if(coinIncrease <= 30)
        { coinCount = 3; }
        else if(coinIncrease <= 50)
        { coinCount = 5; }
        else if(coinIncrease <= 150)
        { coinCount = 8; }
        else if(coinIncrease <= 300)
        { coinCount = 15; }
        else if(coinIncrease <= 500)
        { coinCount = 20; }
        else
        { coinCount = 30; }

        StartCoroutine(Coroutine_Create_CoinEffect_Fall(pos, coinCount));
    }

    private IEnumerator Coroutine_Create_CoinEffect_Fall(Vector3 pos, int coinCount)
    {
        for (int i = 0; i < coinCount; i++)
        {
            sceneController.objectPool.GetObj_Effect(EffectType.Coin_Fall, 1, pos.x, pos.y, -5.8f);

            if (i + 1 < coinCount)
            {
                yield return new WaitForSeconds(0.05f);
            }
        }
    }
}
