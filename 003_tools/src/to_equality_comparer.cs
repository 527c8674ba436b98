using System;
using System.Collections.Generic;

namespace ns_tools {

	/// <summary> an IEqualityComparer from an equality and a hash function </summary>
	public class to_equality_comparer<T> : IEqualityComparer<T> {
		readonly Func<T, T, bool> f_equals;
		readonly Func<T, int> f_hash;

		public to_equality_comparer(Func<T, T, bool> f_equals, Func<T, int> f_hash) {
			this.f_equals = f_equals;
			this.f_hash = f_hash;
		}

		/// <summary>
		/// The two delegates must agree: items equal under f_equals need equal f_hash values, or
		/// dictionary and set lookups miss them.
		/// </summary>
		public bool Equals(T a, T b) => f_equals(a, b);

		public int GetHashCode(T x) => f_hash(x);
	}
}
