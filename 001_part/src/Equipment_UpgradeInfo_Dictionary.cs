/*
 * Fixes SerializableDictionary to equipment save keys mapped to UpgradeInfo entries.
 */
using System;

[Serializable]
public class Equipment_UpgradeInfo_Dictionary : SerializableDictionary<SaveData_Equipment_Key, UpgradeInfo>
{
}
