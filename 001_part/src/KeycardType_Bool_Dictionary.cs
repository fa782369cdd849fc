/*
 * Fixes SerializableDictionary to each KeycardType mapped to a bool flag.
 */
using System;

[Serializable]
public class KeycardType_Bool_Dictionary : SerializableDictionary<KeycardType, bool>
{
}
