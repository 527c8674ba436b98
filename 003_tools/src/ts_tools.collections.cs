/*
 * Packs integers into byte buffers in big-endian or little-endian order, and reads and writes
 * typed values in `Dictionary<string, object>` property bags through paired
 * `set_dict`/`try_get_dict` overloads. The pairs mirror each other so a bag written by one side
 * can be read by the other: DateTime goes as ticks, angles as degrees, `Dim` values divided by a
 * unit, and ranges as two keys with `_min` and `_max` suffixes. The rest are independent extension
 * helpers: null-or-empty checks, searching a sequence, finding the best index and merging
 * dictionaries. They also split command-line arguments, run actions through a WPF dispatcher and
 * build a number format. None of the methods share state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.ServiceModel.Dispatcher;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace ns_tools
{
    public static partial class ts_tools
    {
        /// <summary>
        /// Writes the low 16 bits of value with the most significant byte first, so 0x1234 becomes
        /// a[ofs] = 0x12, a[ofs + 1] = 0x34; higher bits are dropped, so 0x12345 writes 0x23, 0x45,
        /// and ofs + 1 must lie inside the array or indexing throws.
        /// </summary>
        public static void set_16_be(byte[] a, int ofs, int value)
        {
            a[ofs + 1] = (byte)((value >> 0) & 0xff);
            a[ofs + 0] = (byte)((value >> 8) & 0xff);
        }

        /// <summary>
        /// Writes the low 24 bits most significant byte first: 0x123456 gives a[ofs] = 0x12, a[ofs
        /// + 1] = 0x34, a[ofs + 2] = 0x56; a negative value contributes its two's-complement low 24
        /// bits.
        /// </summary>
        public static void set_24_be(byte[] a, int ofs, int value)
        {
            a[ofs + 2] = (byte)((value >> 0) & 0xff);
            a[ofs + 1] = (byte)((value >> 8) & 0xff);
            a[ofs + 0] = (byte)((value >> 16) & 0xff);
        }

        /// <summary>
        /// Big-endian 32-bit write: 0x12345678 lands as 0x12, 0x34, 0x56, 0x78 at ofs through ofs +
        /// 3.
        /// </summary>
        public static void set_32_be(byte[] a, int ofs, int value)
        {
            a[ofs + 3] = (byte)((value >> 0) & 0xff);
            a[ofs + 2] = (byte)((value >> 8) & 0xff);
            a[ofs + 1] = (byte)((value >> 16) & 0xff);
            a[ofs + 0] = (byte)((value >> 24) & 0xff);
        }

        /// <summary>
        /// Big-endian 64-bit write over eight bytes starting at ofs; each shift is masked to one
        /// byte, so the sign-extending shift of a negative long still yields the correct byte.
        /// </summary>
        public static void set_64_be(byte[] a, int ofs, long value)
        {
            a[ofs + 7] = (byte)((value >> 0) & 0xff);
            a[ofs + 6] = (byte)((value >> 8) & 0xff);
            a[ofs + 5] = (byte)((value >> 16) & 0xff);
            a[ofs + 4] = (byte)((value >> 24) & 0xff);
            a[ofs + 3] = (byte)((value >> 32) & 0xff);
            a[ofs + 2] = (byte)((value >> 40) & 0xff);
            a[ofs + 1] = (byte)((value >> 48) & 0xff);
            a[ofs + 0] = (byte)((value >> 56) & 0xff);
        }

        /// <summary>
        /// A single byte has no byte order, so endian is ignored; the parameter only keeps the
        /// signature in line with the wider setters.
        /// </summary>
        public static void set_8(byte[] a, int ofs, int value, tq_endian endian)
        {
            a[ofs] = (byte)((value >> 0) & 0xff);
        }

        /// <summary>
        /// Only `tq_endian.little` selects the little-endian writer; every other value of endian
        /// falls through to the big-endian one.
        /// </summary>
        public static void set_16(byte[] a, int ofs, int value, tq_endian endian)
        {
            if (endian == tq_endian.little)
                set_16_le(a, ofs, value);
            else
                set_16_be(a, ofs, value);
        }

        public static void set_24(byte[] a, int ofs, int value, tq_endian endian)
        {
            if (endian == tq_endian.little)
                set_24_le(a, ofs, value);
            else
                set_24_be(a, ofs, value);
        }

        public static void set_32(byte[] a, int ofs, int value, tq_endian endian)
        {
            if (endian == tq_endian.little)
                set_32_le(a, ofs, value);
            else
                set_32_be(a, ofs, value);
        }

        public static void set_64(byte[] a, int ofs, long value, tq_endian endian)
        {
            if (endian == tq_endian.little)
                set_64_le(a, ofs, value);
            else
                set_64_be(a, ofs, value);
        }

        /// <summary>
        /// Each of these overloads treats a null reference the same as a collection with no
        /// elements, so callers can test unset fields without a separate null check.
        /// </summary>
        public static bool IsNullOrEmpty(this String l) { return String.IsNullOrEmpty(l); }
        public static bool IsNullOrEmpty<V>(this V[] l) { return l == null || l.Length == 0; }
        public static bool IsNullOrEmpty<V>(this List<V> l) { return l == null || l.Count == 0; }
        public static bool IsNullOrEmpty<V>(this Stack<V> l) { return l == null || l.Count == 0; }
        public static bool IsNullOrEmpty<V>(this Queue<V> l) { return l == null || l.Count == 0; }
        public static bool IsNullOrEmpty<V>(this LinkedList<V> l) { return l == null || l.Count == 0; }
        public static bool IsNullOrEmpty<V>(this HashSet<V> l) { return l == null || l.Count == 0; }
        public static bool IsNullOrEmpty<K, V>(this Dictionary<K, V> l) { return l == null || l.Count == 0; }
        public static bool IsNullOrEmpty<K, V>(this SortedDictionary<K, V> l) { return l == null || l.Count == 0; }
        /// <summary>
        /// The general `IEnumerable` form calls `Count()`, which may walk the whole sequence just
        /// to learn whether it has any element.
        /// </summary>
        public static bool IsNullOrEmpty<V>(this IEnumerable<V> l) { return l == null || l.Count() == 0; }

        /// <summary>
        /// Converts a deserialized list object into `List&lt;T&gt;` and assigns value only on
        /// success. A sequence of string-keyed dictionaries is accepted only when T is that
        /// dictionary type, and an empty one yields an empty list. Otherwise the object must be a
        /// `List&lt;object&gt;` whose elements are cast one by one.
        /// </summary>
        public static bool try_2list<T>(object o, ref List<T> value)
        {
            List<T> res = new List<T>();
            // Tried first so that a list of nested records is recognized before the plain
            // `List<object>` case; any other object shape makes the method return false with value
            // untouched.
            var x_a = o as IEnumerable<Dictionary<string, object>>;
            if (x_a != null)
            {
                if (x_a.IsNullOrEmpty()) { }
                else if (typeof(T) == typeof(Dictionary<string, object>))
                {
                    // The detour through object lets the compiler accept the cast to the generic
                    // T, which here is known to be the dictionary type.
                    foreach (var x in x_a)
                        res.Add((T)(object)x);
                }
                else
                    return false;
            }
            else
            {
                // Each element is cast straight to T, so an element of another type throws
                // `InvalidCastException` and value is left unchanged.
                var x_b = o as List<Object>;
                if (x_b != null)
                {
                    if (x_b != null)
                        foreach (var x in x_b)
                            res.Add((T)x);
                }
                else
                    return false;
            }

            // value is replaced only after the whole conversion succeeded, so a failure never
            // leaves a half-filled list behind.
            value = res;
            return true;
        }

        /// <summary>
        /// Every `try_get_dict` overload returns false and leaves value as it was when the key is
        /// absent, so the caller's default survives; the bool case unboxes directly and throws if
        /// the stored object is not a bool.
        /// </summary>
        public static bool try_get_dict(Dictionary<string, object> d, string key, ref bool value)
        {
            object o;
            if (d.TryGetValue(key, out o)) { value = (bool)o; return true; } else return false;
        }
        /// <summary>
        /// The value goes through `Convert.ToInt32` first, so boxed long, double or numeric strings
        /// are accepted. The narrowing cast then keeps only the low 8 bits in an unchecked context,
        /// so a stored 200 becomes -56.
        /// </summary>
        public static bool try_get_dict(Dictionary<string, object> d, string key, ref sbyte value)
        {
            object o;
            // `Convert.ToInt32` rounds a double to the nearest even integer, so a stored 2.5
            // becomes 2 and 3.5 becomes 4.
            if (d.TryGetValue(key, out o)) { value = (sbyte)((int)Convert.ToInt32(o)); return true; } else return false;
        }
        public static bool try_get_dict(Dictionary<string, object> d, string key, ref byte value)
        {
            object o;
            if (d.TryGetValue(key, out o)) { value = (byte)((int)Convert.ToInt32(o)); return true; } else return false;
        }
        public static bool try_get_dict(Dictionary<string, object> d, string key, ref int value)
        {
            object o;
            if (d.TryGetValue(key, out o)) { value = (int)Convert.ToInt32(o); return true; } else return false;
        }
        public static bool try_get_dict(Dictionary<string, object> d, string key, ref uint value)
        {
            object o;
            // A negative stored number makes `Convert.ToUInt32` throw `OverflowException` rather
            // than wrap.
            if (d.TryGetValue(key, out o)) { value = (uint)Convert.ToUInt32(o); return true; } else return false;
        }
        public static bool try_get_dict(Dictionary<string, object> d, string key, ref ushort value)
        {
            object o;
            // Read through `ToUInt32` and then cut to 16 bits, so 70000 becomes 4464.
            if (d.TryGetValue(key, out o)) { value = (ushort)((uint)Convert.ToUInt32(o)); return true; } else return false;
        }
        public static bool try_get_dict(Dictionary<string, object> d, string key, ref short value)
        {
            object o;
            if (d.TryGetValue(key, out o)) { value = (short)((int)Convert.ToInt32(o)); return true; } else return false;
        }
        public static bool try_get_dict(Dictionary<string, object> d, string key, ref long value)
        {
            object o;
            if (d.TryGetValue(key, out o)) { value = (long)Convert.ToInt64(o); return true; } else return false;
        }
        public static bool try_get_dict(Dictionary<string, object> d, string key, ref ulong value)
        {
            object o;
            if (d.TryGetValue(key, out o)) { value = (ulong)Convert.ToUInt64(o); return true; } else return false;
        }
        public static bool try_get_dict(Dictionary<string, object> d, string key, ref float value)
        {
            object o;
            if (d.TryGetValue(key, out o)) { value = (float)Convert.ToSingle(o); return true; } else return false;
        }
        public static bool try_get_dict(Dictionary<string, object> d, string key, ref double value)
        {
            object o;
            if (d.TryGetValue(key, out o)) { value = (double)Convert.ToDouble(o); return true; } else return false;
        }
        /// <summary>
        /// Unlike the numeric overloads there is no conversion: a non-string value throws on the
        /// cast, and a stored null is returned as an empty string.
        /// </summary>
        public static bool try_get_dict(Dictionary<string, object> d, string key, ref string value)
        {
            object o;
            if (d.TryGetValue(key, out o)) { value = (String)o ?? ""; return true; } else return false;
        }
        /// <summary>
        /// Reads back the tick count that the DateTime `set_dict` stores, rebuilding the DateTime
        /// from it.
        /// </summary>
        public static bool try_get_dict(Dictionary<string, object> d, string key, ref DateTime value)
        {
            object o;
            if (d.TryGetValue(key, out o)) { value = new DateTime((long)Convert.ToInt64(o)); return true; } else return false;
        }
        /// <summary>
        /// The stored number is taken as degrees, matching the `tr_angle` `set_dict`, which writes
        /// `deg`.
        /// </summary>
        public static bool try_get_dict(Dictionary<string, object> d, string key, ref tr_angle value)
        {
            object o;
            if (d.TryGetValue(key, out o)) { value = new tr_angle { deg = (double)Convert.ToDouble(o) }; return true; } else return false;
        }
        /// <summary>
        /// The stored plain number is multiplied by the unit dim; the matching `set_dict` divides
        /// by the same unit, so the bag holds numbers in that unit.
        /// </summary>
        public static bool try_get_dict(Dictionary<string, object> d, string key, ref Dim value, Dim dim)
        {
            object o;
            if (d.TryGetValue(key, out o)) { value = (double)Convert.ToDouble(o) * dim; return true; } else return false;
        }
        /// <summary>
        /// Generic list reader that defers to `try_2list`. It can return false even when the key
        /// exists, if the stored object has an unsupported shape.
        /// </summary>
        public static bool try_get_dict<T>(Dictionary<string, object> d, string key, ref List<T> value)
        {
            object o;
            if (d.TryGetValue(key, out o)) return try_2list(o, ref value); else return false;
        }
        public static bool try_get_dict(Dictionary<string, object> d, string key, ref List<double> value)
        {
            object o;
            if (d.TryGetValue(key, out o))
            {
                // A hard cast: a stored value of another type throws, while a stored null passes
                // and yields an empty list below.
                var a = (List<object>)o;
                List<double> res = new List<double>();
                if (a != null)
                    foreach (var item in a)
                        res.Add((double)Convert.ToDouble(item));
                value = res;
                return true;
            }
            else return false;
        }
        /// <summary>
        /// Returns the nested dictionary itself rather than a copy, so changes through value alter
        /// the bag; a stored null is returned as null with true.
        /// </summary>
        public static bool try_get_dict(Dictionary<string, object> d, string key, ref Dictionary<string, object> value)
        {
            object o;
            if (d.TryGetValue(key, out o)) { value = (Dictionary<string, object>)o; return true; } else return false;
        }
        /// <summary>
        /// Reads a plain number, passes it through `Dim_tools.celsius` and assigns value only if
        /// the key existed.
        /// </summary>
        public static bool try_get_dict_celsius(Dictionary<string, object> d, string key, ref Dim value)
        {
            double k = 0;
            bool r = try_get_dict(d, key, ref k);
            if (r) value = Dim_tools.celsius(k);
            return r;
        }
        /// <summary>
        /// A range named "temp" reads "temp_min" and "temp_max". The non-short-circuit &amp; makes
        /// both lookups run, so min can be updated while the result is false because max was
        /// missing.
        /// </summary>
        public static bool try_get_dict(Dictionary<string, object> res, string en, ref tr_min_max<Dim> v, Dim dim)
        {
            var x_a = try_get_dict(res, en + "_min", ref v.min, dim);
            var x_b = try_get_dict(res, en + "_max", ref v.max, dim);
            return x_a & x_b;
        }

        /// <summary> a dimensionless range (count, factor) </summary>
        public static bool try_get_dict(Dictionary<string, object> res, string en, ref tr_min_max<Dim> v)
        {
            // A unit of 1 stores the numbers unscaled.
            return try_get_dict(res, en, ref v, (Dim)1);
        }

        /// <summary>
        /// True only when the key was present and has been removed.
        /// </summary>
        public static bool reset_dict(Dictionary<string, object> d, string key)
        {
            return d.Remove(key);
        }
        public static void set_dict(Dictionary<string, object> d, string key, bool value)
        {
            d[key] = value;
        }
        public static void set_dict(Dictionary<string, object> d, string key, int value)
        {
            d[key] = value;
        }
        public static void set_dict(Dictionary<string, object> d, string key, uint value)
        {
            d[key] = value;
        }
        public static void set_dict(Dictionary<string, object> d, string key, long value)
        {
            d[key] = value;
        }
        public static void set_dict(Dictionary<string, object> d, string key, ulong value)
        {
            d[key] = value;
        }
        public static void set_dict(Dictionary<string, object> d, string key, double value)
        {
            d[key] = value;
        }
        /// <summary> a value that may be missing: only a given one is stored </summary>
        public static void set_dict(Dictionary<string, object> d, string key, double? value)
        {
            // A missing value leaves any earlier entry under key in place instead of removing it.
            if (value != null)
                d[key] = value.Value;
        }
        public static void set_dict(Dictionary<string, object> d, string key, string value)
        {
            d[key] = value;
        }
        /// <summary>
        /// Stored as a long tick count so the bag holds only a plain number, read back by the
        /// DateTime `try_get_dict`.
        /// </summary>
        public static void set_dict(Dictionary<string, object> d, string key, DateTime value)
        {
            d[key] = value.Ticks;
        }
        public static void set_dict(Dictionary<string, object> d, string key, tr_angle value)
        {
            d[key] = value.deg;
        }
        /// <summary>
        /// The value is divided by the unit and turned into a plain number by `Dim_tools.dim2r`;
        /// reading it back multiplies by the same dim.
        /// </summary>
        public static void set_dict(Dictionary<string, object> d, string key, Dim value, Dim dim)
        {
            d[key] = Dim_tools.dim2r(value / dim);
        }
        /// <summary>
        /// Written through `Dim_tools.as_celsius`, the counterpart of `try_get_dict_celsius`.
        /// </summary>
        public static void set_dict_celsius(Dictionary<string, object> d, string key, Dim value)
        {
            d[key] = Dim_tools.as_celsius(value);
        }
        /// <summary>
        /// Writes two keys, key + "_min" and key + "_max", in the layout the range reader expects.
        /// </summary>
        public static void set_dict(Dictionary<string, object> d, string key, tr_min_max<Dim> value, Dim dim)
        {
            set_dict(d, key + "_min", value.min, dim);
            set_dict(d, key + "_max", value.max, dim);
        }
        public static void set_dict(Dictionary<string, object> d, string key, tr_min_max<Dim> value)
        {
            set_dict(d, key, value, (Dim)1);
        }
        /// <summary>
        /// A null nested dictionary is not stored, so an earlier entry under key stays.
        /// </summary>
        public static void set_dict(Dictionary<string, object> d, string key, Dictionary<string, object> value)
        {
            if (value != null)
                d[key] = value;
        }
        /// <summary>
        /// The list object itself is stored, not a copy, and a null list is skipped like the
        /// dictionary case.
        /// </summary>
        public static void set_dict<T>(Dictionary<string, object> d, string key, List<T> value)
        {
            if (value != null)
                d[key] = value;
        }

        /// <summary>
        /// Matching entries are copied to a list first so the dictionary is not changed while
        /// `Where` is still enumerating it.
        /// </summary>
        public static void RemoveAll<K, V>(this Dictionary<K, V> l, Func<KeyValuePair<K, V>, bool> match)
        {
            foreach (var p in l.Where(match).ToList())
                l.Remove(p.Key);
        }
        /// <summary>
        /// Gives null both for a null dictionary and for a missing key, so the caller cannot tell
        /// those apart from a stored null.
        /// </summary>
        public static V GetValueOrNull<K, V>(this Dictionary<K, V> l, K key) where V : class
        {
            return l == null || !l.TryGetValue(key, out var value) ? null : value;
        }
        /// <summary>
        /// Returns the first item that passes f, or the very first item when f is null; null comes
        /// back for a null or empty sequence and also for a matching item that is itself null.
        /// </summary>
        public static object get_first(this System.Collections.IEnumerable l, Predicate<object> f = null)
        {
            if (l != null)
                foreach (var i in l)
                    if (f == null || f(i))
                        return i;
            return null;
        }
        /// <summary>
        /// Typed form of the same search; the class constraint lets null mean that nothing matched.
        /// </summary>
        public static T get_first<T>(this IEnumerable<T> l, Predicate<T> f = null) where T : class
        {
            if (l != null)
                foreach (var i in l)
                    if (f == null || f(i))
                        return i;
            return null;
        }

        /// <summary>
        /// Returns the item after the first one that matches f. With cyclic set and the match at
        /// the end, it wraps to the first item. Without a match the result is null even when cyclic
        /// is set.
        /// </summary>
        public static T get_next<T>(this IEnumerable<T> l, bool cyclic, Predicate<T> f) where T : class
        {
            if (l == null) return null;
            T res = null;
            bool found = false;
            foreach (var i in l)
            {
                if (found) { res = i; break; }
                if (f(i)) found = true;
            }
            // The second pass stops after one step, so it yields the first element of the
            // sequence; the sequence is enumerated twice here.
            if (res == null && cyclic && found)
                foreach (var i in l)
                { res = i; break; }
            return res;
        }
        /// <summary>
        /// Returns the item before the first match. With cyclic set and the match at the front, it
        /// wraps to the last item, found by walking the whole sequence again.
        /// </summary>
        public static T get_prev<T>(this IEnumerable<T> l, bool cyclic, Predicate<T> f) where T : class
        {
            if (l == null) return null;
            T res = null, prev = null;
            bool found = false;
            foreach (var i in l)
            {
                // When the first element matches, prev is still null, so res stays null and the
                // cyclic branch below takes over.
                if (f(i)) { found = true; res = prev; break; }
                prev = i;
            }
            // This loop keeps overwriting res and so ends on the last element.
            if (res == null && cyclic && found)
                foreach (var i in l)
                    res = i;
            return res;
        }

        /// <summary>
        /// These wrappers pass a strict comparison to `best_idx`, so ties keep the earliest index:
        /// minimum over values 3, 1, 1 gives 1, not 2.
        /// </summary>
        public static int first_min_idx<T>(IEnumerable<T> l, Func<T, Dim> f_access)
        {
            return best_idx(l, f_access, (v, b) => v < b);
        }
        public static int first_min_idx<T>(IEnumerable<T> l, Func<T, double> f_access)
        {
            return best_idx(l, f_access, (v, b) => v < b);
        }
        public static int first_max_idx<T>(IEnumerable<T> l, Func<T, Dim> f_access)
        {
            return best_idx(l, f_access, (v, b) => v > b);
        }
        public static int first_max_idx<T>(IEnumerable<T> l, Func<T, double> f_access)
        {
            return best_idx(l, f_access, (v, b) => v > b);
        }
        /// <summary>
        /// Returns the position of the element whose accessed value wins every strict comparison
        /// against the best so far, or -1 for a null or empty sequence.
        /// </summary>
        public static int best_idx<T_element, T_value>(IEnumerable<T_element> l, Func<T_element, T_value> f_access, Func<T_value, T_value, bool> f_rel)
        {
            T_value best = default;
            // Checking emptiness counts the sequence, so the source is enumerated once here and
            // again in the loop.
            if (l.IsNullOrEmpty()) return -1;
            int best_idx = -1;
            int i = 0;
            foreach (var item in l)
            {
                var v = f_access(item);
                // The first element is taken unconditionally, so the default placeholder in best
                // is never passed to f_rel.
                if (best_idx < 0 || f_rel(v, best))
                {
                    best_idx = i;
                    best = v;
                }
                i++;
            }
            return best_idx;
        }

        /// <summary>
        /// Elements already in the set are skipped silently by `HashSet.Add`.
        /// </summary>
        public static void AddRange<T>(this HashSet<T> target, IEnumerable<T> source)
        {
            foreach (var e in source)
                target.Add(e);
        }
        /// <summary>
        /// Uses `Add`, so a key already in target throws `ArgumentException`; entries copied before
        /// that key stay in target.
        /// </summary>
        public static void AddRange<K, V>(this Dictionary<K, V> target, Dictionary<K, V> source)
        {
            foreach (var e in source)
                target.Add(e.Key, e.Value);
        }
        /// <summary>
        /// On shared keys the source value replaces the target's.
        /// </summary>
        public static void AddRange_overwrite<K, V>(this Dictionary<K, V> target, Dictionary<K, V> source)
        {
            foreach (var e in source)
                target[e.Key] = e.Value;
        }
        /// <summary>
        /// On shared keys the target keeps its own value; only new keys are copied.
        /// </summary>
        public static void AddRange_missing<K, V>(this Dictionary<K, V> target, Dictionary<K, V> source)
        {
            foreach (var e in source)
                target.Add_missing(e.Key, e.Value);
        }
        public static void Add_missing<K, V>(this Dictionary<K, V> target, K key, V value)
        {
            if (!target.ContainsKey(key))
                target.Add(key, value);
        }
        /// <summary>
        /// A null predicate returns a copy of every element; otherwise a new list of the matching
        /// elements in source order.
        /// </summary>
        public static List<T> FindAll<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            if (predicate == null)
                return source.ToList();
            else
            {
                var lres = new List<T>();
                foreach (var item in source)
                    if (predicate(item))
                        lres.Add(item);
                return lres;
            }
        }
        /// <summary>
        /// Filters through `FindAll`, so a null predicate again keeps all elements.
        /// </summary>
        public static T[] ToArray<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return source.FindAll(predicate).ToArray();
        }

        /// <summary>
        /// Sets an existing slot, appends when index equals Count, and throws for anything further
        /// out; a negative index passes the first test and the list indexer throws instead.
        /// </summary>
        public static void ReplaceAt<T>(this List<T> l, int index, T element)
        {
            if (index < l.Count)
                l[index] = element;
            else if (index == l.Count)
                l.Add(element);
            else
                throw new Exception("Index out of bounds");
        }
        /// <summary>
        /// Maps the value to itself; a value already present as a key makes `Add` throw.
        /// </summary>
        public static void double_add<T>(this Dictionary<T, T> dict, T value)
        {
            dict.Add(value, value);
        }
        /// <summary>
        /// Stores the mapping in both directions so either side looks up the other. If a equals b,
        /// the second `Add` throws after the first succeeded.
        /// </summary>
        public static void double_add<T>(this Dictionary<T, T> dict, T a, T b)
        {
            dict.Add(a, b);
            dict.Add(b, a);
        }

        /// <summary>
        /// `Count()` may enumerate the whole sequence; a null source counts as zero, so every index
        /// is rejected.
        /// </summary>
        public static bool ContainsIndex<TSource>(this IEnumerable<TSource> source, int idx)
        {
            return idx >= 0 && idx < (source?.Count() ?? 0);
        }

        /// <summary>
        /// The first value stored under a key wins: if the key exists its stored value is returned
        /// and item is discarded, otherwise item is added and returned.
        /// </summary>
        public static V include_unique<K, V>(this IDictionary<K, V> self, K key, V item)
        {
            if (self.ContainsKey(key))
                return self[key];
            self.Add(key, item);
            return item;
        }
        /// <summary> if the key is not unique, the value is overwritten and true is returned</summary>
        public static bool include_overwrite<K, V>(this IDictionary<K, V> self, K key, V item)
        {
            // A new key is added and false returned.
            bool ovr = self.ContainsKey(key);
            self[key] = item;
            return ovr;
        }
        /// <summary>
        /// Sorts a new list with `TimSort` so the source sequence itself is not reordered.
        /// </summary>
        public static List<T> as_sorted_list<T>(this IEnumerable<T> l, Comparison<T> comparer)
        {
            var res = l.ToList();
            res.TimSort(comparer, true);
            return res;
        }
        public static List<T> as_list<T>(this IEnumerable<T> l)
        {
            return l.ToList();
        }

        /// <summary>
        /// An argument needs at least two characters and a leading '-' or '/', so a lone "-" is not
        /// one.
        /// </summary>
        public static bool is_arg(string a) { return a.Length >= 2 && (a[0] == '-' || a[0] == '/'); }
        /// <summary>
        /// Splits an argument into a name and a value. After trimming leading blanks and one
        /// optional '-' or '/', the name runs over characters accepted by `is_id_char`. One '=' or
        /// ':' is skipped and the rest becomes the value. If `is_id_char` accepts letters and not
        /// '=', "-size=10" gives "size" and "10".
        /// </summary>
        public static void split_arg(string a, out string n, out string v)
        {
            n = "";
            v = "";
            // Blank input leaves both outputs as empty strings instead of failing on a[0].
            a = a.TrimStart();
            if (a == "")
                return;
            int i = 0;
            if (a[i] == '-' || a[i] == '/')
                i++;

            int idname = i;
            while (i < a.Length && is_id_char(a[i]))
                i++;
            n = substring(a, idname, i - idname);

            // Only one separator is skipped, so "-a==b" yields the value "=b".
            if (i < a.Length && (a[i] == '=' || a[i] == ':'))
                i++;

            v = substring(a, i);
        }
        public static string extract_arg_name(string a) { split_arg(a, out string n, out string v); return n; }
        public static string extract_arg_value(string a) { split_arg(a, out string n, out string v); return v; }
        /// <summary>
        /// Splits a parameter string into arguments. Any character up to space counts as a blank,
        /// and double quotes group text, spaces included, while being dropped from the output. Thus
        /// `a "b c"d` gives "a" and "b cd". Empty input returns an empty list.
        /// </summary>
        public static List<string> split_paramstr(string _par)
        {
            var res = new List<string>();
            if (_par != "")
            {
                string s;
                var l = _par;
                int i, k, m;
                var length_minus_1 = l.Length - 1;
                i = 0;
                while (true)
                {
                    while (true)
                    {
                        /*Skip leading blanks*/
                        while (i <= length_minus_1 && l[i] <= ' ')
                            i++;
                        /* Treat two quotes as an embedded quote
                                * so skip past it for the upcoming scan
                                * */
                        if (i < length_minus_1 && l[i] == '"' && l[i + 1] == '"')
                        {
                            // A pair of quotes at the start of a token is skipped entirely, so an
                            // empty quoted argument such as "" produces no list entry.
                            i += 2;
                            continue;
                        }
                        break;
                    }
                    // Reaching the end after skipping blanks ends the scan, so trailing blanks add
                    // nothing.
                    if (i > length_minus_1)
                        break; /*End of the command line, exit*/
                    // The first pass only measures the token, counting in m the characters that
                    // will be copied; quote characters are not counted.
                    k = i;  /*k to mark from here*/
                    m = 0; /*Character counter*/
                    /*Scan for next space*/
                    while (i <= length_minus_1 && l[i] > ' ')
                    {
                        // Inside quotes the scan crosses blanks; an unclosed quote takes
                        // everything to the end of the string.
                        if (l[i] == '"')
                        {/*Looks for a quote*/
                            i++; /*Then skip past quote*/
                                 /*Scan for close quote, not counting the initial quote*/
                            while (i <= length_minus_1 && l[i] != '"')
                            {
                                i++;
                                m++;
                            }
                            /*Normal exit if past end of line*/
                            if (i > length_minus_1)
                                break;
                            // Steps past the closing quote; text directly after it continues the
                            // same token.
                            i++;
                        }
                        else
                        {
                            i++;
                            m++; /*Regular character, scan past*/
                        }
                    }
                    /*Mark end of string, provide starting char count*/
                    if (m != 0)
                    {
                        /*Only copy if 1 char or longer*/
                        s = "";
                        // Second pass rescans the same token from k with the same rules and copies
                        // the characters.
                        i = k;
                        while (i <= length_minus_1 && l[i] > ' ')
                        {
                            if (l[i] == '"')
                            {
                                i++;
                                while (i <= length_minus_1 && l[i] != '"')
                                {
                                    s = s + l[i];
                                    i++;
                                }
                                // Mirrors the first pass: an unclosed quote ends the token at the
                                // end of the string.
                                if (i > length_minus_1)
                                    break;
                                i++;
                            }
                            else
                            {
                                s = s + l[i];
                                i++;
                            }
                        }
                        // Only tokens with at least one counted character get here, so a token
                        // made only of quotes is dropped.
                        res.Add(s);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Treats a missing set the same as one whose `is_empty` reports no content.
        /// </summary>
        public static bool is_null_or_empty(to_range_set_u32 set)
        {
            return set == null || set.is_empty();
        }
        public static bool is_null_or_empty(to_range_set_s32 set)
        {
            return set == null || set.is_empty();
        }

        /// <summary>
        /// Runs action through the dispatcher of ui_obj. With no dispatcher object it runs inline.
        /// On the dispatcher's own thread it is invoked synchronously at Render priority. From any
        /// other thread it is queued with `InvokeAsync` and this method returns without waiting.
        /// </summary>
        public static void call_async(this DispatcherObject ui_obj, Action action = null)
        {
            Exception error = null;
            // Wraps the action so that its exception is captured in error instead of escaping on
            // the dispatcher thread; a null action does nothing.
            Action a = () => {
                if (action != null)
                {
                    try
                    {
                        action?.Invoke();
                    }
                    catch (Exception e) { error = e; }
                }
            };
            if (ui_obj == null) a();
            else if (Thread.CurrentThread == ui_obj.Dispatcher.Thread)
                ui_obj.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, a);
            else
                ui_obj.Dispatcher.InvokeAsync(a);
            // error can only be set here when the action has already finished, that is the inline
            // and same-thread cases; a queued action typically runs after this check.
            if (error != null) throw error;
        }

        /// <summary>Consume the task and pass its error to handler if it has failed. Use handler to get out of the wcf error state</summary>
        public static async void FireAndForgetSafeAsync(this Task task, IErrorHandler handler = null)
        {
            // Awaiting rethrows the task's failure, including cancellation, so it can reach the
            // handler.
            try
            {
                await task;
            }
            catch (Exception ex)
            {
                // Without a handler the exception is swallowed and nothing is reported.
                handler?.HandleError(ex);
            }
        }

        /// <summary>
        /// Builds a writable `NumberFormatInfo` starting from invariant defaults. For the "N"
        /// format it uses the given separators, groups of three, two decimals and a leading minus,
        /// so with "," as decimal and "." as group separator, 1234.5 formats as "1.234,50".
        /// </summary>
        public static NumberFormatInfo create_fmt_num(string decimal_sep, string group_sep)
        {
            // `NumberNegativePattern` 1 is the "-n" form; digit substitution is off, so Latin
            // digits are always used.
            return new NumberFormatInfo
            {
                DigitSubstitution = DigitShapes.None,
                NaNSymbol = "NaN",
                NativeDigits = new string[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" },
                NegativeInfinitySymbol = "-INF",
                NegativeSign = "-",
                NumberDecimalDigits = 2,
                NumberDecimalSeparator = decimal_sep,
                NumberGroupSeparator = group_sep,
                NumberGroupSizes = new int[] { 3 },
                NumberNegativePattern = 1,
                PositiveInfinitySymbol = "+INF",
                PositiveSign = "+"
            };
        }
    }
}
