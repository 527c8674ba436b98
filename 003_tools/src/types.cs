/*
 * Gathers small helper types inside ts_tools, most of them independent of one another. They
 * include a parameter-reading interface used by the setup classes, dictionary conversion for text
 * attributes, and two background-thread bases driven by callbacks. The rest cover a UTF-8 byte
 * string indexed by code point, a numbered exception, a growable array, an angle stored only in
 * radians, and explicit-layout structs that overlay integer and floating-point bits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using fastJSON;

namespace ns_tools
{
	public static partial class ts_tools {
		public interface ti_param {
			string get_contents();
			string get_name();
			string get_value();
			bool get_bool();
			Int64 get_int();
			double get_float();
			Dim get_dim();
			string get_string();
		}

		public enum tq_endian {
			little, big, le = little
		}

		public partial class to_text_attrib:ti_ini_dict {
			public void extract_dict(Dictionary<string, object> d) {
				int ii = 0;
				ts_tools.try_get_dict(d, en_font, ref font);
				ts_tools.try_get_dict(d, en_size, ref size);
				if (ts_tools.try_get_dict(d, en_style, ref ii)) {style =(System.Drawing.FontStyle)ii; }
				// Colors are stored as ARGB integers. The alternate key is tried only when the
				// primary one is missing, because || short-circuits.
				if (ts_tools.try_get_dict(d, en_back, ref ii) || ts_tools.try_get_dict(d, en_back_1, ref ii)) { back = System.Drawing.Color.FromArgb(ii); }
				if (ts_tools.try_get_dict(d, en_fore, ref ii) || ts_tools.try_get_dict(d, en_fore_1, ref ii)) { fore = System.Drawing.Color.FromArgb(ii); }
			}

			public Dictionary<string, object> as_dict() {
				var d = new Dictionary<string, object>();

				d[en_font] = font;

				d[en_size] = size;
				d[en_style] = (int)style;
				// Only the primary keys are written, so the alternate keys are only ever read by
				// extract_dict.
				d[en_back] = back.ToArgb(); 
				d[en_fore] = fore.ToArgb(); 
				return d;
			}

		}

		public class to_text_attrib_ex { 
			public to_font_ex font;
			public to_color_ex back;
			public to_color_ex fore;
			public static implicit operator to_text_attrib_ex(to_text_attrib a) { 
				to_text_attrib_ex b = new to_text_attrib_ex();
				// The implicit conversion builds a new Font from the stored name, size and style.
				b.font = new System.Drawing.Font(a.font, a.size, a.style);
				b.back = a.back;
				b.fore = a.fore;
				return b;
			}
		}

		public enum tq_thread_state {
			idle, running, finished
		}

		/// <summary>
		/// run starts a new thread executing action_frame. state moves from idle to running to
		/// finished. An exception from action is kept in last_ex rather than rethrown, and
		/// f_finished then runs on the worker thread.
		/// </summary>
		public abstract class to_thread_ {
			public tq_thread_state state = tq_thread_state.idle;
			protected Thread o_thread = null;

			public Exception last_ex = null;
			/// <summary>
			/// Abort is cooperative: action has to poll is_aborted and return by itself.
			/// </summary>
			protected volatile bool abort_requested = false;
			public Action<to_thread_> f_finished;


			public Action<to_thread_, Func<string>> f_signal_message;
			public Action<to_thread_, int> f_signal_odo;
			public Action<to_thread_, int> f_set_odo_steps;

			abstract public  void action();
			public void signal_message(Func<string> s) {
				if (null != f_signal_message) { 
					f_signal_message(this, s);
				}
			}
			public void signal_odo(int i) { 
				if (null != f_signal_odo) { 
					f_signal_odo(this, i);
				}
			}
			public void set_odo_steps(int steps) {
				if (null != f_set_odo_steps) { 
					 f_set_odo_steps(this, steps);
				}
			}

			virtual public void run() {
				abort_requested = false;
				last_ex = null;
				state = tq_thread_state.idle;
				o_thread = new Thread(action_frame);
				o_thread.Start();
			}

			public bool is_aborted() { 
				return abort_requested;
			}
			virtual public void request_abort() {
				abort_requested = true; 
			}


			public void wait_end() { 
				// run must have been called first; until then o_thread is null and Join throws
				// NullReferenceException.
				o_thread.Join();
			}


			public void abort() {
				request_abort();
				wait_end();
			}

			protected void action_frame() {
				state = tq_thread_state.running;

				try {
					action(); 
				}catch (Exception ex) {
					last_ex = ex;
				}finally {
					// The finally block sets finished and calls f_finished even when action threw,
					// so listeners always hear about the end.
					state = tq_thread_state.finished;
					if (null != f_finished) {
						f_finished(this);
					}
				}
			}


		}

		public struct tr_utf {
			public byte[] utf { get; set; }

			public string str { get { 
					return Encoding.UTF8.GetString(utf); 
				} set {
					utf = Encoding.UTF8.GetBytes(value); 
				} }

			public char chr {
				set {
					utf = Encoding.UTF8.GetBytes(value.ToString());
				}
			}


			public tr_utf(byte[] _u) {
				utf = _u;
			}

			public tr_utf(string _s) {
				utf = null;
				str = _s;
			}

			public tr_utf(char _c)
			{
				utf = null;
				chr = _c; 
			}

			override public string ToString() {
				return str;
			} 

			public int utf_len() { 
				int res = 0;
				foreach (byte k in utf) {
					// Counts every byte that is not a UTF-8 continuation byte (10xxxxxx), which
					// gives the number of code points. For "aé" (61 C3 A9), 61 and C3 count and A9
					// does not, so the result is 2.
					if ((k & 0xC0) != 0x80) { res++; }
				}
				return res; 
			}

			public tr_utf substring_utf(int start, int len) {
				List<byte> l = new List<byte>();
				int idx = -1;
				foreach (byte k in utf) {
					// idx advances on each lead byte, so continuation bytes stay with their
					// character. For "aé", start 1 and len 1 yield C3 A9. A start beyond the end
					// yields an empty string.
					if ((k & 0xC0) != 0x80) { idx++; }
					if ((idx >= start)&&(idx < start+len)) {
						l.Add(k);
					}
				}
				return new tr_utf(l.ToArray());  
			}

			public tr_utf substring_utf(int start) {
				// The byte count is never smaller than the code-point count, so it works as "to
				// the end".
				return substring_utf(start, utf.Length);
			}
		}



		private struct tr_rem_mod {
			public int A; public int B;
			public int div; public int rem; public int mod;

			public tr_rem_mod(int _A, int _B, int _div, int _rem, int _mod) {
				A = _A; B = _B; div = _div; rem = _rem; mod = _mod;
			}
		} 





		public class tn_exception { 
			public int nr;
			public tn_exception(int _nr) { 
				nr = _nr;
			}

			public override string ToString() {
				return "#" + nr;
			}

		}

		/// <summary>
		/// ToString puts the number first, as "#5: " followed by the base text. GetObjectData also
		/// stores nr under "nr".
		/// </summary>
		[Serializable()]
        public class to_exception : Exception {
            public tn_exception nr;
            public to_exception(tn_exception _nr) : base() {
				nr = _nr;
			}
            public to_exception(tn_exception _nr, string message) : base(message) { 
				nr = _nr;
			}
            public to_exception(tn_exception _nr, string message, Exception innerException) : base(message, innerException) { 
				nr = _nr;
			}


            protected to_exception(tn_exception _nr, 
							   System.Runtime.Serialization.SerializationInfo info,
							   System.Runtime.Serialization.StreamingContext context) : base(info, context) { 
				nr = _nr;
			}

			public override string ToString() {
				return nr.ToString() + ": " + base.ToString();
			}

			public override void GetObjectData	(SerializationInfo info, StreamingContext context)
			{
				base.GetObjectData(info, context);
				info.AddValue("nr", this.nr);
			}
		}

		/// <summary>
		/// data can be longer than Count; allocated always equals data.Length. Slots between Count
		/// and allocated hold default(T).
		/// </summary>
		public class to_dyn_array<T> {
			public int allocated { get; private set; }
			public int Count { get; private set; }
			public T[] data { get; private set; }

			public void resize(int len) {
				T[] n = new T[len];
				int stop = Math.Min(len, Count);
				for (int i = 0; i < stop; i++) {
					n[i] = data[i];
				}
				data = n;
				allocated = len;
				// Shrinking below Count truncates the contents.
				Count = stop;
			}
		
			public void reserve(int len) {
				if (len > allocated) {
					int n = allocated;
					// Capacity grows as 2n+1: from 0 it goes 1, 3, 7, 15, so reserve(5) on an
					// empty array allocates 7.
					while (len > n) { n = (n * 2) + 1; }
					resize(n);
				}
			}

			public void replace_at(int idx, T x) {
				reserve(idx + 1);
				data[idx] = x;
				// Writing past Count extends Count to idx+1. Any skipped slots keep default(T).
				Count =Math.Max(Count, idx + 1);
			}

			public void Add(T x) {
				replace_at(Count, x);
			}
		
			public void pack() {
				// Shrinks the storage to exactly Count elements.
				resize(Count);
			}
			public void clear() { 
				allocated = 0;
				Count=0;
				data = null;
			}
			public T this[int idx] {
				get { 
					// The getter only checks against data.Length, so reading between Count and
					// allocated returns default(T) instead of throwing.
					return data[idx];
				}
				set {
					replace_at(idx, value);
				}
			}
			public void step_forward(Action<int, T> f) {
				if (null != this.data) { 
					for (int i = 0, n = this.Count; i < n; i++) { 
						f.Invoke(i, this.data[i]);
					}
				}
			}
			public void step_backward(Action<int, T> f) {
				if (null != this.data) { 
					for (int i = this.Count-1; i >= 0; i--) { 
						f.Invoke(i, this.data[i]);
					}
				}
			}
		}

		/// <summary>
		/// Background thread will be inactive until data is dirty. Then the call_back is called.
		/// </summary>
		public class to_dirty_thread : IDisposable {
			public Thread o_thread = null;
			public EventWaitHandle o_ev = null;
			protected bool abort_requested = false;
			protected bool dirty = false;

			public Action<to_dirty_thread> call_back = null;

			public void run() {
				// The event is AutoReset: each Set releases one WaitOne and then resets itself.
				o_ev = new EventWaitHandle(false, EventResetMode.AutoReset);
				o_thread = new Thread(action);
				o_thread.Start();
			}

			public void wait_end() {
				abort();
				o_thread.Join();
			}

			public void abort() {
				o_ev.Set();
				abort_requested = true;
			}
			public bool is_aborted() { return abort_requested; }
			

			public void set_dirty() {
				dirty = true;
				o_ev.Set();
			}

			public bool is_dirty() { return dirty; }

			public void action() {
				while (!abort_requested) {
					if (!dirty) {
						// Waits until set_dirty or abort signals, or at most ten seconds, and then
						// re-checks both flags.
						o_ev.WaitOne(1000 * 10);
					}else {
						// dirty is cleared before the callback runs, so a set_dirty during the
						// callback causes one more callback afterwards.
						dirty = false;
						if (call_back != null) {
							call_back(this);
						}
					}
				}
			}

			#region IDisposable Support
			private bool disposedValue = false; // Dient zur Erkennung redundanter Aufrufe.

			protected virtual void Dispose(bool disposing)
			{
				if (!disposedValue)
				{
					if (disposing)
					{
						// The worker thread is stopped and joined only while it is still alive,
						// and the event is disposed after that.
						if (o_thread != null && o_thread.IsAlive)
						{
							wait_end();
						}
						if (o_ev != null)
						{
							o_ev.Dispose();
							o_ev = null;
						}
					}

					disposedValue = true;
				}
			}

			~to_dirty_thread() {
				Dispose(false);
			}
			public void Dispose() { 
				Dispose(true);
			}

			#endregion

		}



		

		public abstract class to_base {
			public bool running = false;
			/// <summary>
			/// Returns true when the key was handled. The base returns false, so overrides can fall
			/// back to it for keys they do not know.
			/// </summary>
			virtual public bool handle_setup(string _key, ti_param _par) { 
				return false;
			}

			virtual public void run() {
				running = true;
			}
		}

		public abstract class to_key_name__ : to_base {
			abstract public string key { get; set; }
			abstract public string name { get; set; }
	
			public override bool handle_setup(string _key, ti_param _par) {
				switch (_key) {
				case "name": this.name = _par.get_string(); break;
				case "key": this.key = _par.get_string(); break;
				default: return base.handle_setup(_key, _par);
				}
				return true;
			}
		}
		public abstract class to_key_name_ : to_key_name__ { 
			/// <summary>
			/// Only the setters are overridden here; the getters stay abstract for subclasses.
			/// </summary>
			override public string key { set {  raise_abstract(); } }
			override public string name { set {  raise_abstract(); } }
		}

		public class to_key_name : to_key_name__ {
			public to_key_name() { }

			private string _key;
			private string _name;
			override public string key { get { return _key; } set { _key = value; } }
			override public string name { get { return _name; } set { _name = value; } }
		}




		public class to_function_as_string {
			private Func<string> f;
			public to_function_as_string(Func<string> _f)
			{
				this.f = _f;
			}


			override public string ToString()
			{
				// The string is built only when ToString is called, so costly text is produced
				// only if someone actually reads it.
				return ((null == f) ? "(no func)" : f.Invoke());
			}
		}



		/// <summary>
		/// 
		/// As whole number:
		///		from:	  0 to 359.999...	Degree [°]
		///	    from:	  0 to 399.999...	Gradian [gon]
		///	    from:	  0 to 255			Borland units
		///
		///	As fraction:
		///	    from:	  0 to  0.999...	Cycle [1]
		///	    from:	  0 to 2*PI-ε		Radian [rad]
		/// </summary>
		public struct tr_angle : ICloneable, IComparable, IComparable<tr_angle>, IEquatable<tr_angle>
		{
			public readonly static tr_angle deg_0 = new tr_angle { deg = 0 };
			public readonly static tr_angle deg_45 = new tr_angle { deg = 45 };
			public readonly static tr_angle deg_90 = new tr_angle { deg = 90 };
			public readonly static tr_angle deg_180 = new tr_angle { deg = 180 };
			public readonly static tr_angle deg_270 = new tr_angle { deg = 270 };
			public readonly static tr_angle deg_360 = new tr_angle { deg = 360 };
			public readonly static tr_angle deg_m45 = new tr_angle { deg = -45 };
			public readonly static tr_angle deg_m90 = new tr_angle { deg = -90 };

			/// <summary>
			/// rad is the only stored field. deg, gon, cycle and brad are computed from it on every
			/// access.
			/// </summary>
			public double rad;

			public double deg { get { return rad * degree_per_radian; } set { rad = value * radian_per_degree; } }
			public double gon { get { return rad * gon_per_radian; } set { rad = value * radian_per_gon; } }
			public double cycle { get { return rad * cycle_per_radian; } set { rad = value * radian_per_cycle; } }
			public double brad { get { return rad * brad_per_radian; } set { rad = value * radian_per_brad; } }

			public static tr_angle operator +(tr_angle a) { 
				return new tr_angle { rad = +a.rad };
			}
			public static tr_angle operator -(tr_angle a) { 
				return new tr_angle { rad = - a.rad};
			}

			public static tr_angle operator +(tr_angle a, tr_angle b) { 
				return new tr_angle { rad = a.rad + b.rad};
			}

			public static tr_angle operator -(tr_angle a, tr_angle b) { 
				return new tr_angle { rad = a.rad - b.rad};
			}

			public static tr_angle operator *(double a, tr_angle b) { 
				return new tr_angle { rad = a * b.rad };
			}

			public static tr_angle operator *(tr_angle a, double b) { 
				return new tr_angle { rad = a.rad * b };
			}

			public static tr_angle operator /(tr_angle a, double b) { 
				return new tr_angle { rad = a.rad / b };
			}

			public static bool operator <(tr_angle a, tr_angle b) { 
				return a.rad < b.rad;
			}
			public static bool operator >(tr_angle a, tr_angle b) { 
				return a.rad > b.rad;
			}
			public static bool operator <=(tr_angle a, tr_angle b) { 
				return a.rad <= b.rad;
			}
			public static bool operator >=(tr_angle a, tr_angle b) { 
				return a.rad >= b.rad;
			}
			public static bool operator ==(tr_angle a, tr_angle b) { 
				// Comparison is exact and on raw radians, with no wrap-around: deg_360 and deg_0
				// are unequal, and deg_m90 is less than deg_270.
				return a.rad == b.rad;
			}
			public static bool operator !=(tr_angle a, tr_angle b) { 
				return a.rad != b.rad;
			}

			public override string ToString()
			{
				return this.deg.ToString() + "°";
			}

			#region ICloneable, IComparable, IEquatable

			#region ICloneable
			public object Clone()
			{
				// Returns this struct boxed, which is an independent copy.
				return this;
			}
			#endregion

			#region IComparable
			public int CompareTo(tr_angle b)
			{
				return this.rad.CompareTo(b.rad);
			}
			public int CompareTo(object b)
			{
				// Null and objects that are not angles sort before any angle.
				if (b == null)
				{
					return 1;
				}
				if (!(b is tr_angle))
				{
					return 1;
				}
				tr_angle other = (tr_angle)b;
				return this.rad.CompareTo(other.rad);
			}
			#endregion

			#region IEquatable
			public bool Equals(tr_angle b)
			{
				return this.rad.Equals(b.rad);
			}
			public override bool Equals(object b)
			{
				if (b == null) return false;
				if (!(b is tr_angle)) return false;
				return Equals((tr_angle)b);
			}
			#endregion

			public override int GetHashCode()
			{
				return this.rad.GetHashCode();
			}
			#endregion
		}	

		public class to_rect<T> {
			public T x;
			public T y;
			public T w;
			public T h;
		}

		/// <summary>
		/// Both fields start at offset 0, so writing s32 and then reading r32 gives the same 32
		/// bits read as a float. The 64-bit struct below does the same for long and double.
		/// </summary>
		[StructLayout(LayoutKind.Explicit)]
		private struct tr_reinterpret_32 {
			[FieldOffset(0)] public int s32;
			[FieldOffset(0)] public float r32;
		}

		[StructLayout(LayoutKind.Explicit)]
		private struct tr_reinterpret_64 {
			[FieldOffset(0)] public long s64;
			[FieldOffset(0)] public double r64;
		}
	}	
}//namespace ns_tools
