using System.Collections.Generic;

namespace ns_tools {

	/// <summary> sorted dictionary whose indexer creates the value of a missing key (rows of a calculation: RR[i].t_L1 = ...) </summary>
	public class to_autocreate_sorted_dict<K, V> : SortedDictionary<K, V> where V : new() {

		/// <summary>
		/// Hides the base indexer: through a SortedDictionary reference a missing key still throws.
		/// </summary>
		public new V this[K key] {
			get {
				if (!TryGetValue(key, out var value)) {
					value = new V();
					base[key] = value;
				}
				return value;
			}
			set { base[key] = value; }
		}
	}
}
