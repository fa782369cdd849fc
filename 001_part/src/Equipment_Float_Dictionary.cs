/*
 * Fixes SerializableDictionary to equipment save keys mapped to float values.
 */
using System;

[Serializable]
public class Equipment_Float_Dictionary : SerializableDictionary<SaveData_Equipment_Key, float>
{
}
