using System;
using System.Collections.Generic;
using System.Linq;

namespace ns_tools {

	/// <summary> a set of integers kept as sorted, disjoint ranges; as text "1..6;8;10" </summary>
	public class to_range_set_s32 {
		/// <summary>
		/// Invariant: sorted by lo, disjoint and never adjacent; 1..3 and 4..6 are stored as 1..6.
		/// </summary>
		readonly List<(int lo, int hi)> l_range = new List<(int lo, int hi)>();

		public bool is_empty() { return l_range.Count == 0; }

		public void Add(int x) { AddRange(x, x); }

		public void AddRange(int lo, int hi) {
			// An empty range (lo > hi) is ignored.
			if (lo > hi) return;
			var merged = new List<(int lo, int hi)>();
			foreach (var r in l_range) {
				// long, so hi + 1 cannot overflow at int.MaxValue. Ranges with a gap of at least
				// one are kept; overlapping or touching ones are absorbed into lo..hi.
				if ((long)r.hi + 1 < lo || (long)hi + 1 < r.lo) {
					merged.Add(r);
				} else {
					lo = Math.Min(lo, r.lo);
					hi = Math.Max(hi, r.hi);
				}
			}
			merged.Add((lo, hi));
			l_range.Clear();
			l_range.AddRange(merged.OrderBy(r => r.lo));
		}

		/// <summary> adds the ranges of a text such as "1..6;8;10" (also separated by ','); throws on a malformed part </summary>
		public void AddRange(string s) {
			foreach (var part in s.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)) {
				var p = part.Trim();
				// A leading minus is not a separator, so "-3..5" and "-2" parse.
				int i = p.IndexOf("..", StringComparison.Ordinal);
				if (i < 0) {
					Add(int.Parse(p));
				} else {
					AddRange(int.Parse(p.Substring(0, i).Trim()), int.Parse(p.Substring(i + 2).Trim()));
				}
			}
		}

		/// <summary> the set of a text; malformed parts are left out instead of raising an exception </summary>
		public static to_range_set_s32 from_string_unexcept(string s) {
			var r = new to_range_set_s32();
			foreach (var part in (s ?? "").Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries)) {
				try {
					// Each part is added on its own, so a bad part drops only itself: "1..6;x;8"
					// gives 1..6;8.
					r.AddRange(part);
				} catch (FormatException) {
				} catch (OverflowException) {
				}
			}
			return r;
		}

		public bool Contains(int x) {
			return l_range.Any(r => r.lo <= x && x <= r.hi);
		}

		/// <summary> the largest element (the set must not be empty) </summary>
		public int max() {
			// On an empty set this throws ArgumentOutOfRangeException.
			return l_range[l_range.Count - 1].hi;
		}

		/// <summary> keeps only the elements that are also in b </summary>
		public void Intersection(to_range_set_s32 b) {
			var res = new List<(int lo, int hi)>();
			foreach (var r in l_range) {
				foreach (var q in b.l_range) {
					// Both inputs are disjoint and never adjacent, so the pieces are too and the
					// invariant holds.
					int lo = Math.Max(r.lo, q.lo), hi = Math.Min(r.hi, q.hi);
					if (lo <= hi) res.Add((lo, hi));
				}
			}
			l_range.Clear();
			l_range.AddRange(res.OrderBy(r => r.lo));
		}

		/// <summary> the steps lo, lo + step, ... up to hi that the set touches </summary>
		public List<int> decompose_range_touch(Dim lo, Dim hi, Dim step) {
			var res = new List<int>();
			// The bounds are rounded to integers, and the step is at least 1 so the loop ends. lo
			// 1, hi 10, step 3 tests 1, 4, 7, 10.
			int i_lo = ts_tools.round_i(lo.dim2r()), i_hi = ts_tools.round_i(hi.dim2r()), i_step = Math.Max(1, ts_tools.round_i(step.dim2r()));
			for (int x = i_lo; x <= i_hi; x += i_step) {
				if (Contains(x)) res.Add(x);
			}
			return res;
		}

		public override string ToString() {
			// Gives the text form that AddRange(string) reads back.
			return string.Join(";", l_range.Select(r => r.lo == r.hi ? r.lo.ToString() : r.lo + ".." + r.hi));
		}
	}

	/// <summary> a set of unsigned integers kept as sorted ranges </summary>
	public class to_range_set_u32 {
		readonly to_range_set_s32 set = new to_range_set_s32();

		public bool is_empty() { return set.is_empty(); }
	}
}
