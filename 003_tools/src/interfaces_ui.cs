using System.Windows.Media;

namespace ns_tools {

	/// <summary> a control that keeps a value in the program ini under its PersistentName (the window loads it and asks for it on close) </summary>
	public interface ti_persistent_data {
		string PersistentName { get; set; }
		void do_on_load(object o);
		void do_on_closed();
	}

	/// <summary> an input field with a unit: Dimension is the registered unit name, DimensionOverride the unit the user chose </summary>
	public interface ti_dim_edit {
		string Dimension { get; set; }
		string DimensionOverride { get; set; }
		bool dim_ok();
	}

	/// <summary> a control that sets its looks anew from its properties </summary>
	public interface ti_force_update {
		void force_update();
	}

	/// <summary> a framed area of controls </summary>
	public interface ti_area_box {
		double ActualWidth { get; }
		double ActualHeight { get; }
		Brush BorderBrush { get; set; }
	}

	/// <summary> the boxed bool for dependency property defaults </summary>
	public static class BooleanBoxes {
		/// <summary>
		/// One shared boxed false, so dependency property defaults do not box a new value each
		/// time.
		/// </summary>
		public static readonly object FalseBox = false;
	}
}
