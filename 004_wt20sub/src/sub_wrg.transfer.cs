/*
 * Moves sub_wrg's element layout and values into and out of to_wrg_schema and to_wrg_data, and
 * shows debug views of the element variables. Saving writes each persistent element as kind,
 * content and source links to a JSON list, with each link stored as a flat position from
 * head.index. Loading rebuilds the elements in two passes: it first creates them all, then
 * resolves links through head.at, so a link may point to an element later in the list. The
 * get_betrp, set_var and get_vars methods address variables as "name.key" by element_select_name,
 * while get_vars_ex and the wrg-level carry-over key by el.id.
 */
using ns_tools;
using ns_clarion;
using ns_wpf_ex;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using System;
using System.Data.Odbc;
using Microsoft.Win32;
using SVGImage.SVG;
using System.Linq;
using ns_mat_classes;
using System.Linq.Expressions;
using fastJSON;
using static ns_mat_classes.ts_mat_functions;
using MPFitLib;

namespace ns_wt20
{
	public partial class sub_wrg : UserControl, ti_transfer_data<to_wrg_schema>, ti_transfer_data<to_wrg_data>, ti_subcontrol, ti_radio_scope, ti_position
	{
		/// <summary>
		/// Opens a modal tree of the elements, sorted by select name ignoring case. Under each
		/// element it lists its variables, filtered to one level unless level is all.
		/// </summary>
		public void show_var_tree(tq_expand_level level)
		{
			WindowEx wnd = new WindowEx();
			wnd.CloseOnEsc = true;
			GridEx grd = new GridEx();
			wnd.Content = grd;

			TreeViewEx tv = new TreeViewEx();
			grd.Children.Add(tv);


			foreach (var el in l_element.as_sorted_list((x, y) => string.Compare(x.element_select_name() , y.element_select_name() , StringComparison.InvariantCultureIgnoreCase)))
			{
				var vars = el.get_vars();
				if (vars.d_var.IsNullOrEmpty()) continue;

				var it_con = new TreeViewItem();
				it_con.Header = el.element_select_name();
				tv.Items.Add(it_con);

				foreach (var xx in vars.d_var)
				{
					if (level != tq_expand_level.all && xx.Value.level != level) continue;

					// A trailing " +" marks a variable that has a setter.
					string text = "  " + xx.Value.description + " (" + xx.Key + " / " + xx.Value.level + ")" + (xx.Value.set_dim == null && xx.Value.set_string == null ? "" : " +") + ": ";

					// A getter that throws is shown as " ???" so one bad variable does not break
					// the whole view.
					try
					{
						text += xx.Value.get_string("", "");
					}
					catch
					{
						text += " ???";
					}

					var it_var = new TreeViewItem();
					
					// The color stays red for any level not handled by the switch.
					System.Windows.Media.Brush col = System.Windows.Media.Brushes.Red;
					switch (xx.Value.level)
					{
						case tq_expand_level.error: col = System.Windows.Media.Brushes.Red; break;
						case tq_expand_level.all: col = System.Windows.Media.Brushes.Red; break;
						case tq_expand_level.none: col = System.Windows.Media.Brushes.LightPink; break;
						case tq_expand_level.global: col = System.Windows.Media.Brushes.LightCyan; break;
						case tq_expand_level.wrg: col = System.Windows.Media.Brushes.LightGoldenrodYellow; break;
						case tq_expand_level.betrp_set: col = System.Windows.Media.Brushes.LightYellow; break;
						case tq_expand_level.betrp: col = System.Windows.Media.Brushes.LightGray; break;
						case tq_expand_level.schema: col = System.Windows.Media.Brushes.LightGreen; break;
					}

					it_var.Header = new TextBlock() { Text = text , Background = col };

					it_con.Items.Add(it_var);
				}
			}

			wnd.ShowModal();

		}

		void show_var(tq_expand_level level)
		{
			show_var_tree(level);
		}

		private void var_schema_ui_click(object sender , RoutedEventArgs e)
		{
			show_var(tq_expand_level.all);
		}

		/// <summary>
		/// Keys must have the form "elementid.varkey". An unknown element id throws from the
		/// dictionary indexer, while an unknown variable key breaks into an attached debugger and
		/// is then skipped.
		/// </summary>
		public void show_l_value(Dictionary<string , object> l_value)
		{
			if (l_value == null) return;

			Dictionary<string , to_expand_dict> d_vars = get_vars_ex();

			List<string> l_msg = new List<string>();
			foreach (var x in l_value)
			{
				string[] a_id = x.Key.split(".");

				string s_value = "";

				var vars = d_vars[a_id[0]];
				if (!vars.d_var.ContainsKey(a_id[1]))
				{
					if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
					continue;
				}

				var var_ex = vars.d_var[a_id[1]];
				var new_val = x.Value;

				// A string variable's value is cast directly. A Dim value is converted into the
				// variable's unit, formatted, and given the unit suffix.
				if (var_ex.get_dim == null)
				{
					s_value = (string)new_val;
				}
				else
				{
					s_value = Convert.ToDouble(((Dim)new_val).undim(var_ex.dim)).format_print(var_ex.format) + var_ex.dim.attach_dim();
				}

				string msg = "  " + x.Key + " " + x.Value.ToString() + " => " + s_value;
				l_msg.Add(msg);
			}
			string.Join("\r\n" , l_msg).msg_box();
		}

		private void var_betrp_set_click(object sender , RoutedEventArgs e)
		{
			if (current_betrp_set == null) return;
			show_l_value(current_betrp_set.l_value);
		}

		private void var_betrp_click(object sender , RoutedEventArgs e)
		{
			if (current_betrp == null) return;
			show_l_value(current_betrp.l_value);
		}



		#region "Transfer"

		/// <summary>
		/// Starts from the schema backup taken in set_data and overwrites only the image offset
		/// from the current margin.
		/// </summary>
		public void get_data(ref to_wrg_schema schema)
		{
			schema.copy_from(schema_bak);

			if (img != null)
			{
				schema.svg_x = img.Margin.Left;
				schema.svg_y = img.Margin.Top;
				schema.svg_scale = schema_bak.svg_scale;
				schema.svg_content = schema_bak.svg_content;
			}

			List<Dictionary<string , object>> l_data = new List<Dictionary<string , object>>();

			// Moves non-persistent elements to the end and keeps their order. As a result, the
			// flat positions written for persistent elements match the positions head.at sees
			// after set_data recreates only the persistent ones.
			var l_x_ele = l_element.Where(e => !e.persistent).ToList();
			l_element.RemoveAll(e => !e.persistent);
			l_element.AddRange(l_x_ele);

			foreach (var el in l_element)
			{
				if (!el.persistent) continue;

				var d = new Dictionary<string , object>();
				l_data.Add(d);
				d[en_kind] = d_element_id[el.GetType()];
				d[en_content] = el.as_dict();
				get_data_connection(el, d);

				if (el is to_element_bypass_pwt el_bypass)
				{
					if (el_bypass.wt_element != null)
					{
						int idx = head.index(el_bypass.wt_element);
						d.set_dict(en_wt_idx, idx);
					}
				}

				// The extra_ of a split element has no entry of its own, so its links are nested
				// under en_extra.
				if (el is to_element_split_ el_split)
				{
					Dictionary<string , object> d_extra = new Dictionary<string , object>();
					get_data_connection(el_split.extra_ , d_extra);
					d[en_extra] = d_extra;
				}

			}

			schema.layout_json = JSON.ToJSON(l_data);
		}

		/// <summary>
		/// Only links that are set get written, and an absent key means no link. A target not found
		/// in l_element is written as -1.
		/// </summary>
		private void get_data_connection(to_element_ e , Dictionary<string , object> d)
		{
			if (e.src_med_spec != null)
			{
				int idx = head.index(e.src_med_spec);
				d.set_dict(en_src_med_spec, idx);
			}

			if (e.src_xluft != null)
			{
				int idx = head.index(e.src_xluft);
				d.set_dict(en_src_luft, idx);
			}

			if (e.src_xmed != null)
			{
				int idx = head.index(e.src_xmed);
				d.set_dict(en_src_med, idx);
			}

			if (e.src_luft_masstrom != null)
			{
				int idx = head.index(e.src_luft_masstrom);
				d.set_dict(en_src_luft_masstrom, idx);
			}

			if (e.src_med_masstrom != null)
			{
				int idx = head.index(e.src_med_masstrom);
				d.set_dict(en_src_med_masstrom, idx);
			}
		}

		/// <summary>
		/// Before clearing, takes a snapshot of the current elements' variables so that wrg-level
		/// values can be carried over to the rebuilt elements.
		/// </summary>
		public void set_data(to_wrg_schema schema)
		{
			//save level=wrg
			Dictionary<string , to_expand_dict> d_vars_wrg = new Dictionary<string , to_expand_dict>();
			if (!l_element.IsNullOrEmpty())
			{
				foreach (var el in l_element)
				{
					d_vars_wrg[el.id] = el.get_vars();
				}
			}

			schema_bak = schema.clone();
			backup_schema_json = JSON.ToJSON(schema_bak.as_dict());

			set_img();

			l_element.Clear();
			grd_obj.Children.Clear();

			if (!schema.layout_json.IsNullOrWhiteSpace())
			{
				var layout = JSON.Parse(schema.layout_json);

				if (layout is List<object> l)
				{
					foreach (var x in l)
					{
						if (!(x is Dictionary<string , object> d)) continue;

						// The kind string selects a factory. A kind that is not registered throws.
						var el = d_reg_element[d[en_kind] as string]();
						l_element.Add(el);
						el.head = head;
						el.create_control();
						var con = d[en_content] as Dictionary<string , object>;
						el.extract_dict(con);
						grd_obj.Children.Add(el.grd);
					}


					// Second pass: i follows head.index numbering by counting one per element plus
					// one more for a split's extra_, so links can be resolved to any element
					// created above.
					int i = 0;
					foreach (var x in l)
					{
						if (!(x is Dictionary<string , object> d)) continue;

						var el = head.at(i);
						set_data_connection(el, d);

						if (el is to_element_bypass_pwt el_bypass)
						{
							int idx = 0;
							// The bypass element's heat exchanger link is resolved here as well. A
							// target that is not a to_element_wt leaves it null.
							if (d.try_get_dict(en_wt_idx , ref idx))
							{
								el_bypass.wt_element = head.at(idx) as to_element_wt;
							}
						}
						++i;

						if (el is to_element_split_ el_split)
						{
							if (d.ContainsKey(en_extra))
							{
								Dictionary<string , object> d_extra = d[en_extra] as Dictionary<string , object>;
								set_data_connection(el_split.extra_ , d_extra);
							}
							++i;
						}
					}
				}
			}


			add_main_element();

			//restore level=wrg
			Dictionary<string , to_expand_dict> d_vars_wrg_new = new Dictionary<string , to_expand_dict>();
			foreach (var el in l_element)
			{
				d_vars_wrg_new[el.id] = el.get_vars();
			}
			// Carries over only variables that were at wrg level, matched by element id and
			// variable key. Pairs where the old variable has no matching getter, or the new one
			// has no setter, are skipped.
			foreach(var ex in d_vars_wrg)
			{
				if (!d_vars_wrg_new.ContainsKey(ex.Key))
				{
					ts_tools.nop();
					continue;
				}
				var new_vars = d_vars_wrg_new[ex.Key];
				foreach (var x in ex.Value.d_var)
				{
					if (!new_vars.d_var.ContainsKey(x.Key))
					{
						ts_tools.nop();
						continue;
					}

					var old_var = x.Value;
					if (old_var.level != tq_expand_level.wrg) continue;
					var new_var = new_vars.d_var[x.Key];
					if (new_var.set_dim != null)
					{
						if (old_var.get_dim == null)
						{
							ts_tools.nop();
							continue;
						}
						Dim dim = old_var.get_dim();
						new_var.set_dim(dim);
					}
					else if (new_var.set_string != null)
					{
						if (old_var.get_string == null)
						{
							ts_tools.nop();
							continue;
						}
						string s = old_var.get_string("" , "");
						new_var.set_string(s);
					}
				}
			}
		}

		/// <summary>
		/// dat_id is reused across the lookups. Each link is assigned only when its key is present,
		/// so links that are not stored stay as the element was created.
		/// </summary>
		private void set_data_connection(to_element_ e , Dictionary<string , object> d)
		{
			//datalink
			int dat_id = 0;

			if (d.try_get_dict(en_src_med_spec , ref dat_id))
			{
				e.src_med_spec = head.at(dat_id);
			}

			if (d.try_get_dict(en_src_luft , ref dat_id))
			{
				e.src_xluft = head.at(dat_id) ;
			}

			if (d.try_get_dict(en_src_med , ref dat_id))
			{
				e.src_xmed = head.at(dat_id) ;
			}

			if (d.try_get_dict(en_src_luft_masstrom , ref dat_id))
			{
				e.src_luft_masstrom = head.at(dat_id);
			}

			if (d.try_get_dict(en_src_med_masstrom , ref dat_id))
			{
				e.src_med_masstrom = head.at(dat_id);
			}
		}

		/// <summary>
		/// Stores each element's data by el.id. It then takes a snapshot of the writable
		/// betrp-level variables into the current operating point before saving the schema, header
		/// and operating point sets.
		/// </summary>
		public void get_data(ref to_wrg_data data)
		{
			data.d_element_data = new Dictionary<string , object>();
			foreach (var el in l_element)
			{
				data.d_element_data[el.id] = el.as_dict_data();
			}

			if (current_betrp != null)
			{
				var l_header = get_vars(true , tq_expand_level.betrp);
				current_betrp.l_value = get_betrp(l_header);
			}

			get_data(ref data.schema);
			data.header = default_header;

			data.l_betrp_set = l_betrp_set;
			var d_vars = get_vars_ex();
			data.implant_xfer(d_vars);

			var d = data.as_dict(d_vars);

		}

		/// <summary>
		/// The schema goes first so that the elements exist before extract_xfer and per-element
		/// data are applied. d_element_data must contain every element id, or the indexer throws.
		/// </summary>
		public void set_data(to_wrg_data data)
		{
			set_data(data.schema);
			default_header = data.header;

			var d_vars = get_vars_ex();
			data.extract_xfer(d_vars);
			l_betrp_set = data.l_betrp_set;

			if (data.d_element_data != null)
			{
				foreach (var el in l_element)
				{
					var d = data.d_element_data[el.id] as Dictionary<string , object>;
					el.extract_dict_data(d);
				}
			}

			if (cmb_set != null)
			{
				refresh_betrp_set();
				if (!l_betrp_set.IsNullOrEmpty())
				{
					cmb_set.SelectedIndex = 0;
				}
			}
		}

		/// <summary>
		/// A header that is not "name.key", or names an element or variable that does not exist,
		/// still gets an entry with a null value. A variable with no Dim getter yields its string.
		/// </summary>
		public Dictionary<string , object> get_betrp(List<string> l_header)
		{
			Dictionary<string , object> d = new Dictionary<string , object>();

			foreach (var header in l_header)
			{
				object o = null;

				var a_id = header.Split('.');
				if (a_id.Length == 2)
				{
					var el = l_element.FirstOrDefault(e => e.element_select_name() == a_id[0]);
					if (el != null)
					{
						string key = a_id[1];
						var exp = el.get_vars();
						if (exp.d_var.ContainsKey(key))
						{
							var var_dim = exp.d_var[key];
							if (var_dim.get_dim == null)
							{
								o = var_dim.get_string("" , "");
							}
							else
							{
								o = var_dim.get_dim();
							}
						}
					}
				}

				d[header] = o;

			}

			return d;
		}

		public void set_betrp(Dictionary<string , object> l_value)
		{
			foreach (var x in l_value)
			{
				set_var(x.Key , x.Value);
			}
		}

		/// <summary>
		/// val must match the variable's type, because a string or Dim cast is applied. Unknown
		/// names and variables without a setter are ignored.
		/// </summary>
		private void set_var(string name , object val)
		{
			var a_id = name.Split('.');
			if (a_id.Length == 2)
			{
				var el = l_element.FirstOrDefault(e => e.element_select_name() == a_id[0]);
				if (el != null)
				{
					string key = a_id[1];
					var exp = el.get_vars();
					if (exp.d_var.ContainsKey(key))
					{
						var var_dim = exp.d_var[key];
						if (var_dim.get_dim == null)
						{
							if (var_dim.set_string != null)
								var_dim.set_string((string)val);
						}
						else
						{
							if (var_dim.set_dim != null)
								var_dim.set_dim((Dim)val);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns a value only for variables that have a setter, and null otherwise.
		/// </summary>
		private object get_var(string name)
		{
			var a_id = name.Split('.');
			if (a_id.Length == 2)
			{
				var el = l_element.FirstOrDefault(e => e.element_select_name() == a_id[0]);
				if (el != null)
				{
					string key = a_id[1];
					var exp = el.get_vars();
					if (exp.d_var.ContainsKey(key))
					{
						var var_dim = exp.d_var[key];
						if (var_dim.get_dim == null)
						{
							if (var_dim.set_string != null)
								return var_dim.get_string("" , "");
						}
						else
						{
							if (var_dim.set_dim != null)
								return var_dim.get_dim();
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// With writable true, variables lacking both setters are skipped. With writable false,
		/// every variable at the level is listed.
		/// </summary>
		public List<string> get_vars(bool writable , tq_expand_level level)
		{
			List<string> l_header = new List<string>();
			foreach (var el in l_element)
			{
				var ex = el.get_vars();
				if (ex.d_var.IsNullOrEmpty()) continue;

				string prefix = el.element_select_name() + ".";
				foreach (var x in ex.d_var)
				{
					if (level != tq_expand_level.all && x.Value.level != level) continue;

					if (!(writable && (x.Value.set_string == null) && (x.Value.set_dim == null)))
					{
						l_header.Add(prefix + x.Key);
					}
				}
			}
			return l_header;
		}

		/// <summary>
		/// Keyed by el.id, unlike get_vars, which prefixes with element_select_name.
		/// </summary>
		public Dictionary<string , to_expand_dict> get_vars_ex()
		{
			Dictionary<string , to_expand_dict> d_vars = new Dictionary<string , to_expand_dict>();
			foreach (var el in l_element)
			{
				d_vars[el.id] = el.get_vars();
			}
			return d_vars;
		}

		#endregion

		#region "Layout"

		/// <summary>
		/// Builds the layout in code, and _contentLoaded makes repeated calls do nothing. The
		/// image, object, decoration and button layers share one grid cell, with later ones drawn
		/// on top.
		/// </summary>
		public void InitializeComponent()
		{
			if (_contentLoaded) return;
			_contentLoaded = true;

			PreviewKeyDown += wnd_PreviewKeyDown;
			PreviewMouseDown += wnd_PreviewMouseDown;
			PreviewMouseMove += wnd_PreviewMouseMove;
			MouseDown += wnd_MouseDown;

			Grid grd_main = new Grid();
			grd_main.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
			grd_main.RowDefinitions.Add(new RowDefinition());

			grd_menu = new Grid();
			Grid.SetRow(grd_menu , 0);
			grd_main.Children.Add(grd_menu);

			grd_content = new Grid();
			Grid.SetRow(grd_content , 1);
			grd_main.Children.Add(grd_content);

			grd_img = new GridEx();
			grd_content.Children.Add(grd_img);

			grd_obj = new GridEx();
			grd_content.Children.Add(grd_obj);

			grd_deco = new GridEx();
			grd_content.Children.Add(grd_deco);

			pnl_btn = new StackPanelEx();
			grd_content.Children.Add(pnl_btn);

			Content = grd_main;
		}

		#endregion

	}
}
