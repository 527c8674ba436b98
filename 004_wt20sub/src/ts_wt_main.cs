using System;
using System.Collections.Generic;
using System.Windows;
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using ns_wpf_ex;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout;

namespace ns_wt20
{
	/// <summary>
	/// Main module of WT20: the program start. It loads what the calculations need, the user's settings and the
	/// clerk, then opens the main window.
	/// </summary>
	public static partial class ts_wt_main
	{
		public const string en_settings = "settings";
		public const string en_wt_calc_options = "wt_calc_options";
		/// <summary> the database when the program ini names none: on this machine </summary>
		const string local_con = "SERVER=localhost;DB=hwtdb;";

		[STAThread]
		public static void Main()
		{
			var app = new Application();
			start();
			app.Run(new frm_main());
		}

		/// <summary> the start, in the order the calculations and the screens need it </summary>
		public static void start()
		{
			ts_position.init();

			frm_connection.edit_connection(false);
			if (WindowEx.read_program_ini(null, "connection") == null)
				frm_connection.connection_info.con = local_con;
			ts_matdb.constr = ts_matdb.get_constr(frm_connection.connection_info.con);
			load_master_data_or_report();

			settings = new to_settings();
			if (WindowEx.read_program_ini(null, en_settings) is Dictionary<string, object> d_settings)
				settings.extract_dict(d_settings);
			wt_calc_options = new to_wt_calc_options();
			if (WindowEx.read_program_ini(null, en_wt_calc_options) is Dictionary<string, object> d_options)
				wt_calc_options.extract_dict(d_options);

			if (WindowEx.read_program_ini(null, "rohr_custom") is Dictionary<string, object> d_rohr)
				default_custom_rohr.extract_dict(d_rohr);
			foreach (var key in new[] { "lam_custom", "rr_custom" })
				if (WindowEx.read_program_ini(null, key) is Dictionary<string, object> d_lam)
					default_custom_lamelle.extract_dict(d_lam);
			if (WindowEx.read_program_ini(null, "lamelle_default") is Dictionary<string, object> d_lam_def)
				(to_lamelle.lamelle_default = new to_lamelle()).extract_dict(d_lam_def);
			geo_default = new to_geo_wt5();
			if (WindowEx.read_program_ini(null, "geo_default") is Dictionary<string, object> d_geo)
				geo_default.extract_dict(d_geo);

			load_sabe();
			update_sabe_vars();
		}

		/// <summary> load_master_data; a failure is reported and the program goes on (at the start and after a new connection) </summary>
		public static void load_master_data_or_report()
		{
			try
			{
				load_master_data();
			}
			catch (Exception ex)
			{
				ts_ui_tools.exception_box(ex, "Die Stammdaten konnten nicht geladen werden (Datenbank > Verbindung...).");
			}
		}

		/// <summary> the clerk: from the database by the id of the settings (else the first one), in local mode from the program ini </summary>
		static void load_sabe()
		{
			if (ts_matdb.dbt_is_local)
			{
				if (WindowEx.read_program_ini(null, "local_sabe") is Dictionary<string, object> d)
					sachbearbeiter.extract_dict(d);
				return;
			}
			to_sachbearbeiter first = null, found = null;
			to_sachbearbeiter.static_prop.step_rec<to_sachbearbeiter>(ts_matdb.connection, r =>
			{
				first = first ?? r;
				if (r.id == settings.sabe_id)
					found = r;
				return false;
			}, "", "`id`");
			sachbearbeiter = found ?? first ?? sachbearbeiter;
		}

		public static void save_settings()
		{
			settings.sabe_id = sachbearbeiter.id;
			WindowEx.modify_program_ini(null, en_settings, settings.as_dict());
		}

		/// <summary> the docking area of the main window </summary>
		public static void init_docking(DockingManager manager, LayoutAnchorablePane left, LayoutAnchorablePane right)
		{
			ts_main_window.dock_manager = manager;
			ts_main_window.pane_left = left;
			ts_main_window.pane_right = right;
		}
	}
}
