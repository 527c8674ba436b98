/*
 * Heat exchanger position with a to_kuehler_input_tw2, serialized under "kuehler" like the other
 * variants. Its tree icon is a pipe drawing whose colour and label come from the input data, shown
 * on a light pink background.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;
using ns_tools;

namespace ns_wt20
{
	public class to_position_wt4 : to_position_base
	{
		public const string type_id = "wt4";
		const    string en_kuehler   = "kuehler";
		to_kuehler_input_tw2 kuehler_input  = new to_kuehler_input_tw2();
		
		public to_position_wt4()
		{
		}

		public override to_position_base clone()
		{
			var r = new to_position_wt4();

			r.init(name);

			var d = as_dict();
			r.extract_dict(d);

			return r;
		}

		public override Image bmp()
		{
			// Red when the air is heated (for example in 20, out 35); blue when it cools or stays
			// equal. The label shows rohr_adia_org.
			return rohr_bmp(kuehler_input.luft_temp_ein < kuehler_input.luft_temp_aus ? Brushes.Red : Brushes.CornflowerBlue, kuehler_input.rohr_adia_org);
		}

		public override Brush back()
		{
			return Brushes.LightPink;
		}

		public override void edit(string title)
		{
			sub_wt4   sub = new sub_wt4();
            sub.position = this;
            sub.set_data(kuehler_input);
            // The value-change handler runs once after loading and before reset_dirty, so any
            // dirty state it sets is cleared.
            sub.any_ValueChanged(null, null);
			sub.reset_dirty();
			copy_back = () => sub.get_data(ref kuehler_input);

			// Unlike the other variants, the caller's title is passed on as the window title.
			ts_wt_main.create_position("sub_wt4", title,
				sub,
				this,
            ts_wt_main.settings.sub_as_float
         );
        }

		public override string type()
		{
			return type_id;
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
