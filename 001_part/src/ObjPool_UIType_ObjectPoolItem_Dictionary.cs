/*
 * Fixes SerializableDictionary to each ObjPool_UIType mapped to an ObjectPoolItem.
 */
using System;

[Serializable]
public class ObjPool_UIType_ObjectPoolItem_Dictionary : SerializableDictionary<ObjPool_UIType, ObjectPoolItem>
{
}
