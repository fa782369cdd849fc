/*
 * Fixes SerializableDictionary to string keys and Sprite values under one concrete class name.
 */
using System;
using UnityEngine;

[Serializable]
public class StringSpriteDictionary : SerializableDictionary<string, Sprite>
{
}
