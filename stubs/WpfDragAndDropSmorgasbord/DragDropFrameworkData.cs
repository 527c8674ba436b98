// Stand-in for the WpfDragAndDropSmorgasbord drag-and-drop framework, written for WT20: only what WT20 uses.
// Tree items dragged within or between TreeViews (moved, or with Ctrl copied through f_clone_item),
// and files dropped from outside, made into tree items by f_create_file_drop_tvi.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using WpfDragAndDropSmorgasbord.DragDropFramework;

namespace WpfDragAndDropSmorgasbord.DragDropFrameworkData
{
    /// <summary>What a tree drag carries: the item and the container (the tree) it was dragged from.</summary>
    public class TreeViewDragItem<TContainer, TItem>
        where TContainer : ItemsControl
        where TItem : ItemsControl
    {
        public TContainer container;
        public TItem item;
    }

    /// <summary>Drags the TItem under the mouse out of its TContainer.</summary>
    public class TreeViewDataProvider<TContainer, TItem> : DataProvider
        where TContainer : ItemsControl
        where TItem : ItemsControl
    {
        public TreeViewDataProvider(string format) : base(format)
        {
        }

        public override object find_data(UIElement source, DependencyObject hit)
        {
            // no drag out of a text being edited (a rename in the tree)
            if (source is TContainer container && tree_tools.find_ancestor<TextBoxBase>(hit, source) == null &&
                tree_tools.find_ancestor<TItem>(hit, source) is TItem item)
                return new TreeViewDragItem<TContainer, TItem> { container = container, item = item };
            return null;
        }
    }

    /// <summary>
    /// Drops a dragged TItem into the TItem under the mouse (or the tree itself): with Ctrl a copy made by f_clone_item,
    /// else the item itself is moved, if f_move_item(source tree, target tree, item, drop) allows it.
    /// </summary>
    public class TreeViewDataConsumer<TContainer, TItem> : DataConsumer
        where TContainer : ItemsControl
        where TItem : ItemsControl
    {
        public Func<TItem, TItem> f_clone_item;
        public Func<TContainer, TContainer, TItem, bool, bool> f_move_item;

        public TreeViewDataConsumer(string[] formats) : base(formats)
        {
        }

        public override DragDropEffects drop(UIElement target, DragEventArgs e, bool drop)
        {
            var d = formats.Select(f => e.Data.GetData(f)).OfType<TreeViewDragItem<TContainer, TItem>>().FirstOrDefault();
            if (d == null || !(target is TContainer tgt))
                return DragDropEffects.None;
            ItemsControl into = tree_tools.find_ancestor<TItem>(e.OriginalSource as DependencyObject, target);
            into = into ?? tgt;

            if ((e.KeyStates & DragDropKeyStates.ControlKey) != 0 && f_clone_item != null)
            {
                if (drop)
                    insert(into, f_clone_item(d.item));
                return DragDropEffects.Copy;
            }

            // not into itself, below itself or where it already is
            var from = ItemsControl.ItemsControlFromItemContainer(d.item);
            for (var p = into; p != null; p = ItemsControl.ItemsControlFromItemContainer(p))
                if (p == d.item)
                    return DragDropEffects.None;
            if (from == null || from == into)
                return DragDropEffects.None;
            if (f_move_item != null && !f_move_item(d.container, tgt, d.item, drop))
                return DragDropEffects.None;
            if (drop)
            {
                from.Items.Remove(d.item);
                insert(into, d.item);
            }
            return DragDropEffects.Move;
        }
    }

    /// <summary>Drops files: f_create_file_drop_tvi makes a tree item of each file name, put into the item under the mouse (or the tree).</summary>
    public class FileDropConsumer : DataConsumer
    {
        public Func<string, TreeViewItem> f_create_file_drop_tvi;

        public FileDropConsumer(string[] formats) : base(formats)
        {
        }

        public override DragDropEffects drop(UIElement target, DragEventArgs e, bool drop)
        {
            var files = formats.Select(f => e.Data.GetData(f) as string[]).FirstOrDefault(a => a != null);
            ItemsControl into = tree_tools.find_ancestor<TreeViewItem>(e.OriginalSource as DependencyObject, target);
            into = into ?? target as ItemsControl;
            if (files == null || into == null || f_create_file_drop_tvi == null)
                return DragDropEffects.None;
            if (drop)
                foreach (var file in files)
                    insert(into, f_create_file_drop_tvi(file));
            return DragDropEffects.Copy;
        }
    }
}
