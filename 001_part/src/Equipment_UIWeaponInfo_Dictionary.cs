/*
 * Fixes SerializableDictionary to equipment save keys mapped to UIWeaponInfo entries.
 */
using System;

[Serializable]
public class Equipment_UIWeaponInfo_Dictionary : SerializableDictionary<SaveData_Equipment_Key, UIWeaponInfo>
{
}
