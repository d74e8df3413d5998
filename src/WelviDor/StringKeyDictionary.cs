/*
 * String-keyed Dictionary with fallback lookups and bulk key edits: a missing or null key falls
 * back to a default key, then to default(T).
 */
using System.Collections.Generic;
using UnityEngine.Events;

namespace WelviDor
{
    [System.Serializable]
    public class StringKeyDictionary<T> : Dictionary<string, T>
    {
        public StringKeyDictionary()
        {
        }

        public StringKeyDictionary(IDictionary<string, T> dictionary) : base(dictionary)
        {
        }

        /// <summary>
        /// With en mapped to A and default to B, GetValue(fr, default) returns B, and GetValue(fr,
        /// null) returns default(T).
        /// </summary>
        public T GetValue(string key, string defaultKey)
        {
            if (key != null && ContainsKey(key))
                return this[key];

            if (defaultKey != null && ContainsKey(defaultKey))
                return this[defaultKey];

            return default(T);
        }

        /// <summary>
        /// Same order as GetValue, but the bool reports whether either key hit.
        /// </summary>
        public bool TryGetValue(string key, string defaultKey, out T value)
        {
            if (key != null && ContainsKey(key))
            {
                value = this[key];
                return true;
            }

            if (defaultKey != null && ContainsKey(defaultKey))
            {
                value = this[defaultKey];
                return true;
            }

            value = default(T);
            return false;
        }

        /// <summary>
        /// Null and already present keys are skipped, so existing values are never overwritten.
        /// </summary>
        public void AddKeys(List<string> keys, T defaultValue = default(T))
        {
            if (keys == null || keys.Count <= 0)
                return;

            for (int i = 0; i < keys.Count; i++)
            {
                if (keys[i] == null || ContainsKey(keys[i]))
                    continue;

                Add(keys[i], defaultValue);
            }
        }

        public void Remove(List<string> keys)
        {
            if (keys == null || keys.Count <= 0)
                return;

            for (int i = 0; i < keys.Count; i++)
            {
                // With a string argument this resolves to the base Dictionary.Remove, not to this
                // list overload.
                if (ContainsKey(keys[i]))
                    Remove(keys[i]);
            }
        }
    }
}
