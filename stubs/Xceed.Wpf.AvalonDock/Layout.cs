// Stand-in for AvalonDock (Xceed.Wpf.AvalonDock), written for WT20: only what WT20 uses.
// The layout model: a LayoutRoot holds one LayoutPanel, the panel a row (or column) of LayoutAnchorablePanes,
// each pane its LayoutAnchorables, shown as the tabs of the pane's TabControl.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;

namespace Xceed.Wpf.AvalonDock.Layout
{
    public class LayoutRoot
    {
        internal DockingManager manager;
        LayoutPanel root_panel;

        public LayoutPanel RootPanel
        {
            get { return root_panel; }
            set
            {
                if (root_panel != null)
                    root_panel.root = null;
                root_panel = value;
                if (root_panel != null)
                    root_panel.root = this;
                manager?.rebuild();
            }
        }
    }

    public class LayoutPanel
    {
        internal LayoutRoot root;
        Orientation orientation = Orientation.Horizontal;

        public ObservableCollection<LayoutAnchorablePane> Children { get; } = new ObservableCollection<LayoutAnchorablePane>();

        public LayoutPanel()
        {
            Children.CollectionChanged += (s, e) =>
            {
                foreach (var pane in Children)
                    pane.panel = this;
                root?.manager?.rebuild();
            };
        }

        /// <summary>Horizontal: the panes side by side; Vertical: one below the other.</summary>
        public Orientation Orientation
        {
            get { return orientation; }
            set
            {
                orientation = value;
                root?.manager?.rebuild();
            }
        }
    }

    public class LayoutAnchorablePane
    {
        internal LayoutPanel panel;
        internal readonly TabControl tabs = new TabControl();

        public ObservableCollection<LayoutAnchorable> Children { get; } = new ObservableCollection<LayoutAnchorable>();

        internal DockingManager manager => panel?.root?.manager;

        public LayoutAnchorablePane()
        {
            Children.CollectionChanged += sync_tabs;
            // a tab chosen or a click into a pane activates its anchorable
            tabs.SelectionChanged += (s, e) =>
            {
                if (e.OriginalSource == tabs && tabs.SelectedItem is TabItem t)
                    ((LayoutAnchorable)t.Tag).IsActive = true;
            };
            tabs.GotKeyboardFocus += (s, e) =>
            {
                if (tabs.SelectedItem is TabItem t)
                    ((LayoutAnchorable)t.Tag).IsActive = true;
            };
        }

        void sync_tabs(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (var t in tabs.Items.Cast<TabItem>().ToList())
                if (!Children.Contains((LayoutAnchorable)t.Tag))
                {
                    tabs.Items.Remove(t);
                    ((LayoutAnchorable)t.Tag).undock(t);
                }
            for (int i = 0; i < Children.Count; i++)
                if (Children[i].tab == null)
                    tabs.Items.Insert(i, Children[i].dock(this));
        }
    }
}
