/*
 * Extends TreeView with keyboard-driven delete, inline rename, edit, and copy and paste of items;
 * all of these shortcuts are ignored while an inline rename is active. The public delegate fields
 * can replace or veto most actions, and the allow flags gate the built-in behaviour. Copy stores
 * only a reference in a static field shared by every instance. Paste asks f_clone_item for a new
 * item and hands it to add_to_tgt, which refuses items sitting in a tree with a different
 * DataFormat and otherwise inserts under the selection or at the root.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Threading;

using static ns_tools.ts_tools;

namespace ns_wpf_ex
{

public class TreeViewEx : TreeView
{
        public const string rcs_info = "$URL: https://203.0.113.21:3793/svn/repo/trunk/wpf_ex/TreeViewEx.cs $$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $$Author: mmuster $$Id: TreeViewEx.cs 3509 2021-10-11 07:59:15Z mmuster $";

public string				DataFormat { get; set; } = "";
/// <summary>
/// Shared by all TreeViewEx instances, so a copy in one tree can be pasted into another; it holds
/// the item itself, not a clone.
/// </summary>
public static TreeViewItem	clip_item;



public bool			allow_del_selected  	{ get; set; } = false;
public bool			allow_rename_selected	{ get; set; } = false;
public bool			allow_rename_on_click	{ get; set; } = false;
/// <summary>
/// True from the moment the rename TextBox gets focus until it loses focus; while it is set,
/// OnPreviewKeyDown lets keys through to the TextBox.
/// </summary>
public bool			in_edit 				{ get; protected set; } = false;

/// <summary>
/// Without this delegate paste does nothing; it receives the clip item, which is null if nothing
/// was copied.
/// </summary>
public	Func<TreeViewItem,TreeViewItem>		f_clone_item = null;

public Func<TreeView,TreeViewItem,bool>		f_query_del_selected = null;

public Action<TreeView,TreeViewItem>		f_rename_selected = null;
public Func<TreeView,TreeViewItem,string>	f_rename_text = null;
public Action<TreeView,TreeViewItem,string>	f_rename_done = null;

public Action<TreeView,TreeViewItem>		f_edit_selected = null;

/// <summary>
/// Walks upward from depObj, using the visual parent for Visual objects and the logical Parent for
/// content elements, and returns null on reaching any other object; the starting object itself can
/// match.
/// </summary>
public static T FindParentControlIncludingMe<T>(DependencyObject depObj) where T : DependencyObject
	{
		while (depObj != null)
		{

		if (depObj is T)
		return (depObj as T);

		if (depObj is System.Windows.Media.Visual)
		depObj = VisualTreeHelper.GetParent(depObj);
		else
		{
		var	fce	= depObj as FrameworkContentElement;
		if	(fce!=null)
		depObj = fce.Parent;		
		else
		depObj = null;
		}
		}
		return null;
	}


/// <summary>
/// Same walk as above, but the type test runs only after each step, so depObj itself never matches.
/// </summary>
public static T FindParentControlExcludingMe<T>(DependencyObject depObj) where T : DependencyObject
	{
		while (depObj != null)
		{
		if (depObj is System.Windows.Media.Visual)
		depObj = VisualTreeHelper.GetParent(depObj);
		else
		{
		var	fce	= depObj as FrameworkContentElement;
		if	(fce!=null)
		depObj = fce.Parent;		
		else
		depObj = null;
		}

		if (depObj is T)
		return (depObj as T);
		}
		return null;
	}



        public void add_to_tgt(TreeViewItem item, bool on_end=false)
        {
		if	(item==null)
		return;

		// An item whose tree has a different DataFormat is rejected; an item not inside any
		// TreeViewEx passes.
		if	(FindParentControlExcludingMe<TreeView>(item) is TreeViewEx tex &&
			tex.DataFormat!=DataFormat)	
		return;


		bool on_item;
		TreeViewItem sel = null;
		// With on_end, or with nothing selected, the item goes to the root; otherwise it becomes
		// the last child of the selected item.
		if	(on_end)
		on_item = false;
		else	
		on_item = (sel=SelectedItem as TreeViewItem)!=null;

		if	(on_item)
		sel.Items.Add(item);
		else
		Items.Add(item);		

		// Selecting the new item makes it the target of the next paste, so repeated pastes nest
		// one inside the other.
		item.IsSelected=true;
		item.BringIntoView();
		}

        public void copy2clip()
        {
		clip_item = SelectedItem as TreeViewItem;
		}

        public void paste_clip()
        {
		if (f_clone_item!=null)
		add_to_tgt(f_clone_item(clip_item));	
		}

		public void edit_selected()
		{
			if (SelectedItem is TreeViewItem sel && 
				f_edit_selected!=null)
			f_edit_selected(this,sel);
		}

        public void del_selected()
        {
		if	(allow_del_selected)
		{
		if (SelectedItem is TreeViewItem sel)
			{
			// A null query delegate deletes without asking; a false answer keeps the item.
			if (f_query_del_selected==null || f_query_del_selected(this,sel))
				unlink_tvi(sel);
			}
		}
		}


		public ItemCollection owning_collection(TreeViewItem item)
		{
		// Items not nested under a TreeViewItem are treated as roots of this tree.
		if (item.Parent is TreeViewItem titem)
		return titem.Items;
		else	
		return Items;
		}


        public void unlink_tvi(TreeViewItem item)
		{
		owning_collection(item).Remove(item);		
		}



        public void rename_selected()
        {
		if (SelectedItem is TreeViewItem sel)
		{
			// A custom rename delegate takes precedence over allow_rename_selected, which only
			// gates the built-in inline editor.
			if (f_rename_selected!=null)
			f_rename_selected(this,sel);
			else
			if (allow_rename_selected)
			{
			if (sel!=null)
			do_rename_tvi(sel);
			}
		}
		}


		private void do_rename_tvi(TreeViewItem item)
		{

		string	txt = null;
		// Without f_rename_text the header must be a string; any other header ends the rename
		// before anything changes.
		if	(f_rename_text!=null)
		txt = f_rename_text(this,item);
		else
		txt = item.Header as string;

		if (txt==null)
		return;

		var old_header = item.Header;


            var rename_ok = true;

            var tbx = new TextBox();

			tbx.Text = txt;

			// OK

			void e0(object o, RoutedEventArgs e) 
			{
			txt = tbx.Text;		

			in_edit = false;		

			// Escape clears rename_ok, so focus leaving the box restores the old header; Return
			// leaves it set and commits the text. When f_rename_done is set, it takes the place of
			// the default header assignment.
			if	(rename_ok) 
				{
				if	(f_rename_done!=null)
				f_rename_done(this,item,txt);
				else 
				item.Header = txt;
				}
			else 
				item.Header = old_header;
			}

            tbx.LostFocus += new RoutedEventHandler(e0);

			// PreviewKeyDown

            void e1(object o, KeyEventArgs e) 
			{
			switch (e.Key) 
			{
			case Key.Escape:
            rename_ok = false;
			// Moving focus to the item makes the box lose focus, which ends the edit through e0.
			item.Focus();
			e.Handled = true;
				break;
			case Key.Return:
			item.Focus();
			e.Handled = true;
				break;
			}
			}

			tbx.PreviewKeyDown += new KeyEventHandler(e1);



			tbx.SelectionStart = 0;
			tbx.SelectionLength = txt.Length;


			item.Header = tbx;

			// The tree takes focus first; the dispatcher call then sets in_edit and focuses the
			// TextBox at Render priority.
			Focus();

            Dispatcher.CurrentDispatcher.Invoke(
									() =>
											{
											in_edit = true;
											tbx.Focus();
											}
                                        ,DispatcherPriority.Render);
		}


        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
		{
            // Marked handled so handlers registered without handledEventsToo skip it; the double
            // click then opens the selected item through edit_selected.
            e.Handled = true;
			leave_edit_mode();
			base.OnPreviewMouseDoubleClick(e);
			edit_selected();
		}


		public void	leave_edit_mode()
		{
        if (SelectedItem is TreeViewItem sel)
		sel.IsSelected = true;
		}

		public void	deselect()
		{
        if (SelectedItem is TreeViewItem sel)
		sel.IsSelected = false;
		}


        protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
		// Base handling runs first. The shortcuts below act only when no inline rename is in
		// progress, so Return, Delete and F2 reach the TextBox during an edit.
		base.OnPreviewKeyDown(e);
		if	(!in_edit)
		{
		switch (e.Key)
		{
		case Key.Delete:
		del_selected();
		e.Handled = true;
		break;
		case Key.Return:
		edit_selected();
		e.Handled = true;
		break;

		case Key.C:
		if ((Keyboard.Modifiers & ModifierKeys.Control)!=0)
			{
			copy2clip();
			e.Handled=true;
			}
		break;
		case Key.V:
		if ((Keyboard.Modifiers & ModifierKeys.Control)!=0)
			{
			paste_clip();
			e.Handled=true;
			}
		break;
		case Key.Insert:
		// Ctrl+Insert copies and Shift+Insert pastes, matching Ctrl+C and Ctrl+V; with both
		// modifiers held, copy wins.
		if	((Keyboard.Modifiers & ModifierKeys.Control)!=0)
			{
			copy2clip();
			e.Handled=true;
			}
		else
		if	((Keyboard.Modifiers & ModifierKeys.Shift)!=0)
			{
			paste_clip();
			e.Handled=true;
			}
		break;


		case Key.F2:
		rename_selected();
		e.Handled=true;
		break;
		}
		}

		}
            }

        }
