/*
 * A folder-like tree position with no data of its own: it shows a folder icon, its editor is only
 * a message box, and it serializes just what the base class writes.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using ns_tools;

namespace ns_wt20
{
	public class to_position_meta : to_position_base
	{
		public override to_position_base clone()
		{
			var r = new to_position_meta();

			// Only the name is carried over to the clone.
			r.init(name);

			return r;
		}

		public override System.Windows.Controls.Image bmp()
		{
			return ns_wt20.Properties.Resources.trv_folder.Bitmap2Image();
		}

		public override void edit(string title)
		{
			ns_tools.ts_ui_tools.msg_box(
				"Ordner '" + name  + "' bearbeiten",
				title, "O");
		}

		public override string type()
		{
			return "meta";
		}

		public override void extract_dict(Dictionary<string, object> d)
		{
			base.extract_dict(d);
		}

		public override Dictionary<string, object> as_dict()
		{
			var r = base.as_dict();
			return r;
		}
	}
}
