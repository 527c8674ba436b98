/*
 * A window for ordering and editing list box entries, each a ListBoxItem whose Tag holds a data
 * object and whose Content shows that object's ToString text. The move buttons remove the selected
 * item, reinsert it at its new index and select it again there. Rename and clone leave the data
 * work to the f_rename and f_clone delegates that the caller sets.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

using ns_tools;
using ns_wpf_ex;

namespace ns_wt20
{
	/// <summary>
	/// Interaktionslogik für frm_betrp.xaml
	/// </summary>
	public partial class frm_betrp : WindowEx
	{
		public frm_betrp()
		{
			this.InitializeComponent();
		}

		private void btn_top_Click(object sender, RoutedEventArgs e) {
			int idx=lbx_betrp.SelectedIndex;
			if (idx>0) {
				object item=lbx_betrp.SelectedItem;
				
				lbx_betrp.Items.RemoveAt(idx);
				lbx_betrp.Items.Insert(0,item);
				
				lbx_betrp.SelectedIndex=0;
			}
		}
		
		private void btn_up_Click(object sender, RoutedEventArgs e) {
			int idx=lbx_betrp.SelectedIndex;
			if (idx>0) {
				object item=lbx_betrp.SelectedItem;
				
				lbx_betrp.Items.RemoveAt(idx);
				lbx_betrp.Items.Insert(idx-1,item);
				
				lbx_betrp.SelectedIndex=idx-1;
			}
		}
		private void btn_dn_Click(object sender, RoutedEventArgs e) {
			int idx=lbx_betrp.SelectedIndex;
			if (idx>=0 && idx<lbx_betrp.Items.Count-1) {
				object item=lbx_betrp.SelectedItem;
				
				lbx_betrp.Items.RemoveAt(idx);
				lbx_betrp.Items.Insert(idx+1,item);
				
				lbx_betrp.SelectedIndex=idx+1;
			}
		}
		private void btn_bottom_Click(object sender, RoutedEventArgs e) {
			int idx=lbx_betrp.SelectedIndex;
			int count=lbx_betrp.Items.Count;
			if (idx>=0 && idx<count-1) {
				object item=lbx_betrp.SelectedItem;
				
				lbx_betrp.Items.RemoveAt(idx);
				// After RemoveAt the list holds count-1 items, so inserting at count-1 appends the
				// item: with 5 items and index 1 selected, the item goes to index 4.
				lbx_betrp.Items.Insert(count-1,item);
				
				lbx_betrp.SelectedIndex=count-1;
			}
		}
		
		/// <summary>
		/// Receives the selected Tag object and returns true when the list text should be refreshed
		/// from that object's ToString.
		/// </summary>
		public Func<object,bool> f_rename;
		private void btn_rename_Click(object sender, RoutedEventArgs e) {
			object item=lbx_betrp.SelectedItem;
			if (item!=null) {
				ListBoxItem lbi=(ListBoxItem)item;
				if (f_rename!=null && f_rename(lbi.Tag)) {
					lbi.Content=lbi.Tag.ToString();
				}
			}
		}
		
		public Func<object,object> f_clone;
		private void btn_clone_Click(object sender, RoutedEventArgs e) {
			int idx=lbx_betrp.SelectedIndex;
			if (idx>=0) {
				object item=lbx_betrp.SelectedItem;
				ListBoxItem lbi=(ListBoxItem)item;
				
				if (f_clone!=null) {
					object clone=f_clone(lbi.Tag);
					if (clone!=null) {
						// The clone is added at the end of the list, not next to its source, and
						// becomes the selection.
						lbx_betrp.Items.Add(new ListBoxItem(){Content=clone.ToString(),Tag=clone});
						lbx_betrp.SelectedIndex=lbx_betrp.Items.Count-1;
					}
				}
			}
		}
		
		private void btn_del_Click(object sender, RoutedEventArgs e) {
			int idx=lbx_betrp.SelectedIndex;
			// Index 0 is never removed by this button, and -1 (no selection) also fails this test.
			if (idx>0) {
				lbx_betrp.Items.RemoveAt(idx);
			}
		}
	}
}
