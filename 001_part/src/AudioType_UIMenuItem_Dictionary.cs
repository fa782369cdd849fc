/*
 * A named, serializable dictionary type that maps each audio channel to a UI menu item.
 */
using System;

[Serializable]
public class AudioType_UIMenuItem_Dictionary : SerializableDictionary<AudioType, UIMenuItem>
{
}
