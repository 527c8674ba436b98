using System;

namespace ns_tools {

	/// <summary>
	/// A function that formulas of to_calc can call by name and parameter count (the key of the function dictionaries).
	/// f is a delegate over Dim (Func&lt;Dim&gt;, Func&lt;Dim, Dim&gt;, ...) or the script text of a global function, which ec runs
	/// with the parameter units src_dim ("°C; hPa; 1") and the result unit res_dim.
	/// </summary>
	public class to_function_signature : IEquatable<to_function_signature> {
		public string name = "";
		public string category = "";
		public string description = "";
		public int nr_par;
		public string src_dim = "";
		public string res_dim = "";
		public object f;
		public Calculator ec;

		/// <summary>
		/// Identity is name and parameter count only, so overloads differing in nr_par can live
		/// side by side in one dictionary. Units, category and f do not count.
		/// </summary>
		public bool Equals(to_function_signature b) {
			return b is object && name == b.name && nr_par == b.nr_par;
		}

		public override bool Equals(object obj) {
			return Equals(obj as to_function_signature);
		}

		public override int GetHashCode() {
			// Uses the same two fields as Equals. A null name hashes like "".
			return (name ?? "").GetHashCode() * 31 + nr_par;
		}

		public override string ToString() {
			return name + "/" + nr_par;
		}
	}
}
