/*
 * Maps UpgradeItemType to UpgradeInfo; UpgradeData.Load fills the one in UpgradeData.dicUpgrades.
 */
using System;

[Serializable]
public class UpgradeItemType_UpgradeInfo_Dictionary : SerializableDictionary<UpgradeItemType, UpgradeInfo>
{
}
