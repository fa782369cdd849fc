using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

/// <summary>
/// The upgrade shop's table: one UpgradeInfo per upgrade, read from Assets/Data/UpgradeData.json.
/// The GetUpgradeValue_ methods give the effect of the upgrades the player owns (from the upgrade
/// save), and the value that changes nothing for an upgrade not owned.
/// </summary>
public class UpgradeData : ScriptableObject
{
    public UpgradeItemType_UpgradeInfo_Dictionary dicUpgrades = new UpgradeItemType_UpgradeInfo_Dictionary();

    #region Table
    /// <summary>
    /// One entry of the data file; title and desc are localization terms.
    /// </summary>
    class Row
    {
        public CurrencyType currencyType;
        public float value;
        public int cost;
        public string title;
        public string desc;
        public Dictionary<BulletTypes, int> dicBullet;
    }

    internal static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
    {
        IncludeFields = true,
        Converters = { new JsonStringEnumConverter() }
    };

    /// <summary>
    /// Makes the table from the data file, as the editor would have filled the asset. Without a
    /// path the file is Assets/Data/UpgradeData.json.
    /// </summary>
    public static UpgradeData Load(string path = null)
    {
        path ??= Application.dataPath + "/Data/UpgradeData.json";
        var rows = JsonSerializer.Deserialize<Dictionary<UpgradeItemType, Row>>(File.ReadAllText(path), jsonOptions);

        UpgradeData data = CreateInstance<UpgradeData>();
        data.name = "UpgradeData";
        foreach (var pair in rows)
        {
            data.dicUpgrades.Add(pair.Key, ToInfo(pair.Value));
        }

        return data;
    }

    static UpgradeInfo ToInfo(Row row)
    {
        UpgradeInfo info = new UpgradeInfo();
        info.currencyType = row.currencyType;
        info.value = row.value;
        info.cost = row.cost;
        info.title = row.title;
        info.desc = row.desc;
        info.dicBullet = new BulletTypes_Int_Dictionary();
        if (row.dicBullet != null)
        {
            foreach (var pair in row.dicBullet)
            {
                info.dicBullet.Add(pair.Key, pair.Value);
            }
        }

        return info;
    }
    #endregion

    /// <summary>
    /// Throws for a type that is not in the table.
    /// </summary>
    public UpgradeInfo GetUpgradeInfo(UpgradeItemType upgradeItemType)
    {
        return dicUpgrades[upgradeItemType];
    }

    /// <summary>
    /// The upgrade's value when the player owns it, otherwise null.
    /// </summary>
    float? OwnedValue(UpgradeItemType upgradeItemType)
    {
        if (!dicUpgrades.Contains(upgradeItemType) || !SaveSystem.Load_Upgrade().HasUpgrade(upgradeItemType))
        {
            return null;
        }

        return dicUpgrades[upgradeItemType].value;
    }

    #region Values
    /// <summary>
    /// Chance in percent that an enemy drops ammo; 0 without the upgrade.
    /// </summary>
    public float GetUpgradeValue_AmmoDropChance()
    {
        return OwnedValue(UpgradeItemType.AmmoDropChance) ?? 0f;
    }

    /// <summary>
    /// A coin amount with the drop multiplier applied, rounded: 10 coins with a 1.5 multiplier
    /// give 15. Unchanged without the upgrade.
    /// </summary>
    public int GetUpgradeValue_Coin_DropMultipliedValue(int value)
    {
        float? multiplier = OwnedValue(UpgradeItemType.Coin_DropMultiplier);
        if (multiplier == null)
        {
            return value;
        }

        return Mathf.RoundToInt(value * multiplier.Value);
    }

    /// <summary>
    /// Added to the parry damage multiplier of 1; 0 without the upgrade.
    /// </summary>
    public float GetUpgradeValue_Shield_Parry_Damage()
    {
        return OwnedValue(UpgradeItemType.Shield_Parry_Damage) ?? 0f;
    }

    /// <summary>
    /// Multiplies how fast the anomaly power bars fill; 1 without the upgrade.
    /// </summary>
    public float GetUpgradeValue_AnomalyPower_Cooldown()
    {
        return OwnedValue(UpgradeItemType.AP_Cooldown) ?? 1f;
    }

    /// <summary>
    /// Above 0 when the gravity power's range upgrade is owned.
    /// </summary>
    public float GetUpgradeValue_AnomalyBat_Gravity_Value()
    {
        return OwnedValue(UpgradeItemType.AP_GravityRange) ?? 0f;
    }

    /// <summary>
    /// Extra rounds in one clip of the bullet type: the sum over the clip size tiers owned.
    /// </summary>
    public int GetUpgradeValue_RangedWeapon_ClipSize(BulletTypes bulletType)
    {
        int extra = 0;
        foreach (UpgradeItemType tier in new[] { UpgradeItemType.RangedWeapon_ClipSize, UpgradeItemType.RangedWeapon_ClipSize_2, UpgradeItemType.RangedWeapon_ClipSize_3 })
        {
            if (OwnedValue(tier) != null && dicUpgrades[tier].dicBullet.Contains(bulletType))
            {
                extra += dicUpgrades[tier].dicBullet[bulletType];
            }
        }

        return extra;
    }
    #endregion
}
