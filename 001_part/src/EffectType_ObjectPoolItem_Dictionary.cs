/*
 * A named, serializable dictionary type that maps each effect type to an object pool item.
 */
using System;

[Serializable]
public class EffectType_ObjectPoolItem_Dictionary : SerializableDictionary<EffectType, ObjectPoolItem>
{
}
