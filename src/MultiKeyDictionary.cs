/*
 * Two-level dictionary that maps a first key to an inner dictionary. Reading an absent first key
 * through the indexer creates an empty inner dictionary, while the two-key ContainsKey never adds
 * entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>>
{
    public new Dictionary<T2, T3> this [T1 key] {
        get{
        if (!ContainsKey(key))
        {
            Add(key, new Dictionary<T2, T3>());
        }
        Dictionary<T2, T3> res;
        TryGetValue(key, out res);
        return res;
        }
    }
    public bool ContainsKey(T1 key1, T2 key2)
    {
        Dictionary<T2, T3> res;
        TryGetValue(key1, out res);
        if (res == null)
        {
            return false;
        }
        return res.ContainsKey(key2);
    }
}
