/*
 * Fixes SerializableDictionary to each PickupTypes value mapped to an ObjectPoolItem.
 */
using System;

[Serializable]
public class PickupTypes_ObjectPoolItem_Dictionary : SerializableDictionary<PickupTypes, ObjectPoolItem>
{
}
