/*
 * Generic dictionary helpers: one merges two dictionaries, and the other reads a key with a
 * fallback value.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalreTec
{
    public class DictionaryUtils<TK, TV>
    {
        public static Dictionary<TK, TV> Merge(Dictionary<TK, TV> left, Dictionary<TK, TV> right)
        {

            // Concat keeps left's pairs first, so on a duplicate key First picks the left value
            // and the right one is dropped.
            return left
                .Concat(right)
                .ToLookup(pair => pair.Key, pair => pair.Value)
                .ToDictionary(group => group.Key, group => group.First());
        }

        public static V getOrElse<K, V>(V orValue, K key, Dictionary<K, V> dict)
        {
            try
            {
                // Any exception, such as a missing key, a null key or a null dictionary, returns
                // orValue instead.
                return dict[key];
            }
            catch
            {
                return orValue;
            }
        }
    }
}
