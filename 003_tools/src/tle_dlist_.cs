using System;
using System.ComponentModel;

namespace ns_tools {
	/// <summary> an element of a doubly linked list (tl_dlist); owner is the list that holds it </summary>
	public class tle_dlist_ {
		public tle_dlist_ prev, next;
		/// <summary>
		/// Null while the element is in no list; tl_dlist sets and clears it.
		/// </summary>
		public object owner;
	}

	public enum tq_read_result {
		end_of_file,
		/// <summary>
		/// The same value as end_of_file.
		/// </summary>
		eof = end_of_file,
		found_or_aborted,
		/// <summary>
		/// count elements were read and at least one more follows.
		/// </summary>
		end_of_batch,
	}

	public enum tq_db_state {
		unknown, active, absent,
	}

	/// <summary> a row of a table in a cached list: obj is the record (state active), or a stand-in while it is read or past the end </summary>
	public class tle_db_cache: tle_dlist_, INotifyPropertyChanged {
		object my_obj;
		public tq_db_state state;

		public event PropertyChangedEventHandler PropertyChanged;

		public object obj {
			get => my_obj;
			// Raises PropertyChanged on every set, also when the value is unchanged.
			set {
				my_obj = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(obj)));
			}
		}
	}

	public enum tq_dlist_pos {
		first, last, before, after, replace,
	}

	/// <summary> a sequence that a reader steps through in batches from an element on (a list in memory or a table) </summary>
	public interface ti_read_dlist {
		/// <summary> hands up to count elements (all when count &lt; 0) from tgt on to f_get until it returns true </summary>
		tq_read_result read(object tgt, int count, bool reverse, Func<object, bool> f_get, bool greater = true);
		int Count();
		bool sortable(string tag);
		void set_sort(string tag);
	}

	public interface ti_read_dlist<T>: ti_read_dlist {
		T step_forward(Func<T, bool> f);
		T step_backward(Func<T, bool> f);
		bool contains(T item);
	}

	public interface ti_write_dlist<T> {
		void add_after(T tgt, T obj);
		void add_before(T tgt, T obj);
		void replace(T tgt, T item);
		void unlink(T item);
		void Clear();
	}
}
