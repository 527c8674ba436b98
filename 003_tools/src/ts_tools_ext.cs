using System;
using System.Collections.Generic;
using static ns_tools.ts_tools;

namespace ns_tools {

	/// <summary>
	/// The calls of ts_tools written as x.f(). ts_tools keeps its functions plain static, so that they can also be
	/// called as f(x) through "using static ns_tools.ts_tools"; these twins hand on to them.
	/// </summary>
	public static class ts_tools_ext {
		#region dictionaries
		/// <summary>
		/// The calls are qualified with ts_tools on purpose. Unqualified, the name would bind to
		/// this same method, which is a member of the enclosing class and so found before the using
		/// static import, and the call would recurse until the stack overflows.
		/// </summary>
		public static bool try_get_dict(this Dictionary<string, object> d, string key, ref bool value) => ts_tools.try_get_dict(d, key, ref value);
		public static bool try_get_dict(this Dictionary<string, object> d, string key, ref sbyte value) => ts_tools.try_get_dict(d, key, ref value);
		public static bool try_get_dict(this Dictionary<string, object> d, string key, ref byte value) => ts_tools.try_get_dict(d, key, ref value);
		public static bool try_get_dict(this Dictionary<string, object> d, string key, ref int value) => ts_tools.try_get_dict(d, key, ref value);
		public static bool try_get_dict(this Dictionary<string, object> d, string key, ref uint value) => ts_tools.try_get_dict(d, key, ref value);
		public static bool try_get_dict(this Dictionary<string, object> d, string key, ref ushort value) => ts_tools.try_get_dict(d, key, ref value);
		public static bool try_get_dict(this Dictionary<string, object> d, string key, ref short value) => ts_tools.try_get_dict(d, key, ref value);
		public static bool try_get_dict(this Dictionary<string, object> d, string key, ref long value) => ts_tools.try_get_dict(d, key, ref value);
		public static bool try_get_dict(this Dictionary<string, object> d, string key, ref ulong value) => ts_tools.try_get_dict(d, key, ref value);
		public static bool try_get_dict(this Dictionary<string, object> d, string key, ref float value) => ts_tools.try_get_dict(d, key, ref value);
		public static bool try_get_dict(this Dictionary<string, object> d, string key, ref double value) => ts_tools.try_get_dict(d, key, ref value);
		public static bool try_get_dict(this Dictionary<string, object> d, string key, ref string value) => ts_tools.try_get_dict(d, key, ref value);
		public static bool try_get_dict(this Dictionary<string, object> d, string key, ref DateTime value) => ts_tools.try_get_dict(d, key, ref value);
		public static bool try_get_dict(this Dictionary<string, object> d, string key, ref tr_angle value) => ts_tools.try_get_dict(d, key, ref value);
		/// <summary>
		/// Dim values need the extra dim argument, which is passed on unchanged.
		/// </summary>
		public static bool try_get_dict(this Dictionary<string, object> d, string key, ref Dim value, Dim dim) => ts_tools.try_get_dict(d, key, ref value, dim);
		public static bool try_get_dict<T>(this Dictionary<string, object> d, string key, ref List<T> value) => ts_tools.try_get_dict(d, key, ref value);
		public static bool try_get_dict(this Dictionary<string, object> d, string key, ref List<double> value) => ts_tools.try_get_dict(d, key, ref value);
		public static bool try_get_dict(this Dictionary<string, object> d, string key, ref Dictionary<string, object> value) => ts_tools.try_get_dict(d, key, ref value);
		public static bool try_get_dict(this Dictionary<string, object> d, string key, ref tr_min_max<Dim> value, Dim dim) => ts_tools.try_get_dict(d, key, ref value, dim);
		public static bool try_get_dict_celsius(this Dictionary<string, object> d, string key, ref Dim value) => ts_tools.try_get_dict_celsius(d, key, ref value);
		public static bool reset_dict(this Dictionary<string, object> d, string key) => ts_tools.reset_dict(d, key);

		public static void set_dict(this Dictionary<string, object> d, string key, bool value) => ts_tools.set_dict(d, key, value);
		public static void set_dict(this Dictionary<string, object> d, string key, int value) => ts_tools.set_dict(d, key, value);
		public static void set_dict(this Dictionary<string, object> d, string key, uint value) => ts_tools.set_dict(d, key, value);
		public static void set_dict(this Dictionary<string, object> d, string key, long value) => ts_tools.set_dict(d, key, value);
		public static void set_dict(this Dictionary<string, object> d, string key, ulong value) => ts_tools.set_dict(d, key, value);
		public static void set_dict(this Dictionary<string, object> d, string key, double value) => ts_tools.set_dict(d, key, value);
		public static void set_dict(this Dictionary<string, object> d, string key, double? value) => ts_tools.set_dict(d, key, value);
		public static void set_dict(this Dictionary<string, object> d, string key, string value) => ts_tools.set_dict(d, key, value);
		public static void set_dict(this Dictionary<string, object> d, string key, DateTime value) => ts_tools.set_dict(d, key, value);
		public static void set_dict(this Dictionary<string, object> d, string key, tr_angle value) => ts_tools.set_dict(d, key, value);
		public static void set_dict(this Dictionary<string, object> d, string key, Dim value, Dim dim) => ts_tools.set_dict(d, key, value, dim);
		public static void set_dict(this Dictionary<string, object> d, string key, tr_min_max<Dim> value, Dim dim) => ts_tools.set_dict(d, key, value, dim);
		public static void set_dict(this Dictionary<string, object> d, string key, Dictionary<string, object> value) => ts_tools.set_dict(d, key, value);
		public static void set_dict<T>(this Dictionary<string, object> d, string key, List<T> value) => ts_tools.set_dict(d, key, value);
		public static void set_dict_celsius(this Dictionary<string, object> d, string key, Dim value) => ts_tools.set_dict_celsius(d, key, value);

		/// <summary> adds all pairs of b (an existing key raises an exception, as Add does) </summary>
		public static void Add<K, V>(this Dictionary<K, V> d, Dictionary<K, V> b) {
			// A duplicate key throws partway through, and the pairs added before it stay in d.
			foreach (var kv in b) d.Add(kv.Key, kv.Value);
		}
		#endregion

		#region numbers
		public static string format(this long x) => ts_tools.format(x);
		public static string format(this ulong x) => ts_tools.format(x);
		public static string format(this int x) => ts_tools.format(x);
		public static string format(this uint x) => ts_tools.format(x);
		public static string format(this float x) => ts_tools.format(x);
		public static string format(this float x, string fmt) => ts_tools.format(x, fmt);
		public static string format(this double x) => ts_tools.format(x);
		public static string format(this double x, string fmt) => ts_tools.format(x, fmt);
		public static string format_print(this long x) => ts_tools.format_print(x);
		public static string format_print(this ulong x) => ts_tools.format_print(x);
		public static string format_print(this int x) => ts_tools.format_print(x);
		public static string format_print(this uint x) => ts_tools.format_print(x);
		public static string format_print(this float x) => ts_tools.format_print(x);
		public static string format_print(this float x, string fmt) => ts_tools.format_print(x, fmt);
		public static string format_print(this double x) => ts_tools.format_print(x);
		public static string format_print(this double x, string fmt) => ts_tools.format_print(x, fmt);
		public static int s2i(this string x) => ts_tools.s2i(x);
		public static double s2r(this string x) => ts_tools.s2r(x);
		public static Dim s2rx(this string x) => to_calc.s2rx(x);
		public static long as_signed(this IConvertible o) => ts_tools.as_signed(o);
		public static double put_in_range(this double x, double lo, double hi) => ts_tools.put_in_range(x, lo, hi);
		public static int round_i(this double x) => ts_tools.round_i(x);
		public static int floor_i(this double x) => ts_tools.floor_i(x);
		public static int pow2(this int x) => ts_tools.pow2(x);
		public static double pow2(this double x) => ts_tools.pow2(x);
		public static int max0(this int x) => ts_tools.max0(x);
		public static double max0(this double x) => ts_tools.max0(x);
		public static int idiv(this int a, int b) => ts_tools.idiv(a, b);
		public static int sgn(this double x) => ts_tools.sgn(x);
		public static double max(this double a, double b) => ts_tools.max(a, b);
		#endregion

		#region strings
		public static void split_arg(this string a, out string n, out string v) => ts_tools.split_arg(a, out n, out v);
		public static string pretty_dimension(this string s) => ts_tools.pretty_dimension(s);
		public static List<string> split_paramstr(this string s) => ts_tools.split_paramstr(s);
		public static bool is_xid_char(this char c) => ts_tools.is_xid_char(c);
		/// <summary>
		/// These make s.substring(...) calls in ts_tools resolve to the tolerant versions, which
		/// return "" instead of throwing past the end.
		/// </summary>
		public static string substring(this string s, int start) => ts_tools.substring(s, start);
		public static string substring(this string s, int start, int len) => ts_tools.substring(s, start, len);
		public static string[] split_ln(this string s) => ts_tools.split_ln(s);
		public static string[] split(this string s, string sep) => ts_tools.split(s, sep);
		public static bool IsNullOrWhiteSpace(this string s) => ts_tools.IsNullOrWhiteSpace(s);
		public static bool is_null_or_empty(this string s) => ts_tools.IsNullOrEmpty(s);
		public static string if_s0(this string s) => ts_tools.if_s0(s);
		public static string if_s0(this string s, string alt) => ts_tools.if_s0(s, alt);
		public static string if_s0(this string s, params string[] alt) => ts_tools.if_s0(s, alt);
		public static string strip_quotes(this string s) => ts_tools.strip_quotes(s);

		public static string sql_and(this string[] a) => ts_db_tools.sql_and(a);

		/// <summary> the text for a WPF label: "_" doubled, so that no character becomes an access key </summary>
		public static string no_hotkeys(this string s) => s?.Replace("_", "__");
		#endregion

		#region sets
		public static bool is_null_or_empty(this to_range_set_u32 set) => ts_tools.is_null_or_empty(set);
		public static bool is_null_or_empty(this to_range_set_s32 set) => ts_tools.is_null_or_empty(set);
		#endregion

		/// <summary> a stable sort (merge sort over insertion-sorted runs) when stable, else List.Sort </summary>
		public static void TimSort<T>(this List<T> l, Comparison<T> cmp, bool stable) {
			// With stable false, List.Sort is used, and it may reorder equal elements.
			if (!stable) { l.Sort(cmp); return; }
			// Each block of 32 is insertion-sorted first. Merging then doubles the width per pass,
			// e.g. 32, 64, 128 for 200 items.
			const int run = 32;
			var a = l.ToArray();
			for (int lo = 0; lo < a.Length; lo += run) {
				int hi = Math.Min(lo + run, a.Length);
				for (int i = lo + 1; i < hi; i++) {
					var x = a[i];
					int j = i - 1;
					// Strict > leaves equal elements where they are, which keeps the order stable.
					while (j >= lo && cmp(a[j], x) > 0) { a[j + 1] = a[j]; j--; }
					a[j + 1] = x;
				}
			}
			// One scratch buffer is allocated and reused for all merge passes.
			var b = new T[a.Length];
			for (int width = run; width < a.Length; width *= 2) {
				for (int lo = 0; lo < a.Length; lo += 2 * width) {
					// A lone last run, where lo+width reaches the end, gets mid = hi and is just
					// copied, so b is complete after every pass.
					int mid = Math.Min(lo + width, a.Length), hi = Math.Min(lo + 2 * width, a.Length);
					// Taking from the right run only when it is strictly smaller keeps equal keys
					// in their original order.
					int i = lo, j = mid, k = lo;
					while (i < mid && j < hi) b[k++] = cmp(a[j], a[i]) < 0 ? a[j++] : a[i++];
					while (i < mid) b[k++] = a[i++];
					while (j < hi) b[k++] = a[j++];
				}
				// After the swap the latest pass is in a, so a holds the result once the loop
				// ends.
				var t = a; a = b; b = t;
			}
			// l is rewritten only after sorting finishes, so if cmp throws, l keeps its original
			// order.
			l.Clear();
			l.AddRange(a);
		}

		/// <summary> hands x to f and returns x: x?.With(it => { it.a = ...; it.b = ...; }) sets several members of x </summary>
		public static T With<T>(this T x, Action<T> f) {
			f(x);
			return x;
		}
	}
}
