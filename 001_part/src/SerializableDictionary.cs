using System;
using System.Collections.Generic;

/// <summary>
/// Base of the named dictionaries that components keep as serialized fields. Contains(key) is the
/// same as ContainsKey(key).
/// </summary>
[Serializable]
public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
    public bool Contains(TKey key)
    {
        return ContainsKey(key);
    }
}
