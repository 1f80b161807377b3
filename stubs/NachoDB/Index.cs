// Stand-in for the NachoDB library: only the members that Fotofi calls.
using System.Collections.Generic;

namespace NachoDB
{
    // a unique index: one value for each key
    public class Index<K, V> : Persistent where V : class
    {
        // also the lock: the index is written from background threads while the UI thread reads it
        Dictionary<K, V> items = new Dictionary<K, V>();

        // null when the key is not in the index
        public V this[K key]
        {
            get
            {
                lock (items)
                {
                    V value;
                    items.TryGetValue(key, out value);
                    return value;
                }
            }
            set
            {
                lock (items)
                {
                    items[key] = value;
                }
            }
        }
    }
}
