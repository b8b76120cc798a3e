/*
 * Base for components that look values up by key. Awake copies the inspector-editable entries
 * array into the map dictionary that subclasses read.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class Registry<TKey, TValue> : MonoBehaviour
{
    /// <summary>
    /// An entry for a registry, mapping TKey to TValue.
    /// </summary>
    [System.Serializable]
    protected class Entry
    {
        /// <summary>
        /// The key of the entry.
        /// </summary>
        public TKey key;

        /// <summary>
        /// The value of the entry.
        /// </summary>
        public TValue value;
    }

    [SerializeField] protected Entry[] entries;

    protected Dictionary<TKey, TValue> map;

    protected virtual void Awake()
    {
        map = new Dictionary<TKey, TValue>();
        foreach (Entry entry in entries)
        {
            // With duplicate keys the first entry wins, and later ones are ignored instead of
            // making Add throw.
            if (!map.TryGetValue(entry.key, out _))
            {
                map.Add(entry.key, entry.value);
            }
        }
    }
}
