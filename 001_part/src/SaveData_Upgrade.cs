/*
 * Holds one player's upgrade progress in two parallel sets of fields. The current set has coins,
 * health pieces, emotion counters and flag tables for bought upgrades and opened chests, and the
 * ngp_ set is a snapshot of the same values. BuyUpgrade and OpenChest write only the current set,
 * and the query methods read only it; IsUpgradeUnlocked turns the count of bought upgrades into
 * tier gates. TransferDataToNewGamePlus copies the current set into the snapshot,
 * TransferDataFromNewGamePlus copies it back, and ClearDataForNewGame resets the current set while
 * leaving the snapshot alone. Each table passed between sets or instances is copied into a new
 * Dictionary, so the methods here never leave two fields sharing one table.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Marked serializable so that a serializer that honours the attribute can store the whole object,
/// both the current and the ngp_ set, as one unit.
/// </summary>
[Serializable]
public class SaveData_Upgrade
{
    /// <summary>
    /// Coin total for the current run. Nothing in this class adds to it or spends it; it is only
    /// zeroed, copied or restored here.
    /// </summary>
    public int coins;
    /// <summary>
    /// Bought flag per upgrade type. The constructors and ClearDataForNewGame seed 42 keys, all
    /// false. BuyUpgrade adds any other type on demand, and a type with no key reads as not bought.
    /// </summary>
    public Dictionary<UpgradeItemType, bool> dicUpgrades;
    /// <summary>
    /// Opened flag per chest location, seeded with 29 keys all false. OpenChest adds missing keys,
    /// and HasChestOpened treats a missing key as unopened.
    /// </summary>
    public Dictionary<ChestLevelType, bool> dicChestOpened;
    /// <summary>
    /// Number of Health_Piece purchases. Buying Health_Piece raises this count instead of setting a
    /// flag, so dicUpgrades[Health_Piece] stays false after a buy made through BuyUpgrade.
    /// </summary>
    public int healthPieceCount;
    /// <summary>
    /// emotionPositive and emotionNegative are only zeroed, copied or restored in this class;
    /// BuyUpgrade does not touch them.
    /// </summary>
    public int emotionPositive;
    public int emotionNegative;
    /// <summary>
    /// Raised by BuyUpgrade for Emotion_HealthPiece, which has no key in the seeded table.
    /// </summary>
    public int emotionPositiveBuys;
    /// <summary>
    /// Raised by BuyUpgrade for Emotion_Coin, which is likewise kept as a count rather than a flag.
    /// </summary>
    public int emotionNegativeBuys;

    /// <summary>
    /// The ngp_ fields mirror the eight fields above one for one and hold the snapshot written by
    /// TransferDataToNewGamePlus. No query or purchase method reads or writes them, and
    /// ClearDataForNewGame leaves them as they are.
    /// </summary>
    public int ngp_coins;
    public Dictionary<UpgradeItemType, bool> ngp_dicUpgrades;
    /// <summary>
    /// Each transfer replaces these snapshot tables outright with fresh copies rather than merging
    /// into them.
    /// </summary>
    public Dictionary<ChestLevelType, bool> ngp_dicChestOpened;
    public int ngp_healthPieceCount;
    public int ngp_emotionPositive;
    public int ngp_emotionNegative;
    public int ngp_emotionPositiveBuys;
    public int ngp_emotionNegativeBuys;

    /// <summary>
    /// Builds an empty profile: all four tables are seeded with every listed key set to false, and
    /// the current counters are zeroed. The ngp_ integers are not assigned here, so they keep the
    /// field default of zero, which makes IsNewGamePlusDataEmpty true for a fresh object.
    /// </summary>
    public SaveData_Upgrade()
    {
        // Seeded keys include Empty, Health and the melee types, which TotalUpgradeCount skips, so
        // a new profile counts 0 upgrades and only tier 1 is open.
        dicUpgrades = new Dictionary<UpgradeItemType, bool>
        {
            { UpgradeItemType.Empty, false },
            { UpgradeItemType.Health, false },
            { UpgradeItemType.Health_Piece, false },
            { UpgradeItemType.Melee_Damage, false },
            { UpgradeItemType.Melee_Damage_2, false },
            { UpgradeItemType.Melee_Speed, false },
            { UpgradeItemType.Melee_Speed_2, false },
            { UpgradeItemType.RangedWeapon_Damage, false },
            { UpgradeItemType.RangedWeapon_Damage_2, false },
            { UpgradeItemType.RangedWeapon_Damage_3, false },
            { UpgradeItemType.RangedWeapon_ClipSize, false },
            { UpgradeItemType.RangedWeapon_ClipSize_2, false },
            { UpgradeItemType.RangedWeapon_ClipSize_3, false },

            { UpgradeItemType.Pistol_Poison, false },
            { UpgradeItemType.Shotgun_Poison, false },
            { UpgradeItemType.Magnum_Piercing, false },

            { UpgradeItemType.Shotgun_Accuracy, false },
            { UpgradeItemType.Magnum_Electric, false },

            { UpgradeItemType.Boomerang_Cooldown, false },
            { UpgradeItemType.Boomerang_Cooldown_2, false },
            { UpgradeItemType.Boomerang_ClipSize, false },

            { UpgradeItemType.Boomerang_DamageIncreaseByHit, false },
            { UpgradeItemType.Boomerang_ElectricSize, false },

            { UpgradeItemType.Shield_Parry_Damage, false },
            { UpgradeItemType.Shield_Parry_Electric, false },
            { UpgradeItemType.Shield_Parry_Poison, false },

            { UpgradeItemType.Coin_DropMultiplier, false },
            { UpgradeItemType.AmmoDropChance, false },

            { UpgradeItemType.PoisonGas_OnHammerLaunch, false },
            { UpgradeItemType.PoisonGas_OnBoomerangHit, false },

            { UpgradeItemType.RangedDamage_OnHealthDrop, false },
            { UpgradeItemType.RangedDamage_OnLastBullet, false },

            { UpgradeItemType.Critical_Melee, false },
            { UpgradeItemType.Critical_Ranged, false },
            { UpgradeItemType.Ranged_ComboFinisher_MultiplierIncrease, false },

            // Weapon Groups
            { UpgradeItemType.AB_StaffDamage, false },
            { UpgradeItemType.AB_SwordDamage, false },
            { UpgradeItemType.AB_HammerDamage, false },

            { UpgradeItemType.AP_Cooldown, false },
            { UpgradeItemType.AP_GravityRange, false },
            { UpgradeItemType.AP_WrestlerDamage, false },
            { UpgradeItemType.AP_CoinDamage, false },
        };

        // Empty is seeded here as well, but TotalChestCount skips it, so only the 28 other keys
        // can count.
        dicChestOpened = new Dictionary<ChestLevelType, bool>
        {
            { ChestLevelType.Empty, false },
            { ChestLevelType.Lvl_Metro, false },
            { ChestLevelType.Lvl_Metro3, false },
            { ChestLevelType.Lvl_Metro_Cinematic, false },
            { ChestLevelType.Lvl_Metro4, false },
            { ChestLevelType.Lvl_Metro4_2, false },
            { ChestLevelType.Lvl_Bar1_3, false },
            { ChestLevelType.Lvl_Bar1_4, false },
            { ChestLevelType.Lvl_Bar5, false },
            { ChestLevelType.Lvl_Bar6, false },
            { ChestLevelType.Lvl_Bar7, false },
            { ChestLevelType.Lvl_Bar9, false },
            { ChestLevelType.Lvl_Roof_ProjectileBtn2, false },
            { ChestLevelType.Lvl_Roof10, false },
            { ChestLevelType.Lvl_Roof11, false },
            { ChestLevelType.Lvl_Skyscrapper_BombPlatform, false },
            { ChestLevelType.Lvl_Skyscrapper3, false },
            { ChestLevelType.Lvl_Elevator_PuzzlePlatform1, false },
            { ChestLevelType.Lvl_Skyscrapper4, false },
            { ChestLevelType.Lvl_Bar_2nd, false },
            { ChestLevelType.Lvl_Bar_2nd_2, false },
            { ChestLevelType.Lvl_Bar_2nd_3, false },
            { ChestLevelType.Lvl_Bar_2nd_5, false },
            { ChestLevelType.Lvl_Bar_2nd_7, false },
            { ChestLevelType.Lvl_Prison2, false },
            { ChestLevelType.Lvl_Prison3, false },
            { ChestLevelType.Lvl_Prison5, false },
            { ChestLevelType.Lvl_Roof_2nd_1, false },
            { ChestLevelType.Lvl_Roof_2nd_HandPlatform2, false }
        };

        // The snapshot tables get the same keys as the current ones, so
        // TransferDataFromNewGamePlus on a fresh object restores tables of the same shape, all
        // false.
        ngp_dicUpgrades = new Dictionary<UpgradeItemType, bool>
        {
            { UpgradeItemType.Empty, false },
            { UpgradeItemType.Health, false },
            { UpgradeItemType.Health_Piece, false },
            { UpgradeItemType.Melee_Damage, false },
            { UpgradeItemType.Melee_Damage_2, false },
            { UpgradeItemType.Melee_Speed, false },
            { UpgradeItemType.Melee_Speed_2, false },
            { UpgradeItemType.RangedWeapon_Damage, false },
            { UpgradeItemType.RangedWeapon_Damage_2, false },
            { UpgradeItemType.RangedWeapon_Damage_3, false },
            { UpgradeItemType.RangedWeapon_ClipSize, false },
            { UpgradeItemType.RangedWeapon_ClipSize_2, false },
            { UpgradeItemType.RangedWeapon_ClipSize_3, false },

            { UpgradeItemType.Pistol_Poison, false },
            { UpgradeItemType.Shotgun_Poison, false },
            { UpgradeItemType.Magnum_Piercing, false },

            { UpgradeItemType.Shotgun_Accuracy, false },
            { UpgradeItemType.Magnum_Electric, false },

            { UpgradeItemType.Boomerang_Cooldown, false },
            { UpgradeItemType.Boomerang_Cooldown_2, false },
            { UpgradeItemType.Boomerang_ClipSize, false },

            { UpgradeItemType.Boomerang_DamageIncreaseByHit, false },
            { UpgradeItemType.Boomerang_ElectricSize, false },

            { UpgradeItemType.Shield_Parry_Damage, false },
            { UpgradeItemType.Shield_Parry_Electric, false },
            { UpgradeItemType.Shield_Parry_Poison, false },

            { UpgradeItemType.Coin_DropMultiplier, false },
            { UpgradeItemType.AmmoDropChance, false },

            { UpgradeItemType.PoisonGas_OnHammerLaunch, false },
            { UpgradeItemType.PoisonGas_OnBoomerangHit, false },

            { UpgradeItemType.RangedDamage_OnHealthDrop, false },
            { UpgradeItemType.RangedDamage_OnLastBullet, false },

            { UpgradeItemType.Critical_Melee, false },
            { UpgradeItemType.Critical_Ranged, false },
            { UpgradeItemType.Ranged_ComboFinisher_MultiplierIncrease, false },

            // Weapon Groups
            { UpgradeItemType.AB_StaffDamage, false },
            { UpgradeItemType.AB_SwordDamage, false },
            { UpgradeItemType.AB_HammerDamage, false },

            { UpgradeItemType.AP_Cooldown, false },
            { UpgradeItemType.AP_GravityRange, false },
            { UpgradeItemType.AP_WrestlerDamage, false },
            { UpgradeItemType.AP_CoinDamage, false },
        };

        ngp_dicChestOpened = new Dictionary<ChestLevelType, bool>
        {
            { ChestLevelType.Empty, false },
            { ChestLevelType.Lvl_Metro, false },
            { ChestLevelType.Lvl_Metro3, false },
            { ChestLevelType.Lvl_Metro_Cinematic, false },
            { ChestLevelType.Lvl_Metro4, false },
            { ChestLevelType.Lvl_Metro4_2, false },
            { ChestLevelType.Lvl_Bar1_3, false },
            { ChestLevelType.Lvl_Bar1_4, false },
            { ChestLevelType.Lvl_Bar5, false },
            { ChestLevelType.Lvl_Bar6, false },
            { ChestLevelType.Lvl_Bar7, false },
            { ChestLevelType.Lvl_Bar9, false },
            { ChestLevelType.Lvl_Roof_ProjectileBtn2, false },
            { ChestLevelType.Lvl_Roof10, false },
            { ChestLevelType.Lvl_Roof11, false },
            { ChestLevelType.Lvl_Skyscrapper_BombPlatform, false },
            { ChestLevelType.Lvl_Skyscrapper3, false },
            { ChestLevelType.Lvl_Elevator_PuzzlePlatform1, false },
            { ChestLevelType.Lvl_Skyscrapper4, false },
            { ChestLevelType.Lvl_Bar_2nd, false },
            { ChestLevelType.Lvl_Bar_2nd_2, false },
            { ChestLevelType.Lvl_Bar_2nd_3, false },
            { ChestLevelType.Lvl_Bar_2nd_5, false },
            { ChestLevelType.Lvl_Bar_2nd_7, false },
            { ChestLevelType.Lvl_Prison2, false },
            { ChestLevelType.Lvl_Prison3, false },
            { ChestLevelType.Lvl_Prison5, false },
            { ChestLevelType.Lvl_Roof_2nd_1, false },
            { ChestLevelType.Lvl_Roof_2nd_HandPlatform2, false }
        };

        coins = 0;
        healthPieceCount = 0;

        emotionPositive = 0;
        emotionNegative = 0;
        emotionPositiveBuys = 0;
        emotionNegativeBuys = 0;
    }

    /// <summary>
    /// Copy constructor: the result holds the same values as data in both sets but owns its own
    /// four tables. data must be non-null, since its fields are read directly. Each of its four
    /// tables must also be non-null, since the Dictionary copy constructor throws on a null source.
    /// </summary>
    public SaveData_Upgrade(SaveData_Upgrade data)
    {
        // These seeded tables are replaced wholesale by copies of data's tables further down. Only
        // data's keys and values survive, and a key missing from data stays missing in the result.
        dicUpgrades = new Dictionary<UpgradeItemType, bool>
        {
            { UpgradeItemType.Empty, false },
            { UpgradeItemType.Health, false },
            { UpgradeItemType.Health_Piece, false },
            { UpgradeItemType.Melee_Damage, false },
            { UpgradeItemType.Melee_Damage_2, false },
            { UpgradeItemType.Melee_Speed, false },
            { UpgradeItemType.Melee_Speed_2, false },
            { UpgradeItemType.RangedWeapon_Damage, false },
            { UpgradeItemType.RangedWeapon_Damage_2, false },
            { UpgradeItemType.RangedWeapon_Damage_3, false },
            { UpgradeItemType.RangedWeapon_ClipSize, false },
            { UpgradeItemType.RangedWeapon_ClipSize_2, false },
            { UpgradeItemType.RangedWeapon_ClipSize_3, false },

            { UpgradeItemType.Pistol_Poison, false },
            { UpgradeItemType.Shotgun_Poison, false },
            { UpgradeItemType.Magnum_Piercing, false },

            { UpgradeItemType.Shotgun_Accuracy, false },
            { UpgradeItemType.Magnum_Electric, false },

            { UpgradeItemType.Boomerang_Cooldown, false },
            { UpgradeItemType.Boomerang_Cooldown_2, false },
            { UpgradeItemType.Boomerang_ClipSize, false },

            { UpgradeItemType.Boomerang_DamageIncreaseByHit, false },
            { UpgradeItemType.Boomerang_ElectricSize, false },

            { UpgradeItemType.Shield_Parry_Damage, false },
            { UpgradeItemType.Shield_Parry_Electric, false },
            { UpgradeItemType.Shield_Parry_Poison, false },

            { UpgradeItemType.Coin_DropMultiplier, false },
            { UpgradeItemType.AmmoDropChance, false },

            { UpgradeItemType.PoisonGas_OnHammerLaunch, false },
            { UpgradeItemType.PoisonGas_OnBoomerangHit, false },

            { UpgradeItemType.RangedDamage_OnHealthDrop, false },
            { UpgradeItemType.RangedDamage_OnLastBullet, false },

            { UpgradeItemType.Critical_Melee, false },
            { UpgradeItemType.Critical_Ranged, false },
            { UpgradeItemType.Ranged_ComboFinisher_MultiplierIncrease, false },

            // Weapon Groups
            { UpgradeItemType.AB_StaffDamage, false },
            { UpgradeItemType.AB_SwordDamage, false },
            { UpgradeItemType.AB_HammerDamage, false },

            { UpgradeItemType.AP_Cooldown, false },
            { UpgradeItemType.AP_GravityRange, false },
            { UpgradeItemType.AP_WrestlerDamage, false },
            { UpgradeItemType.AP_CoinDamage, false },
        };

        dicChestOpened = new Dictionary<ChestLevelType, bool>
        {
            { ChestLevelType.Empty, false },
            { ChestLevelType.Lvl_Metro, false },
            { ChestLevelType.Lvl_Metro3, false },
            { ChestLevelType.Lvl_Metro_Cinematic, false },
            { ChestLevelType.Lvl_Metro4, false },
            { ChestLevelType.Lvl_Metro4_2, false },
            { ChestLevelType.Lvl_Bar1_3, false },
            { ChestLevelType.Lvl_Bar1_4, false },
            { ChestLevelType.Lvl_Bar5, false },
            { ChestLevelType.Lvl_Bar6, false },
            { ChestLevelType.Lvl_Bar7, false },
            { ChestLevelType.Lvl_Bar9, false },
            { ChestLevelType.Lvl_Roof_ProjectileBtn2, false },
            { ChestLevelType.Lvl_Roof10, false },
            { ChestLevelType.Lvl_Roof11, false },
            { ChestLevelType.Lvl_Skyscrapper_BombPlatform, false },
            { ChestLevelType.Lvl_Skyscrapper3, false },
            { ChestLevelType.Lvl_Elevator_PuzzlePlatform1, false },
            { ChestLevelType.Lvl_Skyscrapper4, false },
            { ChestLevelType.Lvl_Bar_2nd, false },
            { ChestLevelType.Lvl_Bar_2nd_2, false },
            { ChestLevelType.Lvl_Bar_2nd_3, false },
            { ChestLevelType.Lvl_Bar_2nd_5, false },
            { ChestLevelType.Lvl_Bar_2nd_7, false },
            { ChestLevelType.Lvl_Prison2, false },
            { ChestLevelType.Lvl_Prison3, false },
            { ChestLevelType.Lvl_Prison5, false },
            { ChestLevelType.Lvl_Roof_2nd_1, false },
            { ChestLevelType.Lvl_Roof_2nd_HandPlatform2, false }
        };

        ngp_dicUpgrades = new Dictionary<UpgradeItemType, bool>
        {
            { UpgradeItemType.Empty, false },
            { UpgradeItemType.Health, false },
            { UpgradeItemType.Health_Piece, false },
            { UpgradeItemType.Melee_Damage, false },
            { UpgradeItemType.Melee_Damage_2, false },
            { UpgradeItemType.Melee_Speed, false },
            { UpgradeItemType.Melee_Speed_2, false },
            { UpgradeItemType.RangedWeapon_Damage, false },
            { UpgradeItemType.RangedWeapon_Damage_2, false },
            { UpgradeItemType.RangedWeapon_Damage_3, false },
            { UpgradeItemType.RangedWeapon_ClipSize, false },
            { UpgradeItemType.RangedWeapon_ClipSize_2, false },
            { UpgradeItemType.RangedWeapon_ClipSize_3, false },

            { UpgradeItemType.Pistol_Poison, false },
            { UpgradeItemType.Shotgun_Poison, false },
            { UpgradeItemType.Magnum_Piercing, false },

            { UpgradeItemType.Shotgun_Accuracy, false },
            { UpgradeItemType.Magnum_Electric, false },

            { UpgradeItemType.Boomerang_Cooldown, false },
            { UpgradeItemType.Boomerang_Cooldown_2, false },
            { UpgradeItemType.Boomerang_ClipSize, false },

            { UpgradeItemType.Boomerang_DamageIncreaseByHit, false },
            { UpgradeItemType.Boomerang_ElectricSize, false },

            { UpgradeItemType.Shield_Parry_Damage, false },
            { UpgradeItemType.Shield_Parry_Electric, false },
            { UpgradeItemType.Shield_Parry_Poison, false },

            { UpgradeItemType.Coin_DropMultiplier, false },
            { UpgradeItemType.AmmoDropChance, false },

            { UpgradeItemType.PoisonGas_OnHammerLaunch, false },
            { UpgradeItemType.PoisonGas_OnBoomerangHit, false },

            { UpgradeItemType.RangedDamage_OnHealthDrop, false },
            { UpgradeItemType.RangedDamage_OnLastBullet, false },

            { UpgradeItemType.Critical_Melee, false },
            { UpgradeItemType.Critical_Ranged, false },
            { UpgradeItemType.Ranged_ComboFinisher_MultiplierIncrease, false },

            // Weapon Groups
            { UpgradeItemType.AB_StaffDamage, false },
            { UpgradeItemType.AB_SwordDamage, false },
            { UpgradeItemType.AB_HammerDamage, false },

            { UpgradeItemType.AP_Cooldown, false },
            { UpgradeItemType.AP_GravityRange, false },
            { UpgradeItemType.AP_WrestlerDamage, false },
            { UpgradeItemType.AP_CoinDamage, false },
        };

        ngp_dicChestOpened = new Dictionary<ChestLevelType, bool>
        {
            { ChestLevelType.Empty, false },
            { ChestLevelType.Lvl_Metro, false },
            { ChestLevelType.Lvl_Metro3, false },
            { ChestLevelType.Lvl_Metro_Cinematic, false },
            { ChestLevelType.Lvl_Metro4, false },
            { ChestLevelType.Lvl_Metro4_2, false },
            { ChestLevelType.Lvl_Bar1_3, false },
            { ChestLevelType.Lvl_Bar1_4, false },
            { ChestLevelType.Lvl_Bar5, false },
            { ChestLevelType.Lvl_Bar6, false },
            { ChestLevelType.Lvl_Bar7, false },
            { ChestLevelType.Lvl_Bar9, false },
            { ChestLevelType.Lvl_Roof_ProjectileBtn2, false },
            { ChestLevelType.Lvl_Roof10, false },
            { ChestLevelType.Lvl_Roof11, false },
            { ChestLevelType.Lvl_Skyscrapper_BombPlatform, false },
            { ChestLevelType.Lvl_Skyscrapper3, false },
            { ChestLevelType.Lvl_Elevator_PuzzlePlatform1, false },
            { ChestLevelType.Lvl_Skyscrapper4, false },
            { ChestLevelType.Lvl_Bar_2nd, false },
            { ChestLevelType.Lvl_Bar_2nd_2, false },
            { ChestLevelType.Lvl_Bar_2nd_3, false },
            { ChestLevelType.Lvl_Bar_2nd_5, false },
            { ChestLevelType.Lvl_Bar_2nd_7, false },
            { ChestLevelType.Lvl_Prison2, false },
            { ChestLevelType.Lvl_Prison3, false },
            { ChestLevelType.Lvl_Prison5, false },
            { ChestLevelType.Lvl_Roof_2nd_1, false },
            { ChestLevelType.Lvl_Roof_2nd_HandPlatform2, false }
        };


        // The counters are plain ints and copy directly; only the tables need new instances.
        coins = data.coins;
        healthPieceCount = data.healthPieceCount;

        emotionPositive = data.emotionPositive;
        emotionNegative = data.emotionNegative;
        emotionPositiveBuys = data.emotionPositiveBuys;
        emotionNegativeBuys = data.emotionNegativeBuys;

        // Copies of the source's tables, so a later BuyUpgrade or OpenChest on either instance
        // leaves the other as it was.
        dicUpgrades = new Dictionary<UpgradeItemType, bool>(data.dicUpgrades);
        // The values are bools, so a shallow Dictionary copy is already fully independent of data.
        dicChestOpened = new Dictionary<ChestLevelType, bool>(data.dicChestOpened);

        // The snapshot is carried across too, so the new object can still restore it with
        // TransferDataFromNewGamePlus.
        ngp_coins = data.ngp_coins;
        ngp_healthPieceCount = data.ngp_healthPieceCount;

        ngp_emotionPositive = data.ngp_emotionPositive;
        ngp_emotionNegative = data.ngp_emotionNegative;
        ngp_emotionPositiveBuys = data.ngp_emotionPositiveBuys;
        ngp_emotionNegativeBuys = data.ngp_emotionNegativeBuys;

        // The snapshot tables are kept separate from data's in the same way.
        ngp_dicUpgrades = new Dictionary<UpgradeItemType, bool>(data.ngp_dicUpgrades);
        ngp_dicChestOpened = new Dictionary<ChestLevelType, bool>(data.ngp_dicChestOpened);
    }

    /// <summary>
    /// Returns the stored flag, or false when the type has no key. BuyUpgrade keeps Health_Piece,
    /// Emotion_HealthPiece and Emotion_Coin as counters, so for tables built by this class the
    /// result for them stays false after purchases. Read healthPieceCount or the buy counters for
    /// those types instead.
    /// </summary>
    public bool HasUpgrade(UpgradeItemType upgradeItemType)
    {
        // Checked first because the indexer would throw KeyNotFoundException for a type that was
        // never seeded or bought.
        if (!dicUpgrades.ContainsKey(upgradeItemType))
        {
            return false;
        }

        return dicUpgrades[upgradeItemType];
    }

    /// <summary>
    /// Records a purchase in the current set only. Health_Piece, Emotion_HealthPiece and
    /// Emotion_Coin each raise their own counter on every call, so buying twice counts twice. Every
    /// other type ends with its flag true, and a repeat buy changes nothing. Cost and tier gating
    /// are not checked here.
    /// </summary>
    public void BuyUpgrade(UpgradeItemType upgradeItemType)
    {
        // The counted types are tested before the table, so they never gain a true flag and never
        // feed TotalUpgradeCount.
        if (upgradeItemType == UpgradeItemType.Health_Piece)
        {
            healthPieceCount++;
        }
        else if (upgradeItemType == UpgradeItemType.Emotion_HealthPiece)
        {
            emotionPositiveBuys++;
        }
        else if (upgradeItemType == UpgradeItemType.Emotion_Coin)
        {
            emotionNegativeBuys++;
        }
        else if (!dicUpgrades.ContainsKey(upgradeItemType))
        {
            // An unseeded type gains a key here. From then on it counts in TotalUpgradeCount
            // unless that method's filter excludes it.
            dicUpgrades.Add(upgradeItemType, true);
        }
        else
        {
            dicUpgrades[upgradeItemType] = true;
        }
    }

    /// <summary>
    /// Counts the bought upgrades that feed the tier gates in IsUpgradeUnlocked. Besides health
    /// pieces, the filter also skips Empty, Health, the four melee types and both emotion types, so
    /// only the remaining true flags count. Example: with Pistol_Poison, Melee_Damage and
    /// Critical_Ranged bought, the result is 2, because Melee_Damage is filtered out. Of the 42
    /// seeded keys, 35 can count.
    /// </summary>
    public int TotalUpgradeCount()
    {
        var totalCount = 0;

        // Ignore health pieces (not an upgrade item).
        foreach (UpgradeItemType item in dicUpgrades.Keys)
        {
            // The lookup at the end cannot miss, because every key comes from the table being
            // walked.
            if (item != UpgradeItemType.Melee_Damage && 
                item != UpgradeItemType.Melee_Damage_2 &&
                item != UpgradeItemType.Melee_Speed && 
                item != UpgradeItemType.Melee_Speed_2 &&
                item != UpgradeItemType.Empty && 
                item != UpgradeItemType.Health_Piece && 
                item != UpgradeItemType.Health && 
                item != UpgradeItemType.Emotion_HealthPiece && 
                item != UpgradeItemType.Emotion_Coin && 
                dicUpgrades[item])
            {
                totalCount++;
            }
        }

        return totalCount;
    }

    /// <summary>
    /// Maps a tier number to the count of upgrades it needs: tier 2 needs 1, tier 3 needs 2, tier 4
    /// needs 4, tier 5 needs 8, tier 6 needs 12, and tier 7 or higher needs 18. Tier 1 and any
    /// number below it, including zero and negatives, is always open. Example: with 5 counted
    /// upgrades, tiers 1 to 4 are open and tier 5 is not, since 5 &lt; 8.
    /// </summary>
    public bool IsUpgradeUnlocked(int upgradeTierLvl)
    {
        // Recomputed on every call from the current table, so a purchase through BuyUpgrade takes
        // effect at once; the snapshot plays no part.
        var totalUpgradeCount = TotalUpgradeCount();

        // Tested with >= first, so every tier above 7 shares the tier 7 threshold.
        if (upgradeTierLvl >= 7)
        {
            return totalUpgradeCount >= 18;
        }
        
        if (upgradeTierLvl == 6)
        {
            return totalUpgradeCount >= 12;
        }

        if (upgradeTierLvl == 5)
        {
            return totalUpgradeCount >= 8;
        }

        if (upgradeTierLvl == 4)
        {
            return totalUpgradeCount >= 4;
        }

        if (upgradeTierLvl == 3)
        {
            return totalUpgradeCount >= 2;
        }

        if (upgradeTierLvl == 2)
        {
            return totalUpgradeCount >= 1;
        }

        // Tier 1
        return true;
    }

    /// <summary>
    /// Works like HasUpgrade for chests: it returns the stored flag, or false for a location with
    /// no key, which avoids the indexer's KeyNotFoundException.
    /// </summary>
    public bool HasChestOpened(ChestLevelType chestLvlType)
    {
        if (!dicChestOpened.ContainsKey(chestLvlType))
        {
            return false;
        }

        return dicChestOpened[chestLvlType];
    }

    /// <summary>
    /// Marks a chest opened in the current set. Repeating the call leaves the flag true and does
    /// not raise TotalChestCount again, since that method counts flags rather than calls.
    /// </summary>
    public void OpenChest(ChestLevelType chestLvlType)
    {
        if (!dicChestOpened.ContainsKey(chestLvlType))
        {
            dicChestOpened.Add(chestLvlType, true);
        }
        else
        {
            dicChestOpened[chestLvlType] = true;
        }
    }

    /// <summary>
    /// Counts true flags other than Empty. Example: opening Lvl_Metro, Lvl_Bar5 and Empty gives 2.
    /// With only the seeded keys the result is at most 28, though OpenChest can add further keys.
    /// </summary>
    public int TotalChestCount()
    {
        var totalCount = 0;

        foreach (ChestLevelType item in dicChestOpened.Keys)
        {
            // Empty is excluded even when set, which OpenChest allows.
            if (item != ChestLevelType.Empty && dicChestOpened[item])
            {
                totalCount++;
            }
        }

        return totalCount;
    }

    /// <summary>
    /// True when every snapshot counter is zero or below, as on a fresh object. Only the integers
    /// are tested and the ngp_ tables are not read, so a snapshot whose counters are all zero reads
    /// as empty even if its tables hold true flags.
    /// </summary>
    public bool IsNewGamePlusDataEmpty()
    {
        return 
            ngp_coins <= 0 &&
            ngp_healthPieceCount <= 0 &&
            ngp_emotionPositive <= 0 &&
            ngp_emotionNegative <= 0 &&
            ngp_emotionPositiveBuys <= 0 &&
            ngp_emotionNegativeBuys <= 0;
    }

    /// <summary>
    /// Overwrites the snapshot with the current set, and any earlier snapshot is lost. The tables
    /// are copied, so purchases or chests opened after this call do not reach the snapshot.
    /// </summary>
    public void TransferDataToNewGamePlus()
    {
        ngp_coins = coins;
        ngp_healthPieceCount = healthPieceCount;

        ngp_emotionPositive = emotionPositive;
        ngp_emotionNegative = emotionNegative;
        ngp_emotionPositiveBuys = emotionPositiveBuys;
        ngp_emotionNegativeBuys = emotionNegativeBuys;

        ngp_dicUpgrades = new Dictionary<UpgradeItemType, bool>(dicUpgrades);
        ngp_dicChestOpened = new Dictionary<ChestLevelType, bool>(dicChestOpened);
    }

    /// <summary>
    /// The reverse of TransferDataToNewGamePlus: it overwrites the current set with the snapshot
    /// and discards any progress made since. The snapshot itself stays as it was and can be
    /// restored again. On a fresh object this yields the seeded all-false tables and zero counters.
    /// </summary>
    public void TransferDataFromNewGamePlus()
    {
        coins = ngp_coins;
        healthPieceCount = ngp_healthPieceCount;

        emotionPositive = ngp_emotionPositive;
        emotionNegative = ngp_emotionNegative;
        emotionPositiveBuys = ngp_emotionPositiveBuys;
        emotionNegativeBuys = ngp_emotionNegativeBuys;

        // Copied so that later buys on the restored set do not alter the snapshot.
        dicUpgrades = new Dictionary<UpgradeItemType, bool>(ngp_dicUpgrades);
        dicChestOpened = new Dictionary<ChestLevelType, bool>(ngp_dicChestOpened);
    }

    /// <summary>
    /// Resets the current set to the state the default constructor gives it. The ngp_ fields are
    /// not touched, so a snapshot taken with TransferDataToNewGamePlus before this call survives
    /// and can be brought back with TransferDataFromNewGamePlus.
    /// </summary>
    public void ClearDataForNewGame()
    {
        // Clear currently collected data.
        coins = 0;
        healthPieceCount = 0;

        emotionPositive = 0;
        emotionNegative = 0;
        emotionPositiveBuys = 0;
        emotionNegativeBuys = 0;

        // Clear dictionary data.
        dicUpgrades = new Dictionary<UpgradeItemType, bool>
        {
            { UpgradeItemType.Empty, false },
            { UpgradeItemType.Health, false },
            { UpgradeItemType.Health_Piece, false },
            { UpgradeItemType.Melee_Damage, false },
            { UpgradeItemType.Melee_Damage_2, false },
            { UpgradeItemType.Melee_Speed, false },
            { UpgradeItemType.Melee_Speed_2, false },
            { UpgradeItemType.RangedWeapon_Damage, false },
            { UpgradeItemType.RangedWeapon_Damage_2, false },
            { UpgradeItemType.RangedWeapon_Damage_3, false },
            { UpgradeItemType.RangedWeapon_ClipSize, false },
            { UpgradeItemType.RangedWeapon_ClipSize_2, false },
            { UpgradeItemType.RangedWeapon_ClipSize_3, false },

            { UpgradeItemType.Pistol_Poison, false },
            { UpgradeItemType.Shotgun_Poison, false },
            { UpgradeItemType.Magnum_Piercing, false },

            { UpgradeItemType.Shotgun_Accuracy, false },
            { UpgradeItemType.Magnum_Electric, false },

            { UpgradeItemType.Boomerang_Cooldown, false },
            { UpgradeItemType.Boomerang_Cooldown_2, false },
            { UpgradeItemType.Boomerang_ClipSize, false },

            { UpgradeItemType.Boomerang_DamageIncreaseByHit, false },
            { UpgradeItemType.Boomerang_ElectricSize, false },

            { UpgradeItemType.Shield_Parry_Damage, false },
            { UpgradeItemType.Shield_Parry_Electric, false },
            { UpgradeItemType.Shield_Parry_Poison, false },

            { UpgradeItemType.Coin_DropMultiplier, false },
            { UpgradeItemType.AmmoDropChance, false },

            { UpgradeItemType.PoisonGas_OnHammerLaunch, false },
            { UpgradeItemType.PoisonGas_OnBoomerangHit, false },

            { UpgradeItemType.RangedDamage_OnHealthDrop, false },
            { UpgradeItemType.RangedDamage_OnLastBullet, false },

            { UpgradeItemType.Critical_Melee, false },
            { UpgradeItemType.Critical_Ranged, false },
            { UpgradeItemType.Ranged_ComboFinisher_MultiplierIncrease, false },

            // Weapon Groups
            { UpgradeItemType.AB_StaffDamage, false },
            { UpgradeItemType.AB_SwordDamage, false },
            { UpgradeItemType.AB_HammerDamage, false },

            { UpgradeItemType.AP_Cooldown, false },
            { UpgradeItemType.AP_GravityRange, false },
            { UpgradeItemType.AP_WrestlerDamage, false },
            { UpgradeItemType.AP_CoinDamage, false },
        };

        // New tables are assigned rather than the old ones being emptied, so a reference read
        // earlier from either field still sees the old flags.
        dicChestOpened = new Dictionary<ChestLevelType, bool>
        {
            { ChestLevelType.Empty, false },
            { ChestLevelType.Lvl_Metro, false },
            { ChestLevelType.Lvl_Metro3, false },
            { ChestLevelType.Lvl_Metro_Cinematic, false },
            { ChestLevelType.Lvl_Metro4, false },
            { ChestLevelType.Lvl_Metro4_2, false },
            { ChestLevelType.Lvl_Bar1_3, false },
            { ChestLevelType.Lvl_Bar1_4, false },
            { ChestLevelType.Lvl_Bar5, false },
            { ChestLevelType.Lvl_Bar6, false },
            { ChestLevelType.Lvl_Bar7, false },
            { ChestLevelType.Lvl_Bar9, false },
            { ChestLevelType.Lvl_Roof_ProjectileBtn2, false },
            { ChestLevelType.Lvl_Roof10, false },
            { ChestLevelType.Lvl_Roof11, false },
            { ChestLevelType.Lvl_Skyscrapper_BombPlatform, false },
            { ChestLevelType.Lvl_Skyscrapper3, false },
            { ChestLevelType.Lvl_Elevator_PuzzlePlatform1, false },
            { ChestLevelType.Lvl_Skyscrapper4, false },
            { ChestLevelType.Lvl_Bar_2nd, false },
            { ChestLevelType.Lvl_Bar_2nd_2, false },
            { ChestLevelType.Lvl_Bar_2nd_3, false },
            { ChestLevelType.Lvl_Bar_2nd_5, false },
            { ChestLevelType.Lvl_Bar_2nd_7, false },
            { ChestLevelType.Lvl_Prison2, false },
            { ChestLevelType.Lvl_Prison3, false },
            { ChestLevelType.Lvl_Prison5, false },
            { ChestLevelType.Lvl_Roof_2nd_1, false },
            { ChestLevelType.Lvl_Roof_2nd_HandPlatform2, false }
        };
    }
}
