/*
 * Binds the reorder window to a List<T>. set_data fills the list with ts_tools.clone of each
 * element as the Tag, and get_data builds a new list from those Tags in the current display order.
 */
using System.Collections.Generic;
using System.Windows.Controls;

using ns_tools;
using ns_wpf_ex;

namespace ns_wt20
{
	public class frm_betrp<T> : ns_wt20.frm_betrp, ti_transfer_data<List<T>> where T:ti_ini_dict,new()
	{
		#region ti_transfer_data<List<T>>
		public void get_data(ref List<T> data) {
			List<T> list=new List<T>();
			
			foreach (object item in lbx_betrp.Items) {
				list.Add((T)((ListBoxItem)item).Tag);
			}
			
			// The caller's reference is replaced with the new list rather than having its contents
			// changed.
			data=list;
		}
		
		public void set_data(List<T> data) {
			lbx_betrp.Items.Clear();
			
			foreach (T d in data) {
				lbx_betrp.Items.Add(new ListBoxItem(){Content=d.ToString(),Tag=ts_tools.clone<T>(d)});
			}
		}
		#endregion
	}
}
