/*
 * A named, serializable dictionary type that maps each bullet type to an object pool item.
 */
using System;

[Serializable]
public class BulletTypes_ObjectPoolItem_Dictionary : SerializableDictionary<BulletTypes, ObjectPoolItem>
{
}
