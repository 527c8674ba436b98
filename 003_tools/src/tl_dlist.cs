/*
 * Keeps items of type T in an intrusive doubly linked list: each item carries its own prev, next
 * and owner links, and the list holds only first, last and a count. add_after, add_before and
 * replace all go through add, which detaches the item with unlink before splicing it in, so moving
 * an item within the list is the same call as inserting it. The owner link lets unlink refuse
 * items of another list and lets contains answer without a scan.
 */
using System;
using System.Collections.Generic;

namespace ns_tools {
	public class tl_dlist<T>: ti_read_dlist<T>, ti_read_dlist, ti_write_dlist<T> where T: tle_dlist_ {
		public void add_after(T tgt, T obj) {
			add(tgt, obj, tq_dlist_pos.after);
		}

		public void add_before(T tgt, T obj) {
			add(tgt, obj, tq_dlist_pos.before);
		}

		public void replace(T tgt, T item) {
			add(tgt, item, tq_dlist_pos.replace);
		}

		/// <summary>
		/// The item is unlinked before splicing, so an item already in this list is moved rather
		/// than duplicated, and my_count stays right because unlink has already decremented it.
		/// </summary>
		protected void add(T tgt, T item, tq_dlist_pos pos) {
			if((object)item == (object)tgt) {
				return;
			}

			// Replace removes tgt, then inserts item after tgt's old predecessor, or at the head
			// when tgt was first; if item already is that predecessor it simply stays put.
			// Example: with A,B,C, replace(B, C) unlinks B and then moves C after A, giving A,C.
			if(pos == tq_dlist_pos.replace) {
				if(item == null) {
					throw new KeyNotFoundException();
				}

				T prev = (T)tgt.prev;
				unlink(tgt);

				if((object)item == (object)prev) {
					return;
				}

				tgt = prev;

				pos = prev == null ? tq_dlist_pos.first : tq_dlist_pos.after;
			}

			unlink(item);

			// An empty list takes the item as both ends, whatever tgt and pos say.
			if(first == null) {
				first = item;
				last = item;
			} else {
				// Positions are normalized so the switch only needs first, last and after: a null
				// tgt means the head, or the tail for after; after the tail becomes last; before
				// becomes after tgt's predecessor, or first when tgt is the head.
				if(tgt == null) {
					pos = pos == tq_dlist_pos.after ? tq_dlist_pos.last : tq_dlist_pos.first;
				} else if(pos == tq_dlist_pos.after && tgt.next == null) {
					pos = tq_dlist_pos.last;
				} else if(pos == tq_dlist_pos.before) {
					if(tgt.prev == null) {
						pos = tq_dlist_pos.first;
					} else {
						tgt = (T)tgt.prev;
						pos = tq_dlist_pos.after;
					}
				}

				switch(pos) {
				case tq_dlist_pos.first:
					(item).next = first;

					if(first != null) {
						first.prev = (item);
					}

					// then make it the new head.
					first = item;
					break;
				case tq_dlist_pos.last:
					// it gets tagged onto the end.
					(item).prev = last;

					if(last != null) {
						last.next = (item);
					}

					last = item;
					break;

				case tq_dlist_pos.before:
					throw new Exception("TCH");

				case tq_dlist_pos.after:
					// tgt.next is non-null here because after on the tail was turned into last
					// above.
					tle_dlist_ t = tgt.next;

					// it is it.
					tgt.next = (item);

					// something else refers to it
					t.prev = (item);

					// it refers to something else.
					(item).prev = tgt;
					(item).next = t;
					break;
				}
			}

			// The owner is set only once the links are in place; unlink and contains depend on it.
			item.owner = this;
			my_count++;
		}

		/// <summary>
		/// Repeatedly detaches the head, so every item's links and owner are reset and my_count
		/// returns to 0.
		/// </summary>
		public void Clear() {
			while(first != null) {
				unlink(first);
			}
		}

		public int Count() {
			return my_count;
		}

		/// <summary>
		/// Null throws. An item with no owner is already detached and returns quietly, and an item
		/// of another list throws. The neighbours or first/last are rewired, then the item's own
		/// links and owner are cleared so it can be added again.
		/// </summary>
		public void unlink(T item) {
			if(item == null) {
				throw new KeyNotFoundException();
			}

			object my_owner = item.owner;

			if(my_owner == null) {
				// it is already done.
				return;
			}

			if(my_owner != this) {
				throw new Exception("Illegal owner");
			}

			if(item.prev == null) {
				first = (T)item.next;
			} else {
				item.prev.next = item.next;
			}

			if(item.next == null) {
				last = (T)item.prev;
			} else {
				item.next.prev = item.prev;
			}

			(item).prev = null;
			(item).next = null;

			item.owner = null;
			my_count--;
		}

		/// <summary>
		/// Visits items starting at tgt itself, or at last/first when tgt is null, and calls f_get
		/// on each; a negative count means no limit. Returns found_or_aborted when f_get is true,
		/// end_of_file when the walk runs off the end or the list is empty, and end_of_batch after
		/// count items. Example: with A,B,C, tgt null and count 2, A and B are visited and the
		/// result is end_of_batch; count 5 gives end_of_file.
		/// </summary>
		public tq_read_result read(object tgt, int count, bool reverse, Func<object, bool> f_get, bool greater = true) {
			T obj = tgt != null ? (T)tgt : reverse ? last : first;

			if(obj == null) {
				return tq_read_result.end_of_file;
			}

			for(int work = 0; count < 0 || work < count; work++) {
				if(f_get(obj)) {
					return tq_read_result.found_or_aborted;
				}

				obj = (T)(reverse ? obj.prev : obj.next);

				if(obj == null) {
					return tq_read_result.end_of_file;
				}
			}

			return tq_read_result.end_of_batch;
		}

		/// <summary> up to count elements from tgt on (from the first or, reverse, the last when tgt is null) </summary>
		public List<T> read(object tgt, int count, bool reverse) {
			var l = new List<T>();
			// The callback always returns false, so the walk never stops early and every visited
			// item is collected.
			read(tgt, count, reverse, o => { l.Add((T)o); return false; });
			return l;
		}

		public T step_forward(Func<T, bool> f) {
			for(T obj = first; obj != null; obj = (T)obj.next) {
				if(f(obj)) {
					return obj;
				}
			}

			return null;
		}

		public T step_backward(Func<T, bool> f) {
			for(T obj = last; obj != null; obj = (T)obj.prev) {
				if(f(obj)) {
					return obj;
				}
			}

			return null;
		}

		public bool contains(T item) {
			// Checks the owner link instead of scanning, so the cost does not grow with the list.
			return item != null && item.owner == this;
		}

		public bool sortable(string tag) {
			return false;
		}

		public void set_sort(string tag) {

		}

		public tl_dlist() {
		}

		/// <summary>
		/// first and last are both null when the list is empty.
		/// </summary>
		protected T first = null;
		protected T last = null;
		protected int my_count = 0;
	};
}
