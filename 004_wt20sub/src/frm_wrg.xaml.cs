/*
 * Implements a diagram editor for heat exchangers: boxes are placed on `grd_obj`, and lines on
 * `grd_line` run through small draggable dots on `grd_dot`. Every element's position is its
 * top-left `Margin`, so dragging, snapping line ends to a box's connect points and saving all read
 * and write `Margin.Left`/`Margin.Top`. Mouse handlers share the static `act`, `start`, `delta`,
 * `active` and `release` across one press-move-release cycle, and each `refresh` rebuilds the line
 * canvases from the dot positions. The calculate button turns boxes and lines into `to_wt_connect`
 * nodes and iterates temperatures and coolant flow around each closed medium loop.
 * `as_dict`/`extract_dict` convert the layout to and from nested dictionaries: box ids first, then
 * lines that refer to those ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ns_tools;
using ns_wpf_ex;
using ns_wpf_db;

namespace ns_wt20
{
	/// <summary>
	/// Interaktionslogik für frm_wrg.xaml
	/// </summary>
	public partial class frm_wrg : WindowEx, ti_ini_dict
	{
		/// <summary>
		/// Shared outline pen for the yellow connect-point markers drawn in `to_box.OnRender`.
		/// </summary>
		static public readonly Pen pen_black_1 = new Pen(Brushes.Black, 1);

		/// <summary>
		/// Maps a box type key to a factory. The key is stored as `type` in saved data, so
		/// `extract_dict` can only rebuild the types listed here. "demo" and "framed" build plain
		/// `to_box`; "WT" builds `to_box_wt`.
		/// </summary>
		static public Dictionary<string, Func<to_box>> l_register_box = new Dictionary<string, Func<to_box>>
		{
			{ "demo", () => { var ret = ts_tools.create_object<to_box>(); ret.Background = Brushes.Gold; ret.GridLinesVisibility = GridEx.GridLinesVisibilityEnum.All; return ret; } },
			{ "framed", () => { var ret = ts_tools.create_object<to_box>(); ret.Background = Brushes.AliceBlue; ret.GridLinesVisibility = GridEx.GridLinesVisibilityEnum.All; var child = new Grid { Margin = new Thickness(4), Background = Brushes.Yellow }; ret.Children.Add(child); return ret; } },
			{ "WT", () => { var ret = ts_tools.create_object<to_box_wt>(); return ret; } },
		};

		/// <summary>
		/// Returns null only for a null or empty type. A key missing from `l_register_box` makes
		/// the dictionary indexer throw `KeyNotFoundException`.
		/// </summary>
		static public to_box create_box(string type)
		{
			if (ts_tools.IsNullOrEmpty(type))
				return null;

			var box = l_register_box[type]();
			// Left/top alignment makes the `Margin` act as absolute coordinates inside the grid.
			box.HorizontalAlignment = HorizontalAlignment.Left;
			box.VerticalAlignment = VerticalAlignment.Top;
			// Stored so that `as_dict` writes back the same registry key.
			box.type = type;
			return box;
		}

		/// <summary>
		/// Base diagram box. It is a grid with a list of connect points that line ends snap to, and
		/// it serializes its type, id and placement.
		/// </summary>
		public class to_box : GridEx, ti_object, ti_ini_dict
		{
			public string type;
			public int id; // just for INI
			/// <summary>
			/// Each function returns a connect point in box-local coordinates, or null. The list
			/// index is what `tr_connect.connect_index` stores, so null entries still count toward
			/// the index in `step_connect`.
			/// </summary>
			public List<Func<to_box, Point?>> l_connect_pos = new List<Func<to_box, Point?>>();
			/// <summary>
			/// When false, `OnRender` skips drawing the connect markers.
			/// </summary>
			public bool show_connect = true;

			// content persistent
			public object content = null;

			/// <summary>
			/// Indices follow the order of the `Add` calls: 0 center, 1 top middle, 2 bottom
			/// middle, 3 left middle, 4 right middle, then the inset points below. Saved lines and
			/// `std_setup` refer to these indices, so reordering or inserting entries changes which
			/// point every stored connection uses.
			/// </summary>
			public virtual void init()
			{
				// order does matter
				l_connect_pos.Add(self => new Point(self.ActualWidth * 0.5, self.ActualHeight * 0.5));
				l_connect_pos.Add(self => new Point(self.ActualWidth * 0.5, 0));
				l_connect_pos.Add(self => new Point(self.ActualWidth * 0.5, self.ActualHeight));
				l_connect_pos.Add(self => new Point(0, self.ActualHeight * 0.5));
				l_connect_pos.Add(self => new Point(self.ActualWidth, self.ActualHeight * 0.5));

				// Indices 5–8: points on the top and bottom edges, 10 px in from the left or right
				// corner.
				l_connect_pos.Add(self => new Point(10, 0));
				l_connect_pos.Add(self => new Point(self.ActualWidth - 10, 0));
				l_connect_pos.Add(self => new Point(10, self.ActualHeight));
				l_connect_pos.Add(self => new Point(self.ActualWidth - 10, self.ActualHeight));

				// Indices 9–12: points on the left and right edges, 10 px in from the top or
				// bottom corner. For example, index 11 on a box 75 high is at (`ActualWidth`, 10).
				l_connect_pos.Add(self => new Point(0, 10));
				l_connect_pos.Add(self => new Point(0, self.ActualHeight - 10));
				l_connect_pos.Add(self => new Point(self.ActualWidth, 10));
				l_connect_pos.Add(self => new Point(self.ActualWidth, self.ActualHeight - 10));
			}

			public virtual void edit()
			{
			}

			/// <summary>
			/// Draws each non-null connect point as a circle of radius 2 on top of the grid
			/// content. Points are evaluated against the current `ActualWidth`/`ActualHeight`, so
			/// they follow resizing.
			/// </summary>
			protected override void OnRender(DrawingContext dc)
			{
				base.OnRender(dc);

				if (show_connect)
				{
					if (ts_tools.IsNullOrEmpty(l_connect_pos))
					{
					}
					else
					{
						foreach (var connect_pos in l_connect_pos)
						{
							if (connect_pos?.Invoke(this) is Point pos)
							{
								dc.DrawEllipse(Brushes.Yellow, pen_black_1, pos, 2, 2);
							}
						}
					}
				}
			}

			/// <summary>
			/// Dictionary keys for serialization. `en_type` is public because
			/// `frm_wrg.extract_dict` checks for the "type" key before creating a box.
			/// </summary>
			public const string en_type = nameof(type);
			const string en_id = nameof(id);
			const string en_X = "X";
			const string en_Y = "Y";
			const string en_W = "W";
			const string en_H = "H";
			const string en_content = nameof(content);

			// ##################################################################################
			// serialization code

			public virtual Dictionary<string, object> as_dict()
			{
				// Position comes from the margin (top-left corner). Size comes from the rendered
				// `ActualWidth`/`ActualHeight`; on load these become the explicit
				// `Width`/`Height`.
				var res = new Dictionary<string, object>();
				res.set_dict(en_type, type);
				res.set_dict(en_id, id);
				res.set_dict(en_X, this.Margin.Left);
				res.set_dict(en_Y, this.Margin.Top);
				res.set_dict(en_W, this.ActualWidth);
				res.set_dict(en_H, this.ActualHeight);

				// Content is saved only when it can serialize itself; any other content object is
				// left out.
				if (content is ti_ini_dict inner)
				{
					res.set_dict(en_content, inner.as_dict());
				}

				return res;
			}

			public virtual void extract_dict(Dictionary<string, object> res)
			{
				res.try_get_dict(en_type, ref type);
				res.try_get_dict(en_id, ref id);

				// Placement and size are applied only when all four values are present. Otherwise
				// the box keeps the placement it was created with.
				double X = 0, Y = 0, W = 0, H = 0;
				if (
					res.try_get_dict(en_X, ref X) &&
					res.try_get_dict(en_Y, ref Y) &&
					res.try_get_dict(en_W, ref W) &&
					res.try_get_dict(en_H, ref H))
				{
					this.Margin = new Thickness(X, Y, 0, 0);
					this.Width = W;
					this.Height = H;
				}

				// Content is only filled into an object that already exists; no content object is
				// created here.
				if (content is ti_ini_dict inner)
				{
					var dict = new Dictionary<string, object>();
					if (res.try_get_dict(en_content, ref dict))
					{
						inner.extract_dict(dict);
					}
				}
			}
		}

		/// <summary>
		/// Heat-exchanger box. It holds two models of the same unit: `WT`/`RB` for the plain double
		/// calculation and `WT_dim`/`RB_dim` for the dimensioned calculation. `select_pos` fills
		/// all four, and `get_l_connect` rejects the box while any of them is null.
		/// </summary>
		public class to_box_wt : to_box
		{
			public to_tw_double.WT_Daten WT;
			public to_tw_double.Randbedingungen RB;

			public to_tw_dim.WT_Daten WT_dim;
			public to_tw_dim.Randbedingungen RB_dim;

			public TextBlock lbl_title;
			public TextBlock lbl_typ;
			public TextBlock lbl_med;
			public TextBlock lbl_luft;

			/// <summary>
			/// Adds a vertical stack of four labels on top of the base grid.
			/// </summary>
			public override void init()
			{
				base.init();

				Background = Brushes.AliceBlue;
				GridLinesVisibility = GridEx.GridLinesVisibilityEnum.All;

				StackPanel sp = new StackPanel();
				sp.Orientation = Orientation.Vertical;
				sp.Margin = new Thickness(4);
				sp.Background = Brushes.Orange;
				// Placeholder texts. `select_pos` replaces title and type; `to_wt_connect.refresh`
				// replaces the medium and air lines after a calculation.
				lbl_title = new TextBlock() { Text = "WT-Name" };
				sp.Children.Add(lbl_title);
				lbl_typ = new TextBlock() { Text = "WT-Typ" };
				sp.Children.Add(lbl_typ);
				lbl_med = new TextBlock() { Text = "Medium" };
				sp.Children.Add(lbl_med);
				lbl_luft = new TextBlock() { Text = "Luft" };
				sp.Children.Add(lbl_luft);
				this.Children.Add(sp);
			}

			/// <summary>
			/// Without dimensioned data, editing goes straight to position selection. Otherwise a
			/// data editor opens.
			/// </summary>
			public override void edit()
			{
				if (WT_dim == null || RB_dim == null)
				{
					frm_wrg.select_pos(this);
				}
				else
				{
					var dc_dim = new to_data_tw_dim { WT = WT_dim, RB = RB_dim };
					// The editor's import button picks a new position, then closes the editor with
					// Cancel so the edited copy is not taken over.
					ts_wpf_tools.edit<frm_wrg_data, to_data_tw_dim>(null, ref dc_dim, frm =>
					{
						frm.btn_import.Click += (s, e) =>
						{
							frm_wrg.select_pos(this);
							frm.ModalResult = ModalResult.Cancel;
							frm.Close();
						};
					});
				}
			}
		}

		/// <summary>
		/// Shows a modal tree of all operations and their wt4/wt4r positions. On OK, it loads the
		/// chosen position's data into `box`.
		/// </summary>
		public static void select_pos(to_box_wt box)
		{
			WindowEx frm = new WindowEx();
			frm.Title = "Auswahl einer Position";
			frm.Width = 400;
			frm.Height = 300;
			frm.PersistentNamePrefix = "frm_select_pos_wrg";
			frm.LocationPersistent = true;
			frm.CloseOnEsc = true;

			Grid grd = new Grid();
			frm.Content = grd;
			grd.Margin = new Thickness(5);
			grd.AddCol_Star();
			grd.AddRow_Star();
			grd.AddRow_Auto();
			var tree = new TreeViewEx();
			grd.Children.Add(tree);
			tree.HorizontalAlignment = HorizontalAlignment.Stretch;
			tree.VerticalAlignment = VerticalAlignment.Stretch;

			foreach (var i_vorgang_info in ts_wt_main.l_vorgang_info)
			{
				// Operations without a sub-object are shown as "?".
				var tree_vorgang = new TreeViewItem() { Tag = i_vorgang_info, Header = i_vorgang_info.sub?.name ?? "?" };
				tree.Items.Add(tree_vorgang);
				foreach (var i_position_info in i_vorgang_info.l_position_info)
				{
					var typ = i_position_info.position.type();
					// Only positions of these two types can be selected, so the cast to `sub_wt4`
					// below applies to them.
					if (typ == "wt4" || typ == "wt4r")
					{
						var tree_position = new TreeViewItem() { Tag = i_position_info, Header = i_position_info.position?.name ?? "?" };
						// A double-click on a position accepts it directly, as if "Übernehmen" had
						// been pressed.
						tree_position.MouseDoubleClick += (object s, MouseButtonEventArgs e) =>
						{
							frm.ModalResult = ModalResult.OK;
							frm.Close();
						};
						tree_vorgang.Items.Add(tree_position);
					}
				}

				tree_vorgang.IsExpanded = true;
			}

			StackPanel sp = new StackPanel();
			grd.Children.Add(sp);
			Grid.SetRow(sp, 1);
			sp.Margin = new Thickness(0, 5, 0, 0);
			sp.Orientation = Orientation.Horizontal;
			sp.HorizontalAlignment = HorizontalAlignment.Right;
			sp.Children.Add(new ButtonEx { Content = "Übernehmen", ModalResult = ModalResult.OK, Background = brush_OK });
			sp.Children.Add(new Spacer { MinWidth = 5 });
			sp.Children.Add(new ButtonEx { Content = "Zurück", ModalResult = ModalResult.Cancel, Background = brush_Cancel });

			var res = frm.ShowModal();
			switch (res)
			{
				case ModalResult.OK:
					{
						// If an operation node is selected instead of a position, the `Tag` check
						// fails and the box stays unchanged.
						if ((tree.SelectedItem as TreeViewItem)?.Tag is to_position_info pos_wt)
						{
							to_kuehler_input_tw2 inp = new to_kuehler_input_tw2();
							(pos_wt.i_sub.self as sub_wt4).get_data(ref inp);

							// Fresh objects are created before extraction, so data from an earlier
							// selection is fully replaced.
							box.WT = new to_tw_double.WT_Daten();
							box.RB = new to_tw_double.Randbedingungen();
							sub_wt4.extract_tw(inp, ref box.WT, ref box.RB);
							box.WT_dim = new to_tw_dim.WT_Daten();
							box.RB_dim = new to_tw_dim.Randbedingungen();
							sub_wt4.extract_tw_dim(inp, ref box.WT_dim, ref box.RB_dim);
							box.lbl_title.Text = pos_wt.position.name;
							// Shows the type string with " / " separators turned into spaces.
							box.lbl_typ.Text = inp.wt_typ_string().Replace(" / ", " ");
						}
					}
					break;
				case ModalResult.Abort:
					break;
			}
		}

		/// <summary>
		/// One end of a line: the attached box and the index of the connect point within that box's
		/// `l_connect_pos`. `id` is only used to resolve the box again after loading.
		/// </summary>
		public struct tr_connect : ti_ini_dict
		{
			public int id; // just for INI
			public to_box box; // reference
			public int connect_index; // connect pos of box where line is ending

			const string en_obj_id = nameof(id);
			const string en_conn_idx = "conn_idx";

			// ##################################################################################
			// serialization code

			public Dictionary<string, object> as_dict()
			{ 
				// An unattached end serializes as null. `frm_wrg.extract_dict` then finds no id
				// above 0 and leaves the end open.
				if (box == null)
					return null;

				var res = new Dictionary<string, object>();
				// Writes the box's `id`, which `frm_wrg.as_dict` numbers just before serializing
				// lines.
				res.set_dict(en_obj_id, box.id);
				res.set_dict(en_conn_idx, connect_index);
				return res;
			}

			/// <summary>
			/// Only restores the id and the index; `frm_wrg.extract_dict` looks up the box object
			/// afterward.
			/// </summary>
			public void extract_dict(Dictionary<string, object> res)
			{
				res.try_get_dict(en_obj_id, ref id);
				res.try_get_dict(en_conn_idx, ref connect_index);
			}
		}

		/// <summary>
		/// Saved as its integer value, so the member order must stay fixed for stored data.
		/// </summary>
		public enum tq_line
		{
			unknown,
			medium,
			luft,
		}

		/// <summary>
		/// A polyline between two optional box ends. `box_a` belongs to `l_dot[0]`, `box_b` to the
		/// last dot, and the arrowhead is drawn at the `box_b` end, which gives the flow direction
		/// used by `get_l_connect`.
		/// </summary>
		public class to_line : ti_ini_dict
		{
			tq_line _line_type; // private mutor in property

			public tr_connect box_a = new tr_connect { };
			public tr_connect box_b = new tr_connect { };

			/// <summary>
			/// `cv` is the canvas currently drawn for this line. `l_dot` holds the draggable dots.
			/// `l_pos` only carries loaded positions until `frm_wrg.extract_dict` turns them into
			/// dots.
			/// </summary>
			public Canvas cv = null;
			public List<Panel> l_dot = null;
			public List<Point> l_pos = null;
			public double line_width = 1;
			public Brush color = Brushes.Black;
			/// <summary>
			/// Setting the type also sets the look: medium gives width 1 in red, any other value
			/// gives width 3 in blue. A line whose type is never set keeps unknown, width 1 and
			/// black.
			/// </summary>
			public tq_line line_type
			{
				get => _line_type;
				set
				{
					_line_type = value;
					line_width = value == tq_line.medium ? 1 : 3;
					color = value == tq_line.medium ? Brushes.Red : Brushes.Blue;
				}
			}

			/// <summary>
			/// Arrowhead length along the last segment and half-width across it, in pixels.
			/// </summary>
			public double arrow_length = 9;
			public double arrow_width = 4;

			const string en_X = "X";
			const string en_Y = "Y";
			const string en_l_dot = "l_dot";

			const string en_obj_a = "box_a";
			const string en_obj_b = "box_b";
			const string en_line_type = "line_type";

			/// <summary>
			/// Set by `mark_lines` while the pointer is over the line; a marked line is drawn dark
			/// green.
			/// </summary>
			public bool mark = false;

			/// <summary>
			/// For a medium line between two WT boxes, this opens the medium editor. On OK, it
			/// copies coolant type, concentration and `med_fix` to every other box in the same
			/// closed medium loop.
			/// </summary>
			public void edit()
			{
				// only works with special boxes
				if (box_a.box is to_box_wt inner_a &&  box_b.box is to_box_wt inner_b)
				{
					if (line_type == tq_line.medium)
					{
						try
						{
							var frm = ts_wpf_tools.get_parent_form(inner_a) as frm_wrg;
							// Builds the connection graph first, so an incomplete diagram throws
							// here and is reported by the catch below.
							var l_connect = frm.get_l_connect(); 
							// Uses `inner_a` unless it has no dimensioned data, in which case
							// `inner_b` is used.
							var inner_anyway = (inner_a.WT_dim == null) ? inner_b : inner_a;
							var dc_dim = new to_data_tw_dim { WT = inner_anyway.WT_dim, RB = inner_anyway.RB_dim };
							var res = ts_wpf_tools.edit<frm_wrg_med, to_data_tw_dim>(null, ref dc_dim, null);

							if (res == ModalResult.OK)
							{
								// alle Boxen mit geschlossenem Lauf der Reihe nach bedienen
								Action<to_box_wt, to_box_wt> set = (tgt, src) =>
								{
									tgt.RB.Kühlmittel_Typ = src.RB.Kühlmittel_Typ; 
									tgt.RB.Konz = src.RB.Konz; 
									tgt.RB.med_fix = src.RB.med_fix; 
									tgt.RB_dim.Kühlmittel_Typ = src.RB_dim.Kühlmittel_Typ; 
									tgt.RB_dim.Konz = src.RB_dim.Konz; 
									tgt.RB_dim.med_fix = src.RB_dim.med_fix; 
								};
								// Walks `med_next` from the edited box until it comes back to it.
								// With boxes a→b→c→a and a edited, b and c receive a's settings.
								var first = l_connect.get_first(q => q.box == inner_anyway);
								for (var it = first.med_next; it != null && it != first; it = it.med_next)
								{
									set(it.box, first.box);
								}
							}
						}
						catch (Exception exc)
						{
							ts_ui_tools.exception_box(exc, "", false);
						}
					}
					else if (line_type == tq_line.luft)
					{
						// nothing to do
					}
				}
			}

			/// <summary>
			/// Saves each dot's center, the line type as an integer and both ends. Box ids must
			/// already be current, which `frm_wrg.as_dict` ensures.
			/// </summary>
			public Dictionary<string, object> as_dict()
			{
				var res = new Dictionary<string, object>();
				if (!l_dot.IsNullOrEmpty())
				{
					var l_res = new List<Dictionary<string, object>>();
					foreach (var item in l_dot)
					{
						// Centers are stored rather than margins; `create_point` converts them
						// back to margins of a dot centered there.
						var ctr = item.Center();
						var elem = new Dictionary<string, object>();
						elem.set_dict(en_X, ctr.X);
						elem.set_dict(en_Y, ctr.Y);
						l_res.Add(elem);
					}
					res.set_dict(en_l_dot, l_res);
				}

				res.set_dict(en_line_type, (int)line_type);
				res.set_dict(en_obj_a, box_a.as_dict());
				res.set_dict(en_obj_b, box_b.as_dict());

				return res;
			}

			public void extract_dict(Dictionary<string, object> res)
			{
				double x = 0.0, y = 0.0;
				// Dots are not created here; only positions are collected, and the caller creates
				// the dot panels.
				l_pos = new List<Point>();
				var l_res = new List<Dictionary<string, object>>();
				if (res.try_get_dict(en_l_dot, ref l_res))
				{
					foreach (var item in l_res)
					{
						// An entry missing either coordinate is skipped, so the line gets fewer
						// dots.
						if (
							item.try_get_dict(en_X, ref x) &&
							item.try_get_dict(en_Y, ref y)
						)
						{
							l_pos.Add(new Point(x, y));
						}
					}
				}

				int type = 0;
				if (res.try_get_dict(en_line_type, ref type))
				{
					// Goes through the property, so width and color follow the loaded type.
					line_type = (tq_line)type;
				}
				var a_res = new Dictionary<string, object>();
				if (res.try_get_dict(en_obj_a, ref a_res))
				{
					box_a.extract_dict(a_res);
				}
				var b_res = new Dictionary<string, object>();
				if (res.try_get_dict(en_obj_b, ref b_res))
				{
					box_b.extract_dict(b_res);
				}
			}
		}

		/// <summary>
		/// State for one drag operation. `el` is the panel being moved, and `l_sub` holds dependent
		/// actions, such as line ends attached to a dragged box, that are refreshed along with it.
		/// </summary>
		public abstract class to_active_
		{
			public Panel el; // reference
			public List<to_active_> l_sub = new List<to_active_>();
			public abstract bool test_hit { get; }

			/// <summary>
			/// The base refresh only forwards to the dependent actions.
			/// </summary>
			public virtual void refresh(frm_wrg frm)
			{
				if (l_sub != null)
				{
					foreach (var item in l_sub)
					{
						item.refresh(frm);
					}
				}
			}
		}

		/// <summary>
		/// Drag action for a line: it redraws the line, optionally merges nearly coinciding dots
		/// and reattaches a dragged end dot to a nearby connect point.
		/// </summary>
		public class to_active_dot : to_active_
		{
			/// <summary>
			/// True only for a dot the user grabbed directly. Line ends that follow a dragged box,
			/// and plain redraws, leave it false.
			/// </summary>
			public bool allow_reroute = false;
			public to_line line;
			/// <summary>
			/// Runs before redrawing, for example to move an end dot onto its box's connect point.
			/// </summary>
			public Action f_act;

			public override bool test_hit
			{
				get => true;
			}

			public override void refresh(frm_wrg frm)
			{
				if (f_act != null)
					f_act();
				base.refresh(frm);

				Grid grd_line = frm.grd_line;

				// After a completed drag, adjacent dots whose centers are within 3 px are merged,
				// as long as more than two dots remain.
				if (allow_reroute && release == tq_release.regular)
				{
					for (int i = 0; i < line.l_dot.Count - 1;)
					{
						if (ts_wpf_tools.distance2(line.l_dot[i].Center(), line.l_dot[i + 1].Center()) < catch_radius2)
						{
							if (line.l_dot.Count > 2)
							{
								// The first dot is never removed, and since i stays at most
								// Count−2, neither is the last, so the end connections stay in
								// place. For example, centers (0,0),(2,0),(50,0): squared distance
								// 4 < 9, so index 1 is removed, leaving (0,0),(50,0).
								var to_remove = (i == 0 ? 1 : i);
								frm.grd_dot.Children.Remove(line.l_dot[to_remove]);
								line.l_dot.RemoveAt(to_remove);
								continue;
							}
						}
						++i;
					}
				}

				// The whole canvas is replaced on every refresh rather than updated.
				grd_line.Children.Remove(line.cv);
				line.cv = new Canvas();

				var brush = line.mark ? Brushes.DarkGreen : line.color;
				Panel last = null;
				if (line.l_dot != null)
				{
					foreach (var item in line.l_dot)
					{
						if (last != null)
						{
							// Segment between consecutive dot centers; a dot's center is its
							// margin plus `dot_radius`.
							line.cv.Children.Add(new System.Windows.Shapes.Line
							{
								X1 = last.Margin.Left + dot_radius,
								Y1 = last.Margin.Top + dot_radius,
								X2 = item.Margin.Left + dot_radius,
								Y2 = item.Margin.Top + dot_radius,
								StrokeThickness = line.line_width,
								Stroke = brush,
							});
						}

						// The arrowhead uses only the last two dots, so it always points into the
						// last dot, the `box_b` end.
						var cnt = line.l_dot.Count;
						if (cnt >= 2 && line.arrow_length > 0)
						{
							var act = line.l_dot[cnt - 1];
							var last0 = line.l_dot[cnt - 2];

							var dvec = new Vector(act.Margin.Left - last0.Margin.Left, act.Margin.Top - last0.Margin.Top);
							if (dvec.Length > 1e-6)
							{
								dvec.Normalize();

								var va = dvec * line.arrow_length;
								// `vh` is `dvec` turned 90°. With `last0` at (0,0) and `act` at
								// (10,0): `dvec` (1,0), `va` (9,0), `vh` (0,4), so the two strokes
								// run from the tip back to (1,4) and (1,−4), each shifted by
								// `dot_radius`.
								var vh = new Vector(-dvec.Y, dvec.X) * line.arrow_width;

								line.cv.Children.Add(new System.Windows.Shapes.Line
								{
									X1 = act.Margin.Left + dot_radius,
									Y1 = act.Margin.Top + dot_radius,
									X2 = act.Margin.Left - va.X + vh.X + dot_radius,
									Y2 = act.Margin.Top - va.Y + vh.Y + dot_radius,
									StrokeThickness = line.line_width,
									Stroke = brush,
								});
								line.cv.Children.Add(new System.Windows.Shapes.Line
								{
									X1 = act.Margin.Left + dot_radius,
									Y1 = act.Margin.Top + dot_radius,
									X2 = act.Margin.Left - va.X - vh.X + dot_radius,
									Y2 = act.Margin.Top - va.Y - vh.Y + dot_radius,
									StrokeThickness = line.line_width,
									Stroke = brush,
								});
							}
						}
						last = item;
					}
				}
				// Inserting at index 0 puts the canvas behind the other children of `grd_line`.
				grd_line.Children.Insert(0, line.cv);

				if (allow_reroute && release == tq_release.regular)
				{
					to_box elem_test = null; // local copy
					bool on_end = false;
					bool start = false;

					// Only the first or last dot can attach to a box; dragging an inner dot
					// changes no connection.
					if (el == line.l_dot.First())
					{
						on_end = true;
						start = true;
						// reroute
						if (line.box_a.box != null)
						{
							elem_test = line.box_a.box;
						}
					}
					if (el == line.l_dot.Last())
					{
						on_end = true;
						start = false;
						// reroute
						if (line.box_b.box != null)
						{
							elem_test = line.box_b.box;
						}
					}

					if (on_end)
					{
						// The end is detached first, so dropping it away from every connect point
						// leaves it open.
						if (start)
							line.box_a.box = null;
						else
							line.box_b.box = null;

						// Attaches to the first box and connect point within the catch radius, in
						// `l_box` order.
						var hit = frm.step_connect(el.Center(), (box, idx) =>
						{
							if (start)
							{
								line.box_a.box = box;
								line.box_a.connect_index = idx;
							}
							else
							{
								line.box_b.box = box;
								line.box_b.connect_index = idx;
							}
							return true;
						});
					}
				}
			}
		}

		/// <summary>
		/// Drag action for a box. Its own refresh only forwards to `l_sub`, which holds the
		/// attached line ends.
		/// </summary>
		public class to_active_box : to_active_
		{
			public override bool test_hit
			{
				get => false;
			}
		}

		/// <summary>
		/// `last_el` is the most recently clicked box or dot and is the target of the context menu.
		/// `dot_is_selected` is false when the dot was chosen by clicking a segment that starts at
		/// it.
		/// </summary>
		Panel last_el = null;
		bool dot_is_selected = false;

		/// <summary>
		/// All boxes and lines of the diagram. The panels inside them are also children of
		/// `grd_obj`, `grd_dot` and `grd_line`, so removal must update both places.
		/// </summary>
		public List<to_box> l_box;
		public List<to_line> l_line;

		public frm_wrg()
		{
			// `grd_obj`, `grd_dot` and `grd_line` come from the XAML and must exist before
			// `std_setup` adds elements.
			InitializeComponent();

			l_box = new List<to_box>();
			l_line = new List<to_line>();

			std_setup();
		}

		/// <summary>
		/// Drag state is static, so it is shared by every open instance of this window.
		/// </summary>
		static to_active_ act;
		static Point start, delta;
		/// <summary>
		/// Exactly one calculation mode is active at a time; `mnue_dim_Click` switches between
		/// them.
		/// </summary>
		static bool calc_double = false;
		static bool calc_dim = true;

		/// <summary>
		/// Builds a sample loop of two WT boxes. Box a sits at (50,50) with size 230×75, so its
		/// connect index 11 (right edge, 10 down) is at (280,60), which is where line_a starts. Box
		/// b's index 9 (left edge, 10 down) is at (330,60), where line_a ends.
		/// </summary>
		void std_setup()
		{
			// Lines are created before the boxes, so their end dots lie under the boxes in z-order
			// only by grid; the coordinates already match the connect points below.
			var line_a = add_line(tq_line.medium, new Point(280, 60), new Point(330, 60));
			var line_b = add_line(tq_line.medium, new Point(330, 115), new Point(280, 115));

			var box_a = create_box("WT");
			place_at(box_a, new Rect(50, 50, wt_width, wt_height));
			add_box(box_a);

			var box_b = create_box("WT");
			place_at(box_b, new Rect(330, 50, wt_width, wt_height));
			add_box(box_b);

			line_a.box_a = new tr_connect { box = box_a, connect_index = 11 };
			line_a.box_b = new tr_connect { box = box_b, connect_index = 9 };
			// line_b runs back from b's index 10 at (330,115) to a's index 12 at (280,115),
			// closing the medium loop a→b→a that `get_l_connect` requires.
			line_b.box_a = new tr_connect { box = box_b, connect_index = 10 };
			line_b.box_b = new tr_connect { box = box_a, connect_index = 12 };
		}

		/// <summary>
		/// Creates one dot per point, registers the line and draws it once. The line starts with no
		/// boxes attached.
		/// </summary>
		public to_line add_line(tq_line line_type, params Point[] l_point)
		{
			List<Panel> l_dot = new List<Panel>();
			foreach (var item in l_point)
			{
				l_dot.Add(create_point(item));
			}
			var ret = new to_line { l_dot = l_dot, line_type = line_type };
			l_line.Add(ret);

			new to_active_dot { line = ret }.refresh(this);

			return ret;
		}

		/// <summary>
		/// Order matters only for hit-testing and saving: `step_connect` searches boxes in list
		/// order, and `as_dict` numbers ids in this order.
		/// </summary>
		public void add_box(to_box box)
		{
			add_panel(grd_obj, box);
			l_box.Add(box);
		}

		public void add_panel(Grid grd, Panel pnl)
		{
			wire_panel(pnl);

			grd.Children.Add(pnl);
		}

		/// <summary>
		/// Each element handles its own mouse events, which drive the drag cycle below.
		/// </summary>
		void wire_panel(Panel pnl)
		{
			pnl.MouseDown += pnl_MouseDown;
			pnl.MouseMove += pnl_MouseMove;
			pnl.MouseUp += pnl_MouseUp;
			pnl.LostMouseCapture += pnl_LostMouseCapture;
		}

		/// <summary>
		/// A dot is a 6×6 grid centered on `p` and added to `grd_dot`, so it can be dragged like a
		/// box.
		/// </summary>
		public Panel create_point(Point p)
		{
			var part = new GridEx { Background = Brushes.AliceBlue, GridLinesVisibility = GridEx.GridLinesVisibilityEnum.All };
			place_at(part, new Rect(p.X - dot_radius, p.Y - dot_radius, 2 * dot_radius, 2 * dot_radius));
			add_panel(grd_dot, part);
			return part;
		}

		const double dot_radius = 3;
		const double catch_radius = 3;
		/// <summary>
		/// Squared catch radius used against `distance2`: points count as hits when closer than 3
		/// px (squared distance below 9).
		/// </summary>
		const double catch_radius2 = 3 * 3;

		/// <summary>
		/// Finds the connect points within 3 px of `p`, given in grid coordinates, and passes each
		/// box and index to `act` until `act` returns true. Returns whether any call returned true.
		/// </summary>
		public bool step_connect(Point p, Func<to_box, int, bool> act)
		{
			foreach (var box in l_box)
			{
				int ind = 0;
				foreach (var T in box.l_connect_pos)
				{
					if (T?.Invoke(box) is Point pos)
					{
						// Converts the box-local point to grid coordinates by adding the box's
						// top-left margin.
						Point with_box = pos + new Vector(box.Margin.Left, box.Margin.Top);
						if (ts_wpf_tools.distance2(with_box, p) < catch_radius2)
						{
							if (act(box, ind))
								return true;
						}
					}
					// The index advances for null entries too, so it always matches the position
					// in `l_connect_pos`.
					++ind;
				}
			}
			return false;
		}

		/// <summary>
		/// If the pressed box is attached to this end of the line, a dependent action is added that
		/// moves the end dot along with the box while dragging.
		/// </summary>
		static void add_act_conn(Panel pnl, to_line line, bool start)
		{
			var conn = start ? line.box_a : line.box_b;
			if (conn.box == pnl)
			{
				act.l_sub.Add(new to_active_dot { el = pnl, line = line, f_act = () => refresh_conn(line, conn.box, start) });
			}
		}

		/// <summary>
		/// Moves the start or end dot of `line` so that its center lies on the stored connect point
		/// of `box`, in grid coordinates.
		/// </summary>
		static void refresh_conn(to_line line, to_box box, bool start)
		{
			var conn = start ? line.box_a : line.box_b;
			Func<to_box, Point?> f_pos = null;
			int idx = conn.connect_index;
			if (ts_tools.ContainsIndex(box.l_connect_pos, idx))
			{
				f_pos = box.l_connect_pos[idx];
			}
			// An index outside the list, or a null entry, falls back to the box center.
			if (f_pos == null)
			{
				f_pos = self => new Point(self.ActualWidth * 0.5, self.ActualHeight * 0.5);
			}

			if (f_pos(box) is Point pos)
			{
				// Subtracting `dot_radius` turns the wanted center into the dot's top-left margin.
				line.l_dot[start ? 0 : line.l_dot.Count - 1].Margin = new Thickness(
					pos.X + box.Margin.Left - dot_radius,
					pos.Y + box.Margin.Top - dot_radius,
					0, 0);
			}
		}

		/// <summary>
		/// Sets a fixed size and left/top alignment so that the margin acts as the element's
		/// position.
		/// </summary>
		static void place_at(FrameworkElement self, Rect place)
		{
			self.Margin = new Thickness(place.X, place.Y, 0, 0);
			self.HorizontalAlignment = HorizontalAlignment.Left;
			self.Height = place.Height;
			self.VerticalAlignment = VerticalAlignment.Top;
			self.Width = place.Width;
		}

		// ###############################################################################

		void wnd_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key)
			{
				case Key.Escape:
					// Releasing capture triggers `pnl_LostMouseCapture`, which moves the element
					// back because `release` is not regular.
					act?.el.ReleaseMouseCapture();
					e.Handled = true;
					break;
				case Key.Delete:
					mnue_del_Click(null, null);
					e.Handled = true;
					break;
				case Key.Insert:
					mnue_new_dot_Click(null, null);
					e.Handled = true;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// How the last drag ended. `pnl_LostMouseCapture` and the merge/reroute logic in
		/// `to_active_dot.refresh` act only on a regular release.
		/// </summary>
		enum tq_release
		{
			vanished, // act == null
			cancelled, // escape, dragged outside visible area
			regular, // MouseUp inside visible area
		}
		static tq_release release = tq_release.vanished;

		// click on element
		void pnl_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// Builds the drag action for the pressed panel: a box with its attached line ends, or
			// a single dot. It also records the selection for the context menu.
			Panel pnl = (Panel)sender;
			act = null;

			foreach (var element in l_box)
			{
				if (element == pnl)
				{
					last_el = pnl;
					act = new to_active_box { el = pnl };

					// Every line end attached to this box is added as a dependent action, so those
					// ends follow the box during the drag.
					foreach (var line in l_line)
					{
						add_act_conn(element, line, true);
						add_act_conn(element, line, false);
					}
					break;
				}
			}
			// Dot matching runs after the box loop; a match here replaces any box action.
			foreach (var line in l_line)
			{
				foreach (var part in line.l_dot)
				{
					if (part == pnl)
					{
						last_el = pnl;
						dot_is_selected = true;
						act = new to_active_dot { el = pnl, line = line, allow_reroute = true };
						break;
					}
				}
			}

			if (act != null)
			{
				// Removing and re-adding the panel makes it the last child, so it is drawn above
				// its siblings.
				var parent = pnl.Parent as Grid;
				parent.Children.Remove(pnl);
				parent.Children.Add(pnl);
				// `delta` is the grab offset inside the panel, and `start` the press point in the
				// parent grid. `start` − `delta` is the panel's original top-left corner, used to
				// undo a cancelled drag.
				delta = e.GetPosition(pnl);
				start = e.GetPosition(parent);
				pnl.Background = Brushes.Red;
				// Capture keeps `MouseMove`/`MouseUp` coming to this panel even when the pointer
				// leaves it.
				pnl.CaptureMouse();

				release = tq_release.vanished;
			}

			// Only the left button is consumed, so a right-click still reaches the context menu.
			if (e.ChangedButton == MouseButton.Left)
				e.Handled = true;
		}

		// track mouse movement over element
		static bool active = false;
		void pnl_MouseMove(object sender, MouseEventArgs e)
		{
			if (act != null)
			{
				var pos = e.GetPosition(grd_obj);
				double grid_size = 0;
				// A drag begins only once the pointer has moved more than about 5.5 px from the
				// press point; for example, a move of (4,4) gives 32 > 30, while (3,4) gives 25.
				if ((pos - start).LengthSquared > 30)
				{
					active = true;
				}
				if (active)
				{
					var w = act.el.ActualWidth;
					var h = act.el.ActualHeight;
					// Positions are kept between `dot_radius` − size and the grid size −
					// `dot_radius`, so at least 3 px of the element stay inside `grd_obj`.
					if (grid_size == 0)
						act.el.Margin = new Thickness(
							(pos.X - delta.X).put_in_range(dot_radius - w, grd_obj.ActualWidth - dot_radius),
							(pos.Y - delta.Y).put_in_range(dot_radius - h, grd_obj.ActualHeight - dot_radius),
							0, 0);
					else
						act.el.Margin = new Thickness(
							(Math.Round((pos.X - delta.X) / grid_size) * grid_size).put_in_range(dot_radius - w, grd_obj.ActualWidth - dot_radius),
							(Math.Round((pos.Y - delta.Y) / grid_size) * grid_size).put_in_range(dot_radius - h, grd_obj.ActualHeight - dot_radius),
							0, 0);

					// Redraws the dragged element's lines on every move.
					act.refresh(this);
				}
			}
		}

		// release current element
		void pnl_MouseUp(object sender, MouseButtonEventArgs e)
		{
			if (act != null)
			{
				// Marks the drag as finished normally before releasing; releasing capture raises
				// `pnl_LostMouseCapture`, which completes the drag.
				release = tq_release.regular;
				act.el.ReleaseMouseCapture();

				if (e.ChangedButton == MouseButton.Left)
					e.Handled = true;
			}
		}
		/// <summary>
		/// Ends every drag, whether it finished normally or was cancelled. The element turns green
		/// if it was actually moved and blue if it was only clicked.
		/// </summary>
		void pnl_LostMouseCapture(object sender, MouseEventArgs e)
		{
			if (act != null)
			{
				act.el.Background = active ? Brushes.Green : Brushes.Blue;

				if (release != tq_release.regular)
				{
					// A cancelled drag moves the element back to its position at the press; the
					// refresh then redraws any attached lines there.
					var vec = start - delta;
					act.el.Margin = new Thickness(vec.X, vec.Y, 0, 0);
					release = tq_release.cancelled;
				}
				act.refresh(this);
			}

			// Clearing `act` here ends the drag, and `wnd_PreviewMouseUp` only looks for line
			// clicks while `act` is null.
			act = null;
			active = false;
		}

		// click on line => select dot at start of segment
		void wnd_PreviewMouseUp(object sender, MouseButtonEventArgs e)
		{
			// Runs only when no element drag is in progress.
			if (act == null)
			{
				if (catch_lines(e.GetPosition(grd_line), (l, p) =>
				{
					dot_is_selected = false;
					last_el = p;
					return true;
				}))
				{
				}
			}
		}

		/// <summary>
		/// Tests each segment between consecutive dot centers with a stroke 6 px wide and round
		/// caps. `f` receives the line and the dot at the start of the hit segment, and returning
		/// true stops the search.
		/// </summary>
		bool catch_lines(Point p, Func<to_line, Panel, bool> f)
		{
			foreach (var line in l_line)
			{
				Panel last = null; // clever use of last in here ;)
				Point last_p = new Point { };

				foreach (var part in line.l_dot)
				{
					var center = part.Center();

					if (last != null)
					{
						if (ts_wpf_tools.is_within_line(p, last_p, center, 2 * catch_radius, PenLineCap.Round))
						{
							if (f(line, last))
								return true;
						}
					}
					last = part;
					last_p = center;
				}
			}

			return false;
		}

		// mouse move over grid
		void wnd_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			mark_lines(e, true);
		}

		// mouse leaves window
		void wnd_MouseLeave(object sender, MouseEventArgs e)
		{
			mark_lines(e, false);
		}

		/// <summary>
		/// Clears every mark, marks all lines under the pointer, then redraws every line so the
		/// color changes show.
		/// </summary>
		void mark_lines(MouseEventArgs e, bool mark)
		{
			foreach (var item in l_line)
			{
				item.mark = false;
			}
			if (mark)
			{
				// Returning false keeps searching, so overlapping lines are all marked.
				catch_lines(e.GetPosition(grd_line), (l, _) =>
				{
					l.mark = true;
					return false; 
				});
			}
			foreach (var line in l_line)
			{
				new to_active_dot { line = line }.refresh(this);
			}
		}

		// context menu
		void mnue_new_box_Click(object sender, RoutedEventArgs e)
		{
			var part = create_box("framed");
			place_at(part, new Rect(50, 50, 100, 100));
			add_box(part);
		}

		/// <summary>
		/// Default size of a new WT box; `std_setup` relies on it to line up its sample lines.
		/// </summary>
		const double wt_width = 230;
		const double wt_height = 75;

		void mnue_new_wt_Click(object sender, RoutedEventArgs e)
		{
			var part = create_box("WT");
			place_at(part, new Rect(50, 50, wt_width, wt_height));
			add_box(part);
		}

		void mnue_new_med_conn_Click(object sender, RoutedEventArgs e)
		{
			// A new line starts with two dots and no boxes attached, so both ends stay open until
			// dragged onto connect points.
			add_line(tq_line.medium, new Point(20, 20), new Point(80, 20));
		}

		void mnue_new_luft_conn_Click(object sender, RoutedEventArgs e)
		{
			add_line(tq_line.luft, new Point(20, 20), new Point(80, 20));
		}

		/// <summary>
		/// Inserts midpoint dots next to the selected dot: after it unless it is last, and also
		/// before it when it was selected directly and is not first. For example, with dots at
		/// x=0,10,20 and the middle one clicked, dots are added at 15 and then 5.
		/// </summary>
		void mnue_new_dot_Click(object sender, RoutedEventArgs e)
		{
			foreach (var line in l_line)
			{
				int ind = 0;
				foreach (var dot in line.l_dot)
				{
					if (dot == last_el)
					{
						// is after last?
						if (ind < line.l_dot.Count - 1)
						{
							insert_dot(line, ind + 1);
						}
						// select before?
						if (dot_is_selected)
						{
							// is after first?
							if (ind > 0)
							{
								insert_dot(line, ind);
							}
						}

						new to_active_dot { line = line }.refresh(this);
						return;
					}
					++ind;
				}
			}
		}

		/// <summary>
		/// Deletes the selected box or dot. Deleting a dot of a two-dot line removes the whole
		/// line.
		/// </summary>
		void mnue_del_Click(object sender, RoutedEventArgs e)
		{
			// delete box or dot
			if (last_el == null)
				return;

			foreach (var item in l_box)
			{
				if (item == last_el)
				{
					last_el = null;
					remove_box(item);
					return;
				}
			}
			foreach (var line in l_line)
			{
				foreach (var part in line.l_dot)
				{
					if (part == last_el)
					{
						if (line.l_dot.Count <= 2)
						{
							remove_line(line);
						}
						else
						{
							// When the segment's first dot was chosen by clicking a segment, its
							// neighbor is removed instead, so the start dot and its attached box
							// stay.
							if ((dot_is_selected || part != line.l_dot[0]))
								remove_dot(line, part);
							else
								remove_dot(line, line.l_dot[1]);
						}
						last_el = null;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Removes the whole line that owns the selected dot.
		/// </summary>
		void mnue_del_line_Click(object sender, RoutedEventArgs e)
		{
			// delete line
			if (last_el == null)
				return;

			foreach (var line in l_line)
			{
				foreach (var part in line.l_dot)
				{
					if (part == last_el)
					{
						remove_line(line);
						last_el = null;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Needs 1 ≤ `idx` &lt; Count: the new dot is placed at the midpoint of the dots at `idx`−1
		/// and `idx`.
		/// </summary>
		void insert_dot(to_line line, int idx)
		{
			line.l_dot.Insert(idx, create_point(line.l_dot[idx - 1].Center().mean(line.l_dot[idx].Center()))); // create center point
		}

		/// <summary>
		/// Reverses the line direction. Swapping the ends keeps `box_a` on the new first dot, and
		/// the arrowhead moves to the other end.
		/// </summary>
		void mnue_invert_line_Click(object sender, RoutedEventArgs e)
		{
			if (last_el == null)
				return;

			foreach (var line in l_line)
			{
				foreach (var part in line.l_dot)
				{
					if (part == last_el)
					{
						line.l_dot.Reverse();
						ts_tools.swap(ref line.box_a, ref line.box_b);
						new to_active_dot { line = line }.refresh(this);
						return;
					}
				}
			}
		}

		/// <summary>
		/// Opens the editor for the selected box, or for the line owning the selected dot.
		/// </summary>
		void mnue_box_prop_Click(object sender, RoutedEventArgs e)
		{
			if (last_el == null)
				return;
			foreach (var box in l_box)
			{
				if (box == last_el)
				{
					box.edit();
					return;
				}
			}
			foreach (var line in l_line)
			{
				foreach (var part in line.l_dot)
				{
					if (part == last_el)
					{
						line.edit();
						return;
					}
				}
			}
		}

		/// <summary>
		/// Removes lines first, so `remove_box` does not have to unlink their ends.
		/// </summary>
		void mnue_clear_Click(object sender, RoutedEventArgs e)
		{
			while (!l_line.IsNullOrEmpty())
			{
				remove_line(l_line.First());
			}
			while (!l_box.IsNullOrEmpty())
			{
				remove_box(l_box.First());
			}
		}
		/// <summary>
		/// Numbers the boxes 1, 2, … in list order before serializing, then writes the lines, whose
		/// ends refer to these fresh ids. Id 0 is left meaning "no box".
		/// </summary>
		public Dictionary<string, Object> as_dict()
		{
			var res = new Dictionary<string, Object>();
			var l_box_dict = new List<Dictionary<string, Object>>();
			int id = 1;
			foreach (var item in l_box)
			{
				item.id = id;
				++id;
				l_box_dict.Add(item.as_dict());
			}
			res.set_dict(en_l_box, l_box_dict);
			var l_line_dict = new List<Dictionary<string, Object>>();
			foreach (var item in l_line)
			{
				l_line_dict.Add(item.as_dict());
			}
			res.set_dict(en_l_line, l_line_dict);
			return res;
		}
		const string en_l_box = nameof(l_box);
		const string en_l_line = nameof(l_line);
		/// <summary>
		/// Converts the layout to formatted JSON text.
		/// </summary>
		void mnue_save_Click(object sender, RoutedEventArgs e)
		{
			var dc = as_dict();
			var res = fastJSON.JSON.ToNiceJSON(dc);
		}

		/// <summary>
		/// Parses a fixed JSON layout embedded in the code and adds it to the current diagram
		/// through `extract_dict`.
		/// </summary>
		void mnue_load_Click(object sender, RoutedEventArgs e)
		{
			string json = "{   \"l_box\" : [      {         \"type\" : \"demo\",         \"id\" : 1,         \"X\" : 625,         \"Y\" : 115,         \"W\" : 100,         \"H\" : 100      },      {         \"type\" : \"demo\",         \"id\" : 2,         \"X\" : 629,         \"Y\" : 282,         \"W\" : 100,         \"H\" : 100      },      {         \"type\" : \"framed\",         \"id\" : 3,         \"X\" : 284,         \"Y\" : 286,         \"W\" : 100,         \"H\" : 100      }   ],   \"l_line\" : [      {         \"l_dot\" : [            {               \"X\" : 624,               \"Y\" : 203            },            {               \"X\" : 598,               \"Y\" : 204            },            {               \"X\" : 599,               \"Y\" : 292            },            {               \"X\" : 629,               \"Y\" : 292            }         ],         \"box_a\" : {            \"id\" : 1,            \"conn_idx\" : 9         },         \"box_b\" : {            \"id\" : 2,            \"conn_idx\" : 8         }      },      {         \"l_dot\" : [            {               \"X\" : 99,               \"Y\" : 85            },            {               \"X\" : 140.5,               \"Y\" : 84            },            {               \"X\" : 141,               \"Y\" : 56            },            {               \"X\" : 97,               \"Y\" : 58            },            {               \"X\" : 96.5,               \"Y\" : 40.5            },            {               \"X\" : 139,               \"Y\" : 39            }         ]      },      {         \"l_dot\" : [            {               \"X\" : 384,               \"Y\" : 336            },            {               \"X\" : 629,               \"Y\" : 335            }         ],         \"box_a\" : {            \"id\" : 3,            \"conn_idx\" : 3         },         \"box_b\" : {            \"id\" : 2,            \"conn_idx\" : 2         }      }   ]}";
			var parsed = fastJSON.JSON.Parse(json);
			var dc = parsed as Dictionary<string, object>;
			extract_dict(dc);
		}

		/// <summary>
		/// Adds the boxes and lines from `res` to the current diagram without clearing it. Boxes
		/// are created first, so line ends can be resolved through their saved ids.
		/// </summary>
		public void extract_dict(Dictionary<String, Object> res)
		{
			var box_id = new Dictionary<int, to_box>();

			var l_box = new List<Dictionary<string, Object>>();
			res.try_get_dict(en_l_box, ref l_box);
			foreach (var i_box in l_box)
			{
				if (i_box.ContainsKey("type"))
				{
					string type = "";
					if (i_box.try_get_dict("type", ref type))
					{
						to_box pnl = create_box(type);
						if (pnl == null)
						{
							// Only reached for an empty type; entries with such a type are
							// skipped.
							System.Diagnostics.Debugger.Break();
							continue;
						}
						pnl.extract_dict(i_box);
						add_box(pnl);
						// If two boxes share an id, the later one wins the lookup.
						box_id[pnl.id] = pnl;
					}
				}
			}

			var l_line = new List<Dictionary<string, Object>>();
			res.try_get_dict(en_l_line, ref l_line);
			foreach (var i_line in l_line)
			{
				to_line line = new to_line();
				line.extract_dict(i_line);
				// Turns the loaded center positions into dot panels, then drops the temporary
				// list.
				line.l_dot = new List<Panel>();
				foreach (var dot in line.l_pos)
				{
					line.l_dot.Add(create_point(dot));
				}
				line.l_pos = null;
				// An id of 0 means the end was open when saved; an unknown id gives a null box.
				if (line.box_a.id > 0)
					line.box_a.box = box_id.GetValueOrNull(line.box_a.id);
				if (line.box_b.id > 0)
					line.box_b.box = box_id.GetValueOrNull(line.box_b.id);
				this.l_line.Add(line);

				// Draws the loaded line once.
				new to_active_dot { line = line }.refresh(this);
			}
		}

		/// <summary>
		/// Unlinks every line end attached to the box, so the lines stay on screen with open ends.
		/// </summary>
		void remove_box(to_box el)
		{
			foreach (var line in l_line)
			{
				if (line.box_a.box == el)
				{
					line.box_a.box = null;
				}
				if (line.box_b.box == el)
				{
					line.box_b.box = null;
				}
			}
			l_box.Remove(el);
			grd_obj.Children.Remove(el);
		}

		void remove_line(to_line line)
		{
			foreach (var dot in line.l_dot)
			{
				grd_dot.Children.Remove(dot);
			}
			grd_line.Children.Remove(line.cv);
			l_line.Remove(line);
		}

		/// <summary>
		/// Removing an end dot also detaches that end's box, because the new end dot no longer sits
		/// on the connect point.
		/// </summary>
		void remove_dot(to_line line, Panel el)
		{
			if (line.l_dot.First() == el)
			{
				line.box_a.box = null;
			}
			if (line.l_dot.Last() == el)
			{
				line.box_b.box = null;
			}

			grd_dot.Children.Remove(el);
			line.l_dot.Remove(el);
			new to_active_dot { line = line }.refresh(this);
		}

		/// <summary>
		/// Checked selects the dimensioned calculation; unchecked selects the plain double
		/// calculation.
		/// </summary>
		void mnue_dim_Click(object sender, RoutedEventArgs e)
		{
			var calc = (sender as MenuItemEx).IsChecked;
			calc_dim = calc;
			calc_double = !calc;
		}

		/// <summary>
		/// Builds the connection graph, splits it into closed medium loops, then iterates with the
		/// selected model until the outlet temperatures settle. Any exception, including graph
		/// errors from `get_l_connect`, is shown in a message box.
		/// </summary>
		private void btn_calc_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				var l_connect = get_l_connect();
				var l_list = new List<List<to_wt_connect>>();

				foreach (var item in l_connect) item.processed = false;

				// alle Stromkreise seperat abarbeiten
				while (true)
				{
					// noch nicht bearbeitetes ges
					to_wt_connect ges = null;
					foreach (var item in l_connect)
					{
						if (!item.processed)
						{
							ges = item;
							break;
						}
					}
					if (ges == null)
						break;
					// alle Komponenten in diesem Stromkreis ermitteln
					var cur = new List<to_wt_connect>();
					// Follows `med_next` until it returns to `ges`. This ends because
					// `get_l_connect` gives every box exactly one predecessor and one successor.
					// For the `std_setup` layout the result is the single loop [a, b].
					for (var it = ges; ;)
					{
						it.processed = true;
						cur.Add(it);

						it = it.med_next;
						if (it == ges)
							break;
					}
					l_list.Add(cur);
				}

				// Austrittstemperatur im jeden WT neu rechnen
				if (calc_double)
				{
					// Sweeps all boxes at most 100 times, feeding each box the previous box's
					// outlet values, until the outlet temperatures stop changing.
					for (int count_double = 0; count_double < 100; ++count_double)
					{
						double sum_dev = 0;
						foreach (var wt in l_connect)
						{
							// The coolant inlet of each box is the outlet of its medium
							// predecessor. Air inlet values are taken over only when an air line
							// feeds the box.
							wt.box.RB.theta_KE = wt.med_prev.box.RB.theta_KA;

							if (wt.luft_prev != null)
							{
								wt.box.RB.theta_LE = wt.luft_prev.box.RB.theta_LA;
								wt.box.RB.phi_LE = wt.luft_prev.box.RB.phi_LA;
								wt.box.RB.x_LE = wt.luft_prev.box.RB.x_LA;
							}

							var min_seg = Dim_tools.dim2r(ts_wt_main.wt_calc_options.mm_segment.min);
							// Segments per length unit: ceil(`min_seg` / `n_l`), at least 1; for
							// example 50 / 12 gives 5.
							int max_segl = Math.Max(1, (int)Math.Ceiling(min_seg / wt.box.WT.n_l));

							double t_KA_alt = wt.box.RB.theta_KA; // die Nachrechnung überschreibt den Austritt in RB
							wt.box.WT = wt.box.WT.WT_Nachrechnung(wt.box.RB, max_segl, false);
							// In counterflow the coolant leaves at the first segment of the
							// result, otherwise at the last.
							double t_KA = wt.box.WT.Gegenstrom ? wt.box.WT.RR.First().Value.t_K2 : wt.box.WT.RR.Last().Value.t_K2;
							// Adds the squared change of the outlet temperature to the sweep's
							// total deviation.
							sum_dev += (t_KA - t_KA_alt).pow2();
							wt.box.RB.theta_KA = t_KA;
							wt.box.RB.theta_LA = wt.box.WT.RR.Last().Value.t_L2;
							wt.box.RB.x_LA = wt.box.WT.RR.Last().Value.x_L2;
							// Finds the relative humidity in [0,1] whose absolute humidity equals
							// the computed `x_LA`.
							wt.box.RB.phi_LA = ts_tools.invert_fn(F => sub_wt4.Abs_Feuchte(wt.box.RB.p_ges * Dim.Pa, Dim_tools.celsius(wt.box.RB.theta_LA), F), wt.box.RB.x_LA, 0, 1);

							wt.refresh();
						}

						// Stops once the summed squared change is below 0.01², i.e. 0.0001.
						if (sum_dev < (0.01).pow2())
							break;
					}
				}


				// neue Maßberechnung im jeden WT neu rechnen
				if (calc_dim)
				{
					// pro Stromkreis wiederholen:
					// pro Komponente je Stromkreis durchlaufmenge abgleichen
					// bis endabweichung < 0.01 K
					foreach (var l_wt in l_list)
					{
						// Each loop is iterated on its own, at most 100 times, with the coolant
						// flow adjusted between passes.
						for (int count_dim = 0; count_dim < 100; ++count_dim)
						{
							string s_m_dot_K = "Mediendurchsatz:"; 
							var p_mean = 0 * Dim.K;
							var p_DeltaT = 0 * Dim.K2 ;
							var p_one_over_k_A = 0 * (Dim.K / Dim.W);
							foreach (var wt in l_wt)
							{
								var RB = wt.box.RB_dim;

								RB.theta_KE = wt.med_prev.box.RB_dim.theta_KA;

								if (wt.luft_prev != null)
								{
									RB.theta_LE = wt.luft_prev.box.RB_dim.theta_LA;
									RB.phi_LE = wt.luft_prev.box.RB_dim.phi_LA;
									RB.x_LE = wt.luft_prev.box.RB_dim.x_LA;
								}

								var min_seg = Dim_tools.dim2r(ts_wt_main.wt_calc_options.mm_segment.min);
								int max_segl = ts_tools.max(1, (int)Math.Ceiling(min_seg / wt.box.WT.n_l));

								// Recalculates the box in place; the returned value adds to the
								// deviation that ends the iteration.
								p_DeltaT += ts_wrg_kreis.nachrechnen(ref wt.box.WT_dim, RB, max_segl);

								RB.phi_LA = ts_tools.invert_fn(F => sub_wt4.Abs_Feuchte(RB.p_ges, RB.theta_LA, F), RB.x_LA, 0, 1);

								// Transferred heat divided by the coolant temperature drop, in
								// absolute value; the sum of its reciprocals over the loop feeds
								// `durchsatz`.
								var one_over_k_A = (wt.box.WT_dim.Q_dot_ges / (RB.theta_KE - RB.theta_KA)).abs();
								p_one_over_k_A += 1 / one_over_k_A;

								p_mean += RB.theta_KE;

								wt.refresh();
							}

							// Mean coolant inlet temperature of the loop, used for the heat
							// capacity.
							p_mean /= l_wt.Count();

							// Durchlaufmenge erhöhen evtl.
							var RB1 = l_wt.First().box.RB_dim;
							// The first box's `med_fix` decides whether the flow is recomputed for
							// the whole loop; `to_line.edit` keeps this setting equal across the
							// loop.
							if (!RB1.med_fix)
							{
								var cp = to_tw_dim.Wärmekapazität_K(RB1.Kühlmittel_Typ, RB1.Konz, p_mean);
								var m_dot_K = ts_wrg_kreis.durchsatz(l_wt.Count(), p_one_over_k_A, cp);

								// untere und obere Grenzen 
								var min_flow = 0 * Dim.kg / Dim.s;
								var max_flow = 9e99 * Dim.kg / Dim.s;
								foreach (var wt in l_wt)
								{
									var RB = wt.box.RB_dim;
									var WT = wt.box.WT_dim;

									// Flow cross-section: π·d_i²/4 times the number of coolant
									// circuits.
									var area = Math.PI * WT.d_i.pow2() / 4 * WT.Kreise_K;

									var v_dot_min = ts_wt_main.wt_calc_options.mm_med_geschw.min * area; // dim
									var v_dot_max = ts_wt_main.wt_calc_options.mm_med_geschw.max * area; // dim
									var rho = to_tw_dim.Dichte_K(RB.Kühlmittel_Typ, RB.Konz, RB.theta_KE); // dim
									var m_dot_min = v_dot_min * rho; // dim !!!
									var m_dot_max = v_dot_max * rho; // dim !!!

									// The allowed range is the tightest over the loop: the largest
									// minimum and the smallest maximum mass flow from the velocity
									// limits.
									min_flow = Dim_tools.max(min_flow, m_dot_min);
									max_flow = Dim_tools.min(max_flow, m_dot_max);
								}

								// Keeps the computed flow within that range.
								m_dot_K = Dim_tools.min(Dim_tools.max(m_dot_K, min_flow), max_flow);

								foreach (var wt in l_wt)
								{
									var RB = wt.box.RB_dim;

									RB.m_dot_K = m_dot_K;
									// Every box in the loop gets the same mass flow; the volume
									// flow uses each box's own inlet density.
									RB.V_dot_K = m_dot_K / to_tw_dim.Dichte_K(RB.Kühlmittel_Typ, RB.Konz, RB.theta_KE);
								}
							}

							// The form's medium label shows the first box's resulting mass flow.
							s_m_dot_K+=" " + Dim_tools.xformat_dim(RB1.m_dot_K, Dim.kg / Dim.s, "kg/s", "0.##"); ;
							lbl_med.call_async(() => lbl_med.Text = s_m_dot_K); ;

							// Stops when the returned deviation is below (0.01 K)².
							if (p_DeltaT < Dim_tools.pow2(0.01 * Dim.K))
								break;
						}
					}

				}

				ts_tools.nop();
			}
			catch (Exception exc)
			{
				ts_ui_tools.exception_box(exc, "", false);
			}
		}

		/// <summary>
		/// Graph node for one WT box with its coolant and air neighbors; `processed` marks nodes
		/// already assigned to a loop while the loops are split.
		/// </summary>
		private class to_wt_connect
		{
			public to_box_wt box;
			public to_wt_connect med_prev;
			public to_wt_connect med_next;
			public to_wt_connect luft_prev;
			public to_wt_connect luft_next;
			public bool processed; // just for processing

			public override string ToString()
			{
				return box?.lbl_title?.Text ?? "???";
			}

			/// <summary>
			/// Writes inlet and outlet temperatures of the active model into the box labels. The
			/// dimensioned values are converted to °C first.
			/// </summary>
			public void refresh()
			{
				if (calc_double)
				{
					box.lbl_med.call_async(() => box.lbl_med.Text = "Medium: " + box.RB.theta_KE.format_print("0.##") + " => " + box.RB.theta_KA.format_print("0.##") + " °C"); ;
					box.lbl_luft.call_async(() => box.lbl_luft.Text = "Luft: " + box.RB.theta_LE.format_print("0.##") + " => " + box.RB.theta_LA.format_print("0.##") + " °C"); ;
				}

				if(calc_dim)
				{
					box.lbl_med.call_async(() => box.lbl_med.Text = "Medium: " + box.RB_dim.theta_KE.as_celsius().format_print("0.##") + " => " + box.RB_dim.theta_KA.as_celsius().format_print("0.##") + " °C"); ;
					box.lbl_luft.call_async(() => box.lbl_luft.Text = "Luft: " + box.RB_dim.theta_LE.as_celsius().format_print("0.##") + " => " + box.RB_dim.theta_LA.as_celsius().format_print("0.##") + " °C"); ;
				}
			}
		}

		/// <summary>
		/// Builds one node per box and links them along the lines, in the direction `box_a` to
		/// `box_b`. Throws if a box is not a configured WT box, a line has an open end, a box is
		/// linked to itself, a box has two medium or two air lines in the same direction, or a line
		/// type is unknown.
		/// </summary>
		private List<to_wt_connect> get_l_connect()
		{
			var res = new List<to_wt_connect>();
			foreach (var box in l_box)
			{
				if (box is to_box_wt inner)
				{
					// All four models must be present; `select_pos` sets them together.
					if (inner.WT == null || inner.RB == null || inner.WT_dim == null || inner.RB_dim == null)
						throw new Exception("Box ist nicht konfiguriert");
					res.Add(new to_wt_connect { box = inner });
				}
				else
				{
					throw new Exception("Falscher Box-Typ");
				}
			}

			foreach (var line in l_line)
			{
				if (line.box_a.box == null || line.box_b.box == null)
					throw new Exception("Verbindung mit offenem Ende");

				var A = res.FirstOrDefault(b => b.box == line.box_a.box);
				if (A == null)
					throw new Exception("Angeschlossene Box nicht gefunden");

				var B = res.FirstOrDefault(b => b.box == line.box_b.box);
				if (B == null)
					throw new Exception("Angeschlossene Box nicht gefunden");

				if (A == B)
					throw new Exception("Box ist mit sich selbst angeschlossen");

				switch (line.line_type)
				{
					case tq_line.medium:
						// A box may have one medium outlet and one medium inlet; a second line in
						// either direction is rejected.
						if (A.med_next != null)
							throw new Exception("Box ist mehrfach angeschlossen (Medium)");
						if (B.med_prev != null)
							throw new Exception("Box ist mehrfach angeschlossen (Medium)");

						A.med_next = B;
						B.med_prev = A;
						break;
					case tq_line.luft:
						if (A.luft_next != null)
							throw new Exception("Box ist mehrfach angeschlossen (Luft)");
						if (B.luft_prev != null)
							throw new Exception("Box ist mehrfach angeschlossen (Luft)");

						A.luft_next = B;
						B.luft_prev = A;
						break;
					default:
						throw new Exception("Unbekannter Verbindungstyp");
				}
			}

			// With every box having exactly one medium predecessor and one successor, the medium
			// links always form disjoint closed loops. Air links may form open chains.
			foreach (var wt in res)
			{
				if (wt.med_prev == null || wt.med_next == null)
					throw new Exception("Box ist nicht angeschlossen (Medium)");
			}

			return res;
		}
	}
}
