/*
 * A named, serializable dictionary type that maps each equipment key to a true or false flag.
 */
using System;

[Serializable]
public class Equipment_Bool_Dictionary : SerializableDictionary<SaveData_Equipment_Key, bool>
{
}
