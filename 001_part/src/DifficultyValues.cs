/*
 * Scales combat, health-drop and merge-countdown values by the difficulty chosen in the general
 * settings, with an extra damage layer in New Game Plus. Each Calculate_ method loads the settings
 * from SaveSystem on every call, looks up that difficulty's DifficultyItem, and returns the input
 * unchanged (or 0 for the drop-rate cap) when the difficulty has no entry. Only the two damage
 * calculations consult the New Game Plus flag and the ngPlus_Difficulty item.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DifficultyValues
{
    /// <summary>
    /// Per-difficulty tuning; Normal leaves damage, prep time, prep animation and merge countdown
    /// unchanged, while Easy and Hard push them in opposite directions.
    /// </summary>
    private static Dictionary<Difficulty, DifficultyItem> dicDifficultyItems = new Dictionary<Difficulty, DifficultyItem>()
    {
        { Difficulty.Easy, new DifficultyItem(playerDamageMultiplier: 1, enemyDamageMultiplier: 0.75f, enemyAttackPrepMinValue: 0.1f, enemyAttackPrepMultiplier: 2.5f, enemyAttackPrepAnimMultiplier_Multiplier: 0.75f, healthDropLimit: 3, healthDropRateMaxLimit: 80, mergeCountdownDiff: 2)},
        { Difficulty.Normal, new DifficultyItem(playerDamageMultiplier: 1, enemyDamageMultiplier: 1, enemyAttackPrepMinValue: 0, enemyAttackPrepMultiplier: 1, enemyAttackPrepAnimMultiplier_Multiplier: 1, healthDropLimit: 1, healthDropRateMaxLimit: 40, mergeCountdownDiff: 0)},
        { Difficulty.Hard, new DifficultyItem(playerDamageMultiplier: 0.8f, enemyDamageMultiplier: 1.25f, enemyAttackPrepMinValue: 0, enemyAttackPrepMultiplier: 0.5f, enemyAttackPrepAnimMultiplier_Multiplier: 1.5f, healthDropLimit: 0, healthDropRateMaxLimit: 0, mergeCountdownDiff: -2)}

    };

    /// <summary>
    /// Only its two damage multipliers are read; they stack on top of the chosen difficulty.
    /// </summary>
    private static DifficultyItem ngPlus_Difficulty = new DifficultyItem(playerDamageMultiplier: 0.8f, enemyDamageMultiplier: 1.5f, enemyAttackPrepMinValue: 0f, enemyAttackPrepMultiplier: 1, enemyAttackPrepAnimMultiplier_Multiplier: 1, healthDropLimit: 1, healthDropRateMaxLimit: 40, mergeCountdownDiff: 0);

    /// <summary>
    /// Returns null for an unknown difficulty; every caller checks ContainsKey first, so the null
    /// is never dereferenced.
    /// </summary>
    private static DifficultyItem GetDifficultyItem(Difficulty difficulty)
    {
        if (dicDifficultyItems.ContainsKey(difficulty) == false)
        {
            return null;
        }
        return dicDifficultyItems[difficulty];
    }

    public static float Calculate_PlayerDamage(float originalValue)
    {
        Difficulty difficulty = SaveSystem.Load_Settings_General().difficulty;

        if (dicDifficultyItems.ContainsKey(difficulty) == false)
        {
            return originalValue;
        }
        // Example: 10 damage on Hard in New Game Plus gives 10 × 0.8 × 0.8 = 6.4.
        float newValue = originalValue * GetDifficultyItem(difficulty).playerDamageMultiplier;
        if (SaveSystem.Load_Level().onNewGamePlus)
        {
            newValue *= ngPlus_Difficulty.playerDamageMultiplier;
        }
        return newValue;
    }

    public static float Calculate_EnemyDamage(float originalValue)
    {
        Difficulty difficulty = SaveSystem.Load_Settings_General().difficulty;

        if (dicDifficultyItems.ContainsKey(difficulty) == false)
        {
            return originalValue;
        }
        // Example: 10 damage on Hard in New Game Plus gives 10 × 1.25 × 1.5 = 18.75; on Easy
        // without it, 7.5.
        float newValue = originalValue * GetDifficultyItem(difficulty).enemyDamageMultiplier;
        if (SaveSystem.Load_Level().onNewGamePlus)
        {
            newValue *= ngPlus_Difficulty.enemyDamageMultiplier;
        }
        return newValue;
    }

    public static float Calculate_EnemyAttackPrepTime(float originalValue)
    {
        Difficulty difficulty = SaveSystem.Load_Settings_General().difficulty;

        if (dicDifficultyItems.ContainsKey(difficulty) == false)
        {
            return originalValue;
        }
        DifficultyItem difficultyItem = GetDifficultyItem(difficulty);
        float newValue = originalValue;

        // Raises the input to the difficulty's floor before scaling: on Easy 0.05 becomes 0.1,
        // then 0.25; on Hard 2 becomes 1.
        if (originalValue < difficultyItem.enemyAttackPrepMinValue)
        {
            newValue = difficultyItem.enemyAttackPrepMinValue;
        }
        newValue *= difficultyItem.enemyAttackPrepMultiplier;
        return newValue;
    }

    public static float Calculate_EnemyAttackPrepAnimMultiplier(float originalValue)
    {
        Difficulty difficulty = SaveSystem.Load_Settings_General().difficulty;

        if (dicDifficultyItems.ContainsKey(difficulty) == false)
        {
            return originalValue;
        }
        // Scales by 1.5 on Hard and 0.75 on Easy.
        return originalValue * GetDifficultyItem(difficulty).enemyAttackPrepAnimMultiplier_Multiplier;
    }

    public static float Calculate_HealthDropLimit(int originalValue)
    {
        Difficulty difficulty = SaveSystem.Load_Settings_General().difficulty;

        if (dicDifficultyItems.ContainsKey(difficulty) == false)
        {
            return originalValue;
        }
        // For a known difficulty the table value replaces originalValue entirely, so Hard returns
        // 0 whatever is passed.
        return GetDifficultyItem(difficulty).healthDropLimit;
    }

    public static int Calculate_HealthDropRateMaxLimit()
    {
        Difficulty difficulty = SaveSystem.Load_Settings_General().difficulty;

        if (dicDifficultyItems.ContainsKey(difficulty) == false)
        {
            return 0;
        }
        return GetDifficultyItem(difficulty).healthDropRateMaxLimit;
    }

    /// <summary>
    /// Adds a signed offset: a countdown of 5 becomes 7 on Easy and 3 on Hard.
    /// </summary>
    public static int Calculate_MergeCountdown(int originalValue)
    {
        Difficulty difficulty = SaveSystem.Load_Settings_General().difficulty;

        if (dicDifficultyItems.ContainsKey(difficulty) == false)
        {
            return originalValue;
        }
        return originalValue + GetDifficultyItem(difficulty).mergeCountdownDiff;
    }
}

/// <summary>
/// Plain data holder; its only constructor sets every field, so the field initializers are always
/// overwritten.
/// </summary>
public class DifficultyItem
{
    public float playerDamageMultiplier = 1;
    public float enemyDamageMultiplier = 1;
    public float enemyAttackPrepMinValue = 0;
    public float enemyAttackPrepMultiplier = 1;
    public float enemyAttackPrepAnimMultiplier_Multiplier = 1;
    public int healthDropLimit = 1;
    public int healthDropRateMaxLimit;
    public int mergeCountdownDiff;

    public DifficultyItem(float playerDamageMultiplier, float enemyDamageMultiplier, float enemyAttackPrepMinValue, float enemyAttackPrepMultiplier, float enemyAttackPrepAnimMultiplier_Multiplier, int healthDropLimit, int healthDropRateMaxLimit, int mergeCountdownDiff)
    {
        this.playerDamageMultiplier = playerDamageMultiplier;
        this.enemyDamageMultiplier = enemyDamageMultiplier;
        this.enemyAttackPrepMinValue = enemyAttackPrepMinValue;
        this.enemyAttackPrepMultiplier = enemyAttackPrepMultiplier;
        this.enemyAttackPrepAnimMultiplier_Multiplier = enemyAttackPrepAnimMultiplier_Multiplier;
        this.healthDropLimit = healthDropLimit;
        this.healthDropRateMaxLimit = healthDropRateMaxLimit;
        this.mergeCountdownDiff = mergeCountdownDiff;
    }


}
