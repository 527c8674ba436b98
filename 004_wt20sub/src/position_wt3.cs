/*
 * Follows the same pattern as to_position_wt but with a to_kuehler_input_tw. The input is stored
 * as a nested dictionary under "kuehler", copied on clone by an as_dict/extract_dict round trip,
 * and edited in a sub_wt3 view.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using ns_tools;

namespace ns_wt20
{
	public class to_position_wt3 : to_position_base
	{
		const    string en_kuehler   = "kuehler";
		to_kuehler_input_tw kuehler_input  = new to_kuehler_input_tw();
		
		public to_position_wt3()
		{
		}

		public override to_position_base clone()
		{
			var r = new to_position_wt3();

			r.init(name);

			var d = as_dict();
			// The round trip fills the new instance's fresh kuehler_input from this one, so the
			// clone does not share the object.
			r.extract_dict(d);

			return r;
		}

		public override Image bmp()
		{
			return ns_wt20.Properties.Resources.trv_project.Bitmap2Image();
		}

		public override void edit(string title)
		{
			sub_wt3 sub        = new sub_wt3();
			          sub.position = this;
			          sub.set_data(kuehler_input);
			          sub.reset_dirty();
			// copy_back captures the editor and reads its values back into kuehler_input when
			// invoked.
			copy_back          = () => sub.get_data(ref kuehler_input);

			ts_wt_main.create_position("sub_wt3", "Wärmetauscher (TW dim)",
				sub,
				this,
            ts_wt_main.settings.sub_as_float
         );
        }

		public override string type()
		{
			return "wt3";
		}

		public override void extract_dict(Dictionary<string, object> d)
		{
			base.extract_dict(d);
			if (d.ContainsKey(en_kuehler))
			{
				var dd = d[en_kuehler] as Dictionary<string, object>;

				if (dd != null)
				{
					kuehler_input.extract_dict(dd);
				}
			}
		}

      public override Dictionary<string, object> as_dict()
      {
         var d = base.as_dict();

         d[en_kuehler] = kuehler_input.as_dict();
         return d;
      }
   }
}
