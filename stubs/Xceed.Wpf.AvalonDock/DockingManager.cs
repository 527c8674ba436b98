// Stand-in for AvalonDock (Xceed.Wpf.AvalonDock), written for WT20: only what WT20 uses.
// The DockingManager shows the panes of its Layout's RootPanel side by side (or one below the other),
// each pane a TabControl, with a GridSplitter between them; it keeps track of the active anchorable.
using System;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock
{
    public class DockingManager : Border
    {
        LayoutRoot layout;
        internal LayoutAnchorable active;

        /// <summary>The layout shown: a LayoutRoot whose RootPanel holds the panes.</summary>
        public LayoutRoot Layout
        {
            get { return layout; }
            set
            {
                if (layout != null)
                    layout.manager = null;
                layout = value;
                if (layout != null)
                    layout.manager = this;
                rebuild();
            }
        }

        /// <summary>The Content of the active anchorable (null if none is active).</summary>
        public object ActiveContent => active?.Content;

        public event EventHandler ActiveContentChanged;

        internal void set_active(LayoutAnchorable a)
        {
            if (active == a)
                return;
            active = a;
            ActiveContentChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Lays the panes of the root panel out anew.</summary>
        internal void rebuild()
        {
            if (Child is Grid old)
                old.Children.Clear();
            var grid = new Grid();
            var panel = layout?.RootPanel;
            if (panel != null)
            {
                bool horizontal = panel.Orientation == Orientation.Horizontal;
                for (int i = 0; i < panel.Children.Count; i++)
                {
                    if (i > 0)
                        add_cell(grid, horizontal, new GridSplitter
                            {
                            ResizeBehavior = GridResizeBehavior.PreviousAndNext,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Stretch,
                            Width = horizontal ? 5 : double.NaN,
                            Height = horizontal ? double.NaN : 5,
                            }, GridLength.Auto);
                    add_cell(grid, horizontal, panel.Children[i].tabs, new GridLength(1, GridUnitType.Star));
                }
            }
            Child = grid;
        }

        static void add_cell(Grid grid, bool horizontal, UIElement e, GridLength size)
        {
            if (horizontal)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = size });
                Grid.SetColumn(e, grid.ColumnDefinitions.Count - 1);
            }
            else
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = size });
                Grid.SetRow(e, grid.RowDefinitions.Count - 1);
            }
            grid.Children.Add(e);
        }
    }
}
