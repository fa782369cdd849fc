/*
 * Fixes SerializableDictionary to each MusicType mapped to its SoundDetail.
 */
using System;

[Serializable]
public class MusicType_SoundDetailDictionary : SerializableDictionary<MusicType, SoundDetail>
{
}
