/*
 * A named, serializable dictionary type that maps each blood effect type to an object pool item.
 */
using System;

[Serializable]
public class BloodEffectType_ObjectPoolItem_Dictionary : SerializableDictionary<BloodEffectType, ObjectPoolItem>
{
}
