/*
 * Maps each UniqueAttackType to an ObjectPoolItem, adding nothing to SerializableDictionary.
 */
using System;

[Serializable]
public class UniqueAttackType_ObjectPoolItem_Dictionary : SerializableDictionary<UniqueAttackType, ObjectPoolItem>
{
}
