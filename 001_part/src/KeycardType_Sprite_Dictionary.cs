/*
 * Fixes SerializableDictionary to each KeycardType mapped to its Sprite.
 */
using System;
using UnityEngine;

[Serializable]
public class KeycardType_Sprite_Dictionary : SerializableDictionary<KeycardType, Sprite>
{
}
