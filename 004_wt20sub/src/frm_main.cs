/*
 * Builds the main window: a top strip with the menu and an image on the right, and below it an
 * AvalonDock docking manager whose two anchorable panes are handed to ts_wt_main. The constructor
 * then creates the process list, opens a process on double click, registers the list in
 * ts_wt_main, docks it left and applies the login filter. Menu commands go to ts_wt_main and to
 * modal editors; accepted settings are saved and pushed to every open process panel and to each
 * position panel that implements ti_update. Closing the window is cancelled when ts_wt_main cannot
 * close all open panels.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ns_clarion;
using ns_mat_classes;
using ns_tools;
using ns_wpf_ex;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout;

namespace ns_wt20
{
	/// <summary>
	/// The main window of WT20: menu and logo on top, below them the docking area with the process list on the left
	/// and the panels of the open processes and positions on the right.
	/// </summary>
	public class frm_main : WindowEx
	{
		/// <summary>
		/// The menu bar; it is filled by fill_menu during construction and shares the top DockPanel
		/// with the image.
		/// </summary>
		readonly Menu mnu = new Menu();

		public frm_main()
		{
			Title = "WT20";
			Width = 1200;
			Height = 800;
			PersistentNamePrefix = "dock";
			LocationPersistent = true;

			var grid_top = new Grid();
			ts_wpf_tools.AddCol_Star(grid_top);
			ts_wpf_tools.AddRow_Auto(grid_top);
			ts_wpf_tools.AddRow_Star(grid_top);
			Content = grid_top;

			var top = new DockPanel();
			grid_top.Children.Add(top);
			var img = ts_ui_tools.Bitmap2Image(Properties.Resources.belredex_schriftzug);
			img.MaxHeight = 30;
			// The image is docked right and added before the menu, because a DockPanel hands the
			// remaining space to its last child, so the menu takes the rest of the strip.
			DockPanel.SetDock(img, Dock.Right);
			top.Children.Add(img);
			top.Children.Add(mnu);
			fill_menu();

			var manager = new DockingManager();
			Grid.SetRow(manager, 1);
			grid_top.Children.Add(manager);
			var root_panel = new LayoutPanel();
			manager.Layout = new LayoutRoot { RootPanel = root_panel };
			var pane_list = new LayoutAnchorablePane();
			var pane_docs = new LayoutAnchorablePane();
			root_panel.Children.Add(pane_list);
			root_panel.Children.Add(pane_docs);
			// Both panes go to ts_wt_main before any panel is created further down, and create_sub
			// below places the process list by tq_dock.left.
			ts_wt_main.init_docking(manager, pane_list, pane_docs);
			manager.ActiveContentChanged += (s, e) => ts_wt_main.focus_changed();

			var list = new sub_vorgang_select();
			// A double click that yields no process passes null and is ignored.
			list.on_dbl_click = v => { if (v != null) ts_wt_main.show_vorgang(v); };
			ts_wt_main.vorgang_select = list;
			ts_wt_main.create_sub("sub_vorgang_select", "Vorgänge", list, false, tq_dock.left);
			ts_wt_main.set_login_filter();
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// Cancel is set before base.OnClosing runs, so the base handling already sees it; when
			// try_close_all returns false the window stays open.
			e.Cancel = !ts_wt_main.try_close_all();
			base.OnClosing(e);
		}

		/// <summary>
		/// Without an action the item only serves as the header of a submenu.
		/// </summary>
		MenuItemEx add(ItemsControl parent, string header, Action f = null)
		{
			var m = new MenuItemEx { Header = header };
			if (f != null)
				m.Click += (s, e) => f();
			parent.Items.Add(m);
			return m;
		}

		void fill_menu()
		{
			var m_vorgang = add(mnu, "_Vorgang");
			add(m_vorgang, "_Neu", ts_wt_main.show_vorgang_new);
			add(m_vorgang, "_Beenden", Close);

			var m_db = add(mnu, "_Datenbank");
			add(m_db, "_Verbindung...", () =>
			{
				// Master data are reloaded and the list reconnected only when the connection
				// dialog ends with OK; the null check covers a list that is not set yet.
				if (frm_connection.edit_connection(true) == ModalResult.OK)
				{
					ts_wt_main.load_master_data_or_report();
					ts_wt_main.vorgang_select?.assign_connection();
				}
			});
			var m_tables = add(m_db, "_Tabellen");
			// One entry per table from dbt_list, titled with the table name and its title; each
			// lambda captures its own loop variable, so each entry opens its own table.
			foreach (var prop in dbt_list())
				add(m_tables, prop.n_dbt + " (" + prop.get_td_title() + ")", () => show_dbt(prop));

			var m_opt = add(mnu, "_Einstellungen");
			add(m_opt, "_Einstellungen...", () =>
			{
				// edit works on the settings by ref; on OK they are saved and each open process
				// panel and its position panels are refreshed.
				if (ts_wpf_tools.edit<frm_settings, to_settings>(this, ref ts_wt_main.settings) == ModalResult.OK)
				{
					ts_wt_main.save_settings();
					foreach (var vi in ts_wt_main.l_vorgang_info)
					{
						vi.sub.update();
						foreach (var pi in vi.l_position_info)
							(pi.i_sub as ti_update)?.update();
					}
				}
			});
			add(m_opt, "_CSV- und Zahlenformat...", () =>
			{
				if (ts_wpf_tools.edit<frm_csv, to_settings>(this, ref ts_wt_main.settings) == ModalResult.OK)
					ts_wt_main.save_settings();
			});
			add(m_opt, "_Berechnungsoptionen...", () =>
			{
				// These options are written to the program ini under en_wt_calc_options instead of
				// going through save_settings.
				if (ts_wpf_tools.edit<frm_calc_options, to_wt_calc_options>(this, ref ts_wt_main.wt_calc_options) == ModalResult.OK)
					WindowEx.modify_program_ini(null, ts_wt_main.en_wt_calc_options, ts_wt_main.wt_calc_options.as_dict());
			});
			add(m_opt, "_Sachbearbeiter...", () =>
			{
				// After the clerk change the settings are saved and the login filter is applied
				// again.
				frm_login.change_sabe(true);
				ts_wt_main.save_settings();
				ts_wt_main.set_login_filter();
			});

			var m_tools = add(mnu, "_Werkzeuge");
			add(m_tools, "_Luftseitiger Druckverlust...", () => new frm_luft_dp { Owner = this }.Show());
			add(m_tools, "_WRG (Luftkühler)...", () => new frm_wrg { Owner = this }.Show());
			add(m_tools, "WRG-_Designer (WT Wasser/Sole)...", () => new frm_wrg1 { Owner = this }.Show());
			add(m_tools, "WRG-_Schema entwerfen...", () => sub_wrg.show_design());
		}

		/// <summary> the tables that the program keeps: its records and the master data of the calculations </summary>
		static IEnumerable<to_db_prop> dbt_list()
		{
			// The order of this array is the order of the entries under Tabellen.
			return new[] {
				to_vorgang.static_prop, to_kun.static_prop, to_ans.static_prop, to_sachbearbeiter.static_prop, to_snippet.static_prop,
				to_grpos.static_prop, to_grlager.static_prop, to_kernrohr.static_prop, to_lamelle.static_prop, to_coating.static_prop,
				to_fitting.static_prop, to_fitting_kind.static_prop, to_fouling.static_prop, to_artikel.static_prop, to_wrg_schema.static_prop,
				to_medium.static_prop, to_material.static_prop, to_dbt_collector.static_prop, to_dbt_string.static_prop,
				to_dbt_functions.static_prop, to_dbt_tables.static_prop, to_dbt_tables_2d.static_prop,
			};
		}

		void show_dbt(to_db_prop prop)
		{
			// Each call opens a new modeless window on the shared connection ts_matdb.connection,
			// so one table can be shown several times.
			var frm = new frm_dbt { Owner = this, Title = "Datenbanktabelle " + prop.n_dbt };
			frm.data_grid.assign_dbt(ts_matdb.connection, prop);
			frm.Show();
		}
	}
}
