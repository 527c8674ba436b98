/*
 * Base for the entries of a position tree, where each subclass supplies clone, type, an icon and
 * an editor. This class builds the tree item header and keeps the item's Tag pointing back at the
 * position. ToString joins type and name. rohr_bmp draws a shared icon for pipe-style positions.
 * Subclass editors set copy_back so that edited data can be pulled back later.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ns_clarion;
using ns_tools;
using ns_wpf_ex;
using static System.Windows.Controls.Primitives.ToggleButton;

namespace ns_wt20
{
	public abstract class to_position_base : to_vorgang_position_
	{
		public to_vorgang_info vorgang_info = null;

		protected to_position_base()
		{
		}

		public abstract to_position_base clone();

		/// <summary>
		/// Draws a filled semicircle of radius 10 above the origin and writes the diameter below it
		/// in green. The diameter is taken in units of Dim.mm and formatted with the pattern "0.#".
		/// </summary>
		public static System.Windows.Controls.Image rohr_bmp(System.Windows.Media.Brush rohr_color, Dim dia)
		{
			var bmp = new System.Windows.Controls.Image();
			var dw  = new System.Windows.Media.DrawingGroup();
			var dc  = dw.Open();

			dc.DrawGeometry(rohr_color, new System.Windows.Media.Pen(System.Windows.Media.Brushes.Black, 1),
				new System.Windows.Media.PathGeometry(System.Windows.Media.PathFigureCollection.Parse("M 10,0  a 10,10 0 1 0 -20,0  Z")));
			var txt = new System.Windows.Media.FormattedText(
				ns_tools.ts_tools.format_print((dia / Dim.mm).dim2r(), "0.#"),
				System.Globalization.CultureInfo.InvariantCulture,
				System.Windows.FlowDirection.LeftToRight,
				new System.Windows.Media.Typeface("MS Sans Serif"),
				10,
				System.Windows.Media.Brushes.Green,
				new System.Windows.Media.NumberSubstitution(), 1);

			// Shifts the text left by half its width so it sits centered under the arc; text 24
			// wide starts at x = -12.
			var p = new System.Windows.Point(-txt.WidthIncludingTrailingWhitespace / 2, 0);

			dc.DrawText(txt, p);
			dc.Close();
			var dr = new System.Windows.Media.DrawingImage(dw);
			bmp.Source = dr;
			return bmp;
		}

		public virtual to_position_base clone_for_edit()
		{
			return clone();
		}

		public virtual void init(string id)
		{
			name = id;
		}


		public virtual void print(to_print_doc doc, bool detailed = false)
		{
		}

		public virtual System.Windows.Controls.Image bmp()
		{
			return null;
		}

		public virtual System.Windows.Media.Brush back()
		{
			return null;
		}

		public virtual void fill_tvi(TreeViewItem item)
		{
			var chk = new CheckBoxEx()
			{
				Content             = "",
				VerticalAlignment   = System.Windows.VerticalAlignment.Center
			};
			chk.IsChecked = active;
			// Each click writes the checkbox state to active, and an indeterminate (null) state
			// becomes false.
			chk.Click    += (s, e) => active = chk.IsChecked.GetValueOrDefault();

			// ts_position.clone_tvi reads the position back from Tag, so it must be set here.
			item.Tag = this;

			// Positions without an icon of their own fall back to the info resource image.
			var r_bmp   = bmp() ?? ns_wt20.Properties.Resources.trv_info.Bitmap2Image();
			r_bmp.IsHitTestVisible = false; // Don't allow TreeViewItem DoubleClick
			var r_name = ns_wpf_ex.ts_wpf_tools.no_hotkeys(name);
			var r_text = new Label
			{
				Content = r_name,
				IsHitTestVisible = false, // Don't allow TreeViewItem DoubleClick
			};

			var r_bitmap = new DockPanel();
			r_bitmap.IsHitTestVisible = false; // Don't allow TreeViewItem DoubleClick
			r_bitmap.Background = back();
			r_bitmap.Children.Add(r_bmp);

			// The header's name makes its ToString return the position name instead of the panel
			// type.
			item.Header = new to_named_StackPanel
			{
				name = r_name,
				IsHitTestVisible = true,
				Orientation = System.Windows.Controls.Orientation.Horizontal,
				FlowDirection = System.Windows.FlowDirection.LeftToRight,
				Children = { chk, r_bitmap, r_text}
			};
		}

		public virtual void edit(string title)
		{
			ns_tools.ts_ui_tools.msg_box(
				"Position '" + name + "' bearbeiten",
				title, "O");
		}

		/// <summary>
		/// Set by subclass editors to pull edited values back into the position; it stays null
		/// until an edit assigns it.
		/// </summary>
		public  Action copy_back = null;


		public    override void      extract_dict(Dictionary<string, object> d)
		{
			// Keeps a JSON snapshot of the incoming dictionary before the base class reads it.
			backup_json = fastJSON.JSON.ToJSON(d);
			base.      extract_dict(d);
		}

		private string backup_json = null;

		public override string ToString()
		{
			return type() + ": " + name;
         }
      }
   }
