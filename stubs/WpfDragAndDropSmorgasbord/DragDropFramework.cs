// Stand-in for the WpfDragAndDropSmorgasbord drag-and-drop framework, written for WT20: only what WT20 uses.
// Built on WPF's own DragDrop: a DragManager starts a drag with what its provider finds under the mouse,
// a DropManager hands a drop to the first of its consumers that reads one of the dragged data formats.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfDragAndDropSmorgasbord.DragDropFramework
{
    internal static class tree_tools
    {
        /// <summary>The nearest T at or above d (visual or logical tree), not looking beyond stop.</summary>
        internal static T find_ancestor<T>(DependencyObject d, UIElement stop) where T : DependencyObject
        {
            while (d != null && d != stop && !(d is T))
                d = d is Visual ? VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d);
            return d as T;
        }
    }

    /// <summary>Finds the data to drag at the element under the mouse; it is put into the drag under format.</summary>
    public abstract class DataProvider
    {
        public readonly string format;

        protected DataProvider(string format)
        {
            this.format = format;
        }

        /// <summary>The data to drag for a mouse-down on hit inside source, or null if nothing is to be dragged there.</summary>
        public abstract object find_data(UIElement source, DependencyObject hit);
    }

    /// <summary>Takes drops of the data formats it names.</summary>
    public abstract class DataConsumer
    {
        public readonly string[] formats;

        protected DataConsumer(string[] formats)
        {
            this.formats = formats;
        }

        public bool accepts(IDataObject data) => formats.Any(f => data.GetDataPresent(f));

        /// <summary>The effect a drop on target would have; if drop, it is carried out.</summary>
        public abstract DragDropEffects drop(UIElement target, DragEventArgs e, bool drop);

        /// <summary>Adds item to the items of into, opens into and selects the item.</summary>
        protected static void insert(ItemsControl into, ItemsControl item)
        {
            into.Items.Add(item);
            if (into is TreeViewItem parent)
                parent.IsExpanded = true;
            if (item is TreeViewItem tvi)
                tvi.IsSelected = true;
            item.BringIntoView();
        }
    }

    /// <summary>Mouse-down and a move beyond the system drag distance on source start a drag of the provider's data.</summary>
    public class DragManager
    {
        public DragManager(UIElement source, DataProvider provider)
        {
            Point start = default;
            object data = null;
            source.PreviewMouseLeftButtonDown += (s, e) =>
            {
                start = e.GetPosition(source);
                data = provider.find_data(source, e.OriginalSource as DependencyObject);
            };
            source.PreviewMouseMove += (s, e) =>
            {
                if (data == null)
                    return;
                if (e.LeftButton != MouseButtonState.Pressed)
                {
                    data = null;
                    return;
                }
                var d = e.GetPosition(source) - start;
                if (Math.Abs(d.X) < SystemParameters.MinimumHorizontalDragDistance &&
                    Math.Abs(d.Y) < SystemParameters.MinimumVerticalDragDistance)
                    return;
                var o = data;
                data = null;
                DragDrop.DoDragDrop(source, new DataObject(provider.format, o), DragDropEffects.Move | DragDropEffects.Copy);
            };
        }
    }

    /// <summary>Lets target take drops: the first consumer that reads the dragged data decides the effect and drops it.</summary>
    public class DropManager
    {
        public DropManager(UIElement target, params DataConsumer[] consumers)
        {
            target.AllowDrop = true;
            void handle(DragEventArgs e, bool drop)
            {
                var c = consumers.FirstOrDefault(x => x.accepts(e.Data));
                e.Effects = c == null ? DragDropEffects.None : c.drop(target, e, drop);
                e.Handled = true;
            }
            target.DragEnter += (s, e) => handle(e, false);
            target.DragOver += (s, e) => handle(e, false);
            target.Drop += (s, e) => handle(e, true);
        }
    }
}
