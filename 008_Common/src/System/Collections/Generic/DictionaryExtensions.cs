/*
 * Holds two collection helpers: one copies a string dictionary into a NameValueCollection, and the
 * other sets a ConcurrentDictionary entry whether or not its key exists.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace System.Collections.Generic
{
    public static class DictionaryExtensions
    {
        public static NameValueCollection ToNameValueCollection(this IDictionary<string, string> source)
        {
            var nameValueCollection = new NameValueCollection();

            foreach (var keyValuePair in source)
            {
                // Dictionary keys are unique, so each key gets exactly one value. A null source
                // throws when enumerated.
                nameValueCollection.Add(keyValuePair.Key, keyValuePair.Value);
            }

            return nameValueCollection;
        }
    }
}

namespace System.Collections.Concurrent
{
    public static class ConcurrentDictionaryExtensions
    {
        public static void AddOrUpdate<TKey, TValue>(this ConcurrentDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            // The update delegate ignores the old value, so the stored result is the given value
            // in both cases.
            dictionary.AddOrUpdate(key, value, (k, v) => value);
        }
    }
}
