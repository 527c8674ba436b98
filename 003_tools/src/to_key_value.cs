namespace ns_tools {

	/// <summary> a pair as a row of a selection list: the grid columns bind to "Key" and "Value" (or "Value[sub key]") </summary>
	public class to_key_value<K, V> {
		/// <summary>
		/// Properties rather than fields, because WPF binding by path needs properties.
		/// </summary>
		public K Key { get; set; }
		public V Value { get; set; }
	}
}
