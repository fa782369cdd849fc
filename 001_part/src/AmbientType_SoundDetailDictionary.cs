/*
 * A named, serializable dictionary type that maps each ambient type to a sound detail.
 */
using System;

[Serializable]
public class AmbientType_SoundDetailDictionary : SerializableDictionary<AmbientType, SoundDetail>
{
}
