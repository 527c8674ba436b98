/*
 * A heat exchanger variant with no input data of its own. It serializes only the base fields and
 * opens a sub_wt2 editor that is given just the position.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using ns_tools;

namespace ns_wt20
{
	public class to_position_wt2 : to_position_base
	{
		const    string en_kuehler   = "kuehler";
		
		public to_position_wt2()
		{
		}

		public override to_position_base clone()
		{
			var r = new to_position_wt2();

			r.init(name);

			var d = as_dict();
			r.extract_dict(d);

			return r;
		}

		public override Image bmp()
		{
			return ns_wt20.Properties.Resources.trv_project.Bitmap2Image();
		}

		public override void edit(string title)
		{
			sub_wt2   sub = new sub_wt2();
			sub.position = this;
			// Unlike the other heat exchanger positions, no input is loaded into the editor and
			// copy_back is not assigned.
			sub.reset_dirty();

			ts_wt_main.create_position("sub_wt2", "Wärmetauscher (TW double)",
				sub,
				this,
            ts_wt_main.settings.sub_as_float
         );
        }

		public override string type()
		{
			return "wt2";
		}

		public override void extract_dict(Dictionary<string, object> d)
		{
			base.extract_dict(d);
		}

      public override Dictionary<string, object> as_dict()
      {
         var d = base.as_dict();

         return d;
		}
	}
}
