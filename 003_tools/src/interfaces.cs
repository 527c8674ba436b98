using System;
using System.Collections.Generic;

namespace ns_tools {

	/// <summary> an object that stores its fields in a dictionary (JSON files, clipboard, copies) </summary>
	public interface ti_ini_dict {
		Dictionary<string, object> as_dict();
		void extract_dict(Dictionary<string, object> d);
	}

	/// <summary> ti_ini_dict with a context that the conversion needs </summary>
	public interface ti_ini_dict<C> {
		Dictionary<string, object> as_dict(C ctx);
		void extract_dict(Dictionary<string, object> d, C ctx);
	}

	public interface ti_copy_from {
		void copy_from(object src);
	}

	/// <summary> marks a ti_copy_from that copies through its dictionary instead </summary>
	public interface ti_copy_from_disabled {
	}

	/// <summary> an object that ts_tools.create_object initialises after construction </summary>
	public interface ti_object {
		void init();
	}

	/// <summary> a screen that shows and edits data of type T </summary>
	public interface ti_transfer_data<T> {
		void set_data(T data);
		void get_data(ref T data);
	}

	/// <summary> a text box as the text menus of to_textbox_tools see it </summary>
	public interface ti_textbox {
		string Text { get; set; }
		bool ReadOnly { get; set; }
		int SelectionStart { get; set; }
		int SelectionLength { get; set; }
		tq_decision UndoPossible { get; }
		tq_decision RedoPossible { get; }
		void Undo();
		void Redo();
		void SelectAll();
	}

	/// <summary> a yes/no answer with its degrees: never (not at all), no (not now), yes; the other names are their spellings elsewhere </summary>
	public enum tq_decision {
		/// <summary>
		/// no has the value 0, so default(tq_decision) is no; the aliases share the values 0, 1 and
		/// 2.
		/// </summary>
		no, never, is_as, tq_false = no, as_is = no, is_not = never, tq_true = is_as,
	}

	/// <summary> the result of a dialog; the affirmative answers OK, Yes and MB1 (the first button of a message box or dialog) are one value </summary>
	public enum ModalResult {
		/// <summary>
		/// NotSet (-1) is distinct from None (0), the default value of the enum.
		/// </summary>
		NotSet = -1,
		None = 0,
		/// <summary>
		/// Ok, ok, _1_OK, Yes and MB1 all equal 1, so a switch can list only one of them; a second
		/// such case fails to compile as a duplicate label.
		/// </summary>
		OK = 1,
		Ok = OK,
		ok = OK,
		_1_OK = OK,
		Cancel = 2,
		Abort = 3,
		Retry = 4,
		Yes = OK,
		No = 7,
		Save = 8,
		delete = 9,
		copy = 10,
		MB1 = OK,
	}

	/// <summary> when an extra result of the price script asks the user </summary>
	public enum tq_query_level {
		query_always = 0,
	}

	/// <summary> where an extra result of the price script is used </summary>
	public enum tq_extra_usage {
		extra = 0,
		Geo = 1,
	}

	public struct tr_min_max<T> {
		public T min;
		public T max;
	}

	/// <summary> a text menu entry: f turns the text into the new one </summary>
	public class to_text_op {
		public string text;
		public Func<string, string> f;
	}

	/// <summary> a text box menu entry; an empty text is a divider </summary>
	public class to_textbox_op {
		public string text;
		public Action<ti_textbox> f;
		public bool enabled = true;
	}

	/// <summary>
	/// Adapts a Comparison delegate to IComparer, for APIs such as SortedDictionary that take only
	/// a comparer.
	/// </summary>
	public class to_comparer<T> : IComparer<T> {
		readonly Comparison<T> f;

		public to_comparer(Comparison<T> f) {
			this.f = f;
		}

		public int Compare(T a, T b) {
			return f(a, b);
		}
	}

	/// <summary> ts_tools.initialize_all runs the class constructors of the classes marked with it </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
	public class PreinitializeAttribute : Attribute {
	}
}
