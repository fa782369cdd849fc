/*
 * Maps each ThrowablePickupType to a Sprite through a concrete SerializableDictionary subclass.
 */
using System;
using UnityEngine;

[Serializable]
public class ThrowablePickupType_Sprite_Dictionary : SerializableDictionary<ThrowablePickupType, Sprite>
{
}
