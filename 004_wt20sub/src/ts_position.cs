/*
 * Helpers for the position tree. clone_tvi copies a tree item and all of its children, giving each
 * a freshly cloned position. init registers the listed position types with tle_pos_tree.
 */
using System.Windows.Controls;
using ns_clarion;
using ns_tools;
using ns_wpf_ex;
using static ns_tools.ts_tools;

namespace ns_wt20
{
	public static class ts_position
	{
		public static int static_id;

		public static TreeViewItem clone_tvi(TreeViewItem item)
		{
			if (item == null) {
				return null;
			}

			var new_tvi = new TreeViewItem();
			// Tag must hold a to_position_base, as fill_tvi sets it; anything else makes the cast
			// throw.
			var pos     = (to_position_base) item.Tag;
			var new_pos = pos.clone();

			// A clone of the wrong type only raises a message box, and copying continues with that
			// clone.
			if (pos.GetType() != new_pos.GetType())
			{
				ns_tools.ts_ui_tools.msg_box("Fehler bei to_position_base.clone()");
			}

			new_pos.fill_tvi(new_tvi);

			foreach (object o in item.Items)
			{
				TreeViewItem sub = clone_tvi(o as TreeViewItem);

				// Children that are not TreeViewItems yield null and are skipped.
				if (sub != null)
					new_tvi.Items.Add(sub);
			}

			return new_tvi;
		}

		public static void init()
		{
			tle_pos_tree.register<to_position_meta>();
			tle_pos_tree.register<to_position_file>();
			tle_pos_tree.register<to_position_wt>();
			tle_pos_tree.register<to_position_wt2>();
			tle_pos_tree.register<to_position_wt3>();
			tle_pos_tree.register<to_position_wt4>();
			tle_pos_tree.register<to_position_wt4_result>();
			tle_pos_tree.register<to_position_wt5>();
			tle_pos_tree.register<to_position_ta>();
			tle_pos_tree.register<to_position_misc>();
			tle_pos_tree.register<to_position_wrg>();
		}
	}
}
