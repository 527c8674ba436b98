// Stand-in for AvalonDock (Xceed.Wpf.AvalonDock), written for WT20: only what WT20 uses.
// A LayoutAnchorable is one panel: a tab of its pane, or, after Float(), a window of its own.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.AvalonDock.Layout
{
    public class LayoutAnchorable
    {
        internal LayoutAnchorablePane pane;
        internal TabItem tab;
        Window window;
        DockingManager float_manager;
        TextBlock header_text;
        string title;
        object content;
        bool is_active;

        /// <summary>
        /// Only stored here, since this stub has no layout serializer; in AvalonDock, ContentId is
        /// what matches the panels when a saved layout is loaded again.
        /// </summary>
        public string ContentId { get; set; }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                if (header_text != null)
                    header_text.Text = value;
                if (window != null)
                    window.Title = value;
            }
        }

        public object Content
        {
            get { return content; }
            set
            {
                content = value;
                if (tab != null)
                    tab.Content = value;
                if (window != null)
                    window.Content = value;
            }
        }

        DockingManager manager => pane?.manager ?? float_manager;

        /// <summary>The active anchorable's tab is selected (or its window activated); one at a time is active.</summary>
        public bool IsActive
        {
            get { return is_active; }
            set
            {
                if (is_active == value)
                    return;
                is_active = value;
                var m = manager;
                if (m != null)
                {
                    var prev = m.active;
                    if (value && prev != null && prev != this)
                    {
                        prev.is_active = false;
                        prev.IsActiveChanged?.Invoke(prev, EventArgs.Empty);
                    }
                    if (value || prev == this)
                        m.set_active(value ? this : null);
                }
                if (value)
                {
                    if (window != null)
                        window.Activate();
                    else if (tab != null)
                        tab.IsSelected = true;
                }
                IsActiveChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler IsActiveChanged;
        public event EventHandler<CancelEventArgs> Closing;
        public event EventHandler Closed;

        internal TabItem dock(LayoutAnchorablePane p)
        {
            pane = p;
            header_text = new TextBlock { Text = title, VerticalAlignment = VerticalAlignment.Center };
            var btn_close = new Button { Content = "\u00D7", Padding = new Thickness(3, 0, 3, 0), Margin = new Thickness(4, 0, 0, 0), Background = null, BorderBrush = null, Focusable = false };
            btn_close.Click += (s, e) => Close();
            var header = new StackPanel { Orientation = Orientation.Horizontal };
            header.Children.Add(header_text);
            header.Children.Add(btn_close);
            tab = new TabItem { Header = header, Content = content, Tag = this };
            return tab;
        }

        internal void undock(TabItem t)
        {
            t.Content = null;
            tab = null;
            header_text = null;
            if (window == null)
            {
                if (is_active)
                    IsActive = false;
                pane = null;
            }
        }

        /// <summary>Takes the anchorable out of its pane and shows it in a window of its own.</summary>
        public void Float()
        {
            if (window != null)
                return;
            var m = manager;
            var size = pane?.tabs.RenderSize ?? Size.Empty;
            // The floating panel is a plain WPF Window, and the anchorable leaves the layout: its
            // pane is cleared below, and this stub has no Dock() to bring it back. In AvalonDock,
            // Float() moves the anchorable into one of the layout root's floating windows, where
            // it stays part of the layout and Dock() can return it to its previous place.
            window = new Window { Title = title };
            if (size.Width > 0 && size.Height > 0)
            {
                window.Width = size.Width;
                window.Height = size.Height;
            }
            else
                window.SizeToContent = SizeToContent.WidthAndHeight;
            var owner = m == null ? null : Window.GetWindow(m);
            if (owner != null && owner.IsVisible)
            {
                window.Owner = owner;
                window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            float_manager = m;
            pane?.Children.Remove(this);
            pane = null;
            window.Content = content;
            window.Activated += (s, e) => IsActive = true;
            window.Closing += (s, e) =>
            {
                var ce = new CancelEventArgs();
                Closing?.Invoke(this, ce);
                e.Cancel = ce.Cancel;
            };
            window.Closed += (s, e) =>
            {
                window.Content = null;
                window = null;
                IsActive = false;
                float_manager = null;
                Closed?.Invoke(this, EventArgs.Empty);
            };
            window.Show();
        }

        /// <summary>Closes the anchorable (unless a Closing handler cancels): its tab is removed or its window closed.</summary>
        public void Close()
        {
            if (window != null)
            {
                window.Close();
                return;
            }
            var ce = new CancelEventArgs();
            Closing?.Invoke(this, ce);
            if (ce.Cancel)
                return;
            IsActive = false;
            pane?.Children.Remove(this);
            Closed?.Invoke(this, EventArgs.Empty);
        }
    }
}
