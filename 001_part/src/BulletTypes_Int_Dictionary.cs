/*
 * A named, serializable dictionary type that maps each bullet type to an integer.
 */
using System;

[Serializable]
public class BulletTypes_Int_Dictionary : SerializableDictionary<BulletTypes, int>
{
}
