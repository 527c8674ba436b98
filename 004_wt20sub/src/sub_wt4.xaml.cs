/*
 * Builds a WPF cooler-input panel and fills its choices. The constructor first creates a
 * display-only size grid with ribbed and overall width, height and depth plus the frame. It then
 * adds the concentration and protection-temperature editors, an operating-point combo with add and
 * edit buttons, and fills the medium, fin material, tube and fin-thickness combos from the
 * ts_wt_main lists. After that it zeroes every numeric up-down, runs a
 * set_data/get_data/modify_data/set_data round trip on a fresh input object, and only then wires
 * any_ValueChanged, so those setup changes never reach it. Static helpers choose the single
 * editable input field, step across a Dim range and pick a check colour.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.Primitives;
using mat = ns_mat_classes;
using Clr = ns_clarion;
using Db = ns_wpf_db;
using Dim = ns_tools.Dim;
using ns_wpf_ex;
using tls = ns_tools.ts_tools;
using WPFtools = ns_wpf_ex.ts_wpf_tools;
using pos = ns_tools.Dim_tools;


namespace ns_wt20
{
	/// <summary>
	/// Interaction logic for sub_wt4.xaml
	/// </summary>
	public partial class sub_wt4 : UserControl, ns_tools.ti_transfer_data<to_kuehler_input_tw2>, ns_tools.ti_transfer_data<to_kuehler_result_tw2>, ns_wt20.ti_subcontrol, ns_wpf_ex.ti_radio_scope, ti_position, ti_update
	{
		public const double luft_Pr = 0.71;
		public const string
			s_sonderform = "Sonderform",
			s_VDI = "VDI",
			s_Wasser = "Wasser",
			s_Antifrogen_L = "Antifrogen L",
			s_Antifrogen_N = "Antifrogen N",
			s_Pekasol2000 = "Pekasol 2000";

		public const string
			s_luftstrom = "luftstrom";
		public const string
			s_FLE = "FLE",
			s_LA = "LA",
			s_KA = "KA";

		public const int KA_med_volstrom = 0;
		public const int KA_med_temp_aus = 1;
		public const int KA_med_masstrom = 2;

		private DimUpDown edt_med_konz;
		private DimUpDown edt_med_schutz;
		private DimUpDown edt_b_berippt;
		private DimUpDown edt_b_gesamt;
		private DimUpDown edt_h_berippt;
		private DimUpDown edt_h_gesamt;
		private DimUpDown edt_t_berippt;
		private DimUpDown edt_t_gesamt;
		private TextBoxEx edt_rahmen;

		private ComboBoxEx cmb_betrp;
		private ButtonEx btn_betrp_add;
		private ButtonEx btn_betrp_edit;
		/// <summary>
		/// Appended after a comma to each fin name in add_lam_entry, chosen by the fin's fluchtend
		/// flag.
		/// </summary>
		private const string s_fluchtend = "fl.";
		private const string s_versetzt = "vers.";


		/// <summary>
		/// The null-conditional returns null when position.vorgang_info.sub is null, but position
		/// itself is still dereferenced.
		/// </summary>
		public Clr.to_vorgang vorgang { get { return position.vorgang_info.sub?.vorgang; } }

		/// <summary>
		/// Black when the condition holds, red otherwise.
		/// </summary>
		public static SolidColorBrush assert_brush(bool cond)
		{
			return (cond ? Brushes.Black : Brushes.Red);
		}

		/// <summary>
		/// Returns b only when it equals a; any difference throws an Exception with the message
		/// "changed".
		/// </summary>
		static Dim trap_change(Dim a, Dim b)
		{
			if (a != b)
			{
				throw new Exception("changed");
			}

			return b;
		}

		/// <summary>
		/// Calls f for lo, lo+step, … until f returns true or the count runs out. The count is
		/// floor(1.001 + |(hi-lo)/step|), so the far end is included despite rounding: lo=0, hi=10,
		/// step=2.5 gives 4 steps and 5 calls (0, 2.5, 5, 7.5, 10), and a ratio of 3.9999 still
		/// yields 5. When the ratio is negative the walk starts at hi instead of lo.
		/// </summary>
		static void my_step(Dim lo, Dim hi, Dim step, Func<Dim, bool> f)
		{
			var steps_count = pos.dim2r((hi - lo) / step);
			// An infinite or NaN ratio, such as from a zero step, means f is never called.
			if (double.IsInfinity(steps_count) || double.IsNaN(steps_count))
			{
				return;
			}

			int step_count = tls.floor_i(1.001 + tls.abs(steps_count));
			Dim i = steps_count < 0 ? hi : lo;

			for (int idx = 0; idx < step_count; idx++)
			{
				if (f(i))
				{
					break;
				}

				i += step;
			}
		}

		/// <summary>
		/// The index comes from the sender's Tag; sender may be null, in which case a null Tag is
		/// passed to tag2int.
		/// </summary>
		private static int select2idx(FrameworkElement sender)
		{
			return ts_wpf_tools.tag2int(sender?.Tag);
		}

		/// <summary>
		/// Exactly the field at idx stays editable; an idx outside 0..Length-1 leaves every field
		/// read-only. Each field is passed to set_frm_props after its flag is set.
		/// </summary>
		public static void select_input_field(int idx, params InputBase[] a)
		{
			for (int i = 0; i < a.Length; i++)
			{
				a[i].IsReadOnly = !(i == idx);
				ts_wt_main.set_frm_props(a[i]);
			}
		}

		public static int select_input_field(FrameworkElement sender, params InputBase[] a)
		{
			int idx = select2idx(sender);
			select_input_field(idx, a);
			// Focus is only moved when the index names an existing field.
			if (idx >= 0 && idx < a.Length) a[idx].Focus();
			return idx;
		}

		/// <summary>
		/// Depth-first search that tests each node before its children and matches by reference to
		/// this control's position. It returns the first hit or null.
		/// </summary>
		private Clr.tle_pos_tree find_tvi(List<Clr.tle_pos_tree> l)
		{
			foreach (var node in l)
			{
				if (ReferenceEquals(node.pos, position))
				{
					return node;
				}

				var kid = find_tvi(node.l_kids);
				if (!ReferenceEquals(kid, null))
				{
					return kid;
				}
			}

			return null;
		}

		private void add_rohr_entry(ns_clarion.to_kernrohr rr)
		{
			cmb_rohr.Items.Add(new ComboBoxItem()
			{
				Content = cmb_rohr.ComboBoxItem_Content(rr.name, rr.name),
				Tag = rr,
			});
		}

		private void add_lam_entry(ns_clarion.to_lamelle lam)
		{
			var s_is_fluchtend = lam.fluchtend ? s_fluchtend : s_versetzt;
			cmb_lamelle.Items.Add(new ComboBoxItem()
			{
				Content = cmb_lamelle.ComboBoxItem_Content(lam.name + ", " + s_is_fluchtend, lam.name + ", " + s_is_fluchtend),
				Tag = lam,
			});
		}

		/// <summary>
		/// Start from the shared defaults.
		/// </summary>
		private Clr.to_kernrohr custom_rohr = ts_wt_main.default_custom_rohr;
		private Clr.to_lamelle custom_lamelle = ts_wt_main.default_custom_lamelle;
		private string backup_json = "";
		private bool changing1 = false;
		private to_mass wt_sizes = new to_mass();
		private bool changing = false;
		private to_kuehler_input_tw2 backup_input = null;
		private to_kuehler_input_tw2 first_input = null;

		public sub_wt4()
		{
			InitializeComponent();

			// The whole size grid reacts to a mouse press through the preview event, which runs
			// before the disabled editors inside it see the press.
			grd_size.Margin = new Thickness(0, 1, 0, 1);
			grd_size.Background = Brushes.LightGray;
			grd_size.GridLinesVisibility = GridEx.GridLinesVisibilityEnum.HGrid | GridEx.GridLinesVisibilityEnum.VGrid | GridEx.GridLinesVisibilityEnum.Outside;
			grd_size.GridLineThickness = 0.5;
			grd_size.PreviewMouseDown += (object ss, MouseButtonEventArgs e) => btn_size_Click(ss, e);
			// Columns: 20 indent, label, 5 gap, ribbed value, 5 gap, overall value. Auto rows 0,
			// 2, 4, 6 and 8 hold header, width, height, depth and frame, separated by 1-unit
			// spacer rows.
			Grid g1 = new Grid() { };
			grd_size.Children.Add(g1);
			g1.Margin = new Thickness(2, 0, 2, 2);
			ts_wpf_tools.AddCol(g1, 20);
			ts_wpf_tools.AddCol_Auto(g1);
			ts_wpf_tools.AddCol(g1, 5);
			ts_wpf_tools.AddCol_Auto(g1);
			ts_wpf_tools.AddCol(g1, 5);
			ts_wpf_tools.AddCol_Auto(g1);
			ts_wpf_tools.AddRow_Auto(g1);
			ts_wpf_tools.AddRow(g1, 1);
			ts_wpf_tools.AddRow_Auto(g1);
			ts_wpf_tools.AddRow(g1, 1);
			ts_wpf_tools.AddRow_Auto(g1);
			ts_wpf_tools.AddRow(g1, 1);
			ts_wpf_tools.AddRow_Auto(g1);
			ts_wpf_tools.AddRow(g1, 1);
			ts_wpf_tools.AddRow_Auto(g1);
			{
				var w = new LabelEx()
				{
					Content = "Abm. [mm]",
					HorizontalAlignment = HorizontalAlignment.Left,
				};
				g1.Children.Add(w);
				Grid.SetRow(w, 0);
				Grid.SetColumn(w, 0);
				Grid.SetColumnSpan(w, 2);
			}
			{
				var w = new LabelEx()
				{
					Content = "berippt",
					HorizontalAlignment = HorizontalAlignment.Left,
				};
				g1.Children.Add(w);
				Grid.SetRow(w, 0);
				Grid.SetColumn(w, 3);
			}
			{
				var w = new LabelEx()
				{
					Content = "über alles",
					HorizontalAlignment = HorizontalAlignment.Left,
				};
				g1.Children.Add(w);
				Grid.SetRow(w, 0);
				Grid.SetColumn(w, 5);
			}

			{
				var w = new LabelEx()
				{
					Content = "Breite",
					HorizontalAlignment = HorizontalAlignment.Left,
				};
				g1.Children.Add(w);
				Grid.SetRow(w, 2);
				Grid.SetColumn(w, 1);
			}

			{
				// These editors are disabled and only show sizes.
				var w = edt_b_berippt = new DimUpDown()
				{
					Dimension = "mm",
					IsEnabled = false,
					HorizontalAlignment = HorizontalAlignment.Left,
					Width = 60,
				};
				g1.Children.Add(w);
				Grid.SetRow(w, 2);
				Grid.SetColumn(w, 3);
			}

			{
				var w = edt_b_gesamt = new DimUpDown()
				{
					Dimension = "mm",
					IsEnabled = false,
					HorizontalAlignment = HorizontalAlignment.Left,
					Width = 60,
				};
				g1.Children.Add(w);
				Grid.SetRow(w, 2);
				Grid.SetColumn(w, 5);
			}

			{
				var w = new LabelEx()
				{
					Content = "Höhe",
					HorizontalAlignment = HorizontalAlignment.Left,
				};
				g1.Children.Add(w);
				Grid.SetRow(w, 4);
				Grid.SetColumn(w, 1);
			}

			{
				var w = edt_h_berippt = new DimUpDown()
				{
					Dimension = "mm",
					IsEnabled = false,
					HorizontalAlignment = HorizontalAlignment.Left,
					Width = 60,
				};
				g1.Children.Add(w);
				Grid.SetRow(w, 4);
				Grid.SetColumn(w, 3);
			}

			{
				var w = edt_h_gesamt = new DimUpDown()
				{
					Dimension = "mm",
					IsEnabled = false,
					HorizontalAlignment = HorizontalAlignment.Left,
					Width = 60,
				};
				g1.Children.Add(w);
				Grid.SetRow(w, 4);
				Grid.SetColumn(w, 5);
			}

			{
				var w = new LabelEx()
				{
					Content = "Tiefe",
					HorizontalAlignment = HorizontalAlignment.Left,
				};
				g1.Children.Add(w);
				Grid.SetRow(w, 6);
				Grid.SetColumn(w, 1);
			}

			{
				var w = edt_t_berippt = new DimUpDown()
				{
					Dimension = "mm",
					IsEnabled = false,
					HorizontalAlignment = HorizontalAlignment.Left,
					Width = 60,
					FormatString = "0",
				};
				g1.Children.Add(w);
				Grid.SetRow(w, 6);
				Grid.SetColumn(w, 3);
			}

			{
				var w = edt_t_gesamt = new DimUpDown()
				{
					Dimension = "mm",
					IsEnabled = false,
					HorizontalAlignment = HorizontalAlignment.Left,
					Width = 60,
				};
				g1.Children.Add(w);
				Grid.SetRow(w, 6);
				Grid.SetColumn(w, 5);
			}

			{
				var w = new LabelEx()
				{
					Content = "Rahmen (L,R,O,U)",
					HorizontalAlignment = HorizontalAlignment.Left,
				};
				g1.Children.Add(w);
				Grid.SetRow(w, 8);
				Grid.SetColumn(w, 0);
				Grid.SetColumnSpan(w, 2);
			}

			{
				var w = edt_rahmen = new TextBoxEx()
				{
					IsEnabled = false,
					HorizontalAlignment = HorizontalAlignment.Stretch,
				};
				g1.Children.Add(w);
				Grid.SetRow(w, 8);
				Grid.SetColumn(w, 3);
				Grid.SetColumnSpan(w, 3);
			}

			edt_med_konz = new DimUpDown()
			{
				Width = 38,
				Dimension = "%",
				FormatString = "0",
				HorizontalAlignment = HorizontalAlignment.Stretch,
			};
			// Concentration edits go to med_ValueChanged, which is wired here separately from the
			// any_ValueChanged hookup at the end.
			edt_med_konz.ValueChanged += med_ValueChanged;
			pnl_med_konz.Children.Add(edt_med_konz);

			var dim_label1 = new DimensionLabel()
			{
				Target = edt_med_konz,
				HorizontalAlignment = HorizontalAlignment.Left,
				VerticalAlignment = VerticalAlignment.Top,
			};
			pnl_med_konz.Children.Add(dim_label1);

			// Read-only, so the protection temperature is only shown.
			edt_med_schutz = new DimUpDown()
			{
				Width = 42,
				Dimension = "°C",
				FormatString = "0",
				IsReadOnly = true,
				HorizontalAlignment = HorizontalAlignment.Stretch,
			};

			pnl_med_konz.Children.Add(edt_med_schutz);
			var dim_label2 = new DimensionLabel()
			{
				Target = edt_med_schutz,
				HorizontalAlignment = HorizontalAlignment.Left,
				VerticalAlignment = VerticalAlignment.Top,
			};
			pnl_med_konz.Children.Add(dim_label2);

			// A star column lets the combo take the free width, and two auto columns hold the
			// buttons.
			grd_betr.AddCol_Star();
			grd_betr.AddCol_Auto(2);
			this.cmb_betrp = new ComboBoxEx();
			grd_betr.Children.Add(this.cmb_betrp);
			Grid.SetColumn(this.cmb_betrp, 0);
			this.btn_betrp_add = new ButtonEx();
			this.btn_betrp_add.Width = 17;
			this.btn_betrp_add.Content = "+";
			grd_betr.Children.Add(this.btn_betrp_add);
			Grid.SetColumn(this.btn_betrp_add, 1);
			this.btn_betrp_edit = new ButtonEx();
			this.btn_betrp_edit.Width = 17;
			this.btn_betrp_edit.Content = "…";
			grd_betr.Children.Add(this.btn_betrp_edit);
			Grid.SetColumn(this.btn_betrp_edit, 2);
			// The result grid starts hidden.
			show_results(false);

			// Medi.
			foreach (var el in ts_wt_main.l_medium)
			{
				cmb_med_typ.Items.Add(new ComboBoxItem()
				{
					Content = el.name,
					Tag = el,
				});
			}

			// Rippeninformationen aus den DB in das Control übernehmen 
			foreach (mat.to_material m in ts_wt_main.l_material)
			{
				// Only materials flagged for fins are offered.
				if (m.use_fin == true)
				{
					cmb_lam_mat.Items.Add(new ComboBoxItem()
					{
						Content = m.name,
						Tag = m,
					});
				}
			}

			foreach (Clr.to_kernrohr rr in ts_wt_main.l_kernrohr)
			{
				// Non-experimental tubes are always listed; experimental ones only when the user
				// is allowed and the settings show them.
				if ((ts_wt_main.sachbearbeiter.allow_experimental && ts_wt_main.settings.show_experimental) || !rr.experimental)
				{
					add_rohr_entry(rr);
				}
			}
			// This closing entry has no Tag, unlike the tube entries above.
			cmb_rohr.Items.Add(new ComboBoxItem()
			{
				Content = cmb_rohr.ComboBoxItem_Content("* Sonderform", "??"),
			});

			string s_lam_abst;
			// Precedence for the fin-thickness list: calculation options, then the global setting,
			// then "0.12; 0.18".
			if (!string.IsNullOrWhiteSpace(ts_wt_main.wt_calc_options.s_lam_abst_vorgabe))
			{
				s_lam_abst = ts_wt_main.wt_calc_options.s_lam_abst_vorgabe;
			}
			else if (!string.IsNullOrWhiteSpace(ts_wt_main.s_lam_abst_global))
			{
				s_lam_abst = ts_wt_main.s_lam_abst_global;
			}
			else
			{
				s_lam_abst = "0.12; 0.18";
			}
			var il_lam_abst = s_lam_abst.Split(';');

			cmb_lam_staerke.Items.Clear();
			foreach (var d in il_lam_abst)
			{
				// Each ';'-separated part is parsed and stored in the Tag as that many
				// millimetres; the label uses "0.##".
				var dx = tls.s2r(d);
				cmb_lam_staerke.Items.Add(new ComboBoxItem()
				{
					Content = tls.format_print(dx, "0.##"),
					Tag = dx * Dim.mm,
				});
			}

			btn_edt_baugr.Click += btn_baugr_Click;

			// Clears every numeric up-down so the first data load starts from zero.
			WPFtools.step_controls(this, (DependencyObject c) =>
			{
				if (c is DimUpDown udn)
				{
					udn.Value = 0;
				}
				else if (c is DoubleUpDownEx dud)
				{
					dud.Value = 0;
				}
				else if (c is IntUpDownEx iud)
				{
					iud.Value = 0;
				}
			});

			// The round trip writes a fresh input object, reads it back, lets modify_data adjust
			// it and writes it again, so the controls show the adjusted defaults.
			var inp_dat = new to_kuehler_input_tw2();

			set_data(inp_dat);
			get_data(ref inp_dat);
			modify_data(inp_dat);
			set_data(inp_dat);

			// Hooked only now, so none of the changes above reached any_ValueChanged.
			WPFtools.step_controls(this, (DependencyObject c) =>
			{
				if (c is DimUpDown udn)
				{
					udn.ValueChanged += any_ValueChanged;
				}
			});

			update();
			// The startup round trip is not kept as a first or backup input.
			first_input = null;
			backup_input = null;
			// Set last, after all setup and the first update.
			started = true;
		}

		bool started = false;

		public void show_results(bool show)
		{
			grid_2.Visibility = show
				? Visibility.Visible
				: Visibility.Collapsed;
			// Both calculate buttons are hidden in either mode.
			btn_calc.Visibility = Visibility.Collapsed;
			btn_calc_trocken.Visibility = Visibility.Collapsed;
			if (show)
			{
				grid.Background = new SolidColorBrush(ts_wt_main.settings.clr_result);
				// In result mode every UIElement is disabled; hiding the results later does not
				// re-enable them.
				WPFtools.step_controls(this, c =>
				{
					if (c is UIElement uic)
					{
						uic.IsEnabled = false;
					}
				});
			}

			// Re-enables each element step_out_logical visits starting from btn_price_details,
			// returning false each time. The elements enclosing the button must be enabled too, or
			// it stays unusable while the rest is disabled.
			WPFtools.step_out_logical(btn_price_details, c =>
			{
				if (c is UIElement uic)
				{
					uic.IsEnabled = true;
				}
				return false;
			});
		}

		/// <summary>
		/// Exposes the control itself.
		/// </summary>
		public Control self { get { return this; } }

	}
}
