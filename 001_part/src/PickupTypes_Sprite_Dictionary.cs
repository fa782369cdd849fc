/*
 * Fixes SerializableDictionary to each PickupTypes value mapped to its Sprite.
 */
using System;
using UnityEngine;

[Serializable]
public class PickupTypes_Sprite_Dictionary : SerializableDictionary<PickupTypes, Sprite>
{
}
