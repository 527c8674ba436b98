using System;
using System.Collections.Generic;

namespace ns_tools {

	/// <summary>
	/// cache of the last results of a costly function: at most capacity entries, the one used longest ago goes first
	/// (sub_wrg.Befeuchten keeps the humidified air state of its last inputs)
	/// </summary>
	public class to_lru_cache<K, V> where V : class {
		readonly int capacity;
		readonly LinkedList<KeyValuePair<K, V>> l_used = new LinkedList<KeyValuePair<K, V>>();     // most recently used first
		readonly Dictionary<K, LinkedListNode<KeyValuePair<K, V>>> d_node;

		public to_lru_cache(int capacity, IEqualityComparer<K> comparer) {
			// At least 1, so a full cache always has a last entry to drop; with 0, insert would
			// read Last of an empty list.
			this.capacity = Math.Max(1, capacity);
			d_node = new Dictionary<K, LinkedListNode<KeyValuePair<K, V>>>(comparer);
		}

		/// <summary> the value of key, null if it is not (or no more) in the cache </summary>
		public V get(K key) {
			if (!d_node.TryGetValue(key, out var node)) return null;
			// The same node moves to the front, so the dictionary entry stays valid.
			l_used.Remove(node);
			l_used.AddFirst(node);
			return node.Value.Value;
		}

		/// <summary> keeps value for key; a full cache drops the entry used longest ago </summary>
		public void insert(K key, V value) {
			// A known key keeps the count unchanged, so nothing is dropped; its old node is
			// removed and a new one is added in front.
			if (d_node.TryGetValue(key, out var node)) {
				l_used.Remove(node);
			} else if (d_node.Count >= capacity) {
				// The key is read from the last node before that node is removed.
				d_node.Remove(l_used.Last.Value.Key);
				l_used.RemoveLast();
			}
			d_node[key] = l_used.AddFirst(new KeyValuePair<K, V>(key, value));
		}
	}
}
