/*
 * A CheckBox that can name a target element, can be pushed into the indeterminate state through a
 * bindable flag, and raises one bubbling CheckedChanged event for both checking and unchecking,
 * recording the resulting state in was_checked.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

/// <summary>
/// "since" .NET 3.0
/// </summary>
namespace ns_wpf_ex
{
    public class CheckBoxEx : CheckBox
    {
        public const string rcs_info = "$URL: https://svn.example/svn/repo_cs/trunk/wpf_ex/CheckBoxEx.cs $$Revision: 3604 $$Date: 2021-11-18 16:04:06 +0100 (Do, 18 Nov 2021) $$Author: dev $$Id: CheckBoxEx.cs 3604 2021-11-18 15:04:06Z dev $";

        /// <summary>
        /// Updated only in OnChecked and OnUnchecked, after CheckedChanged has been raised, so a
        /// handler of that event still reads the previously recorded state here; null until the
        /// first check or uncheck.
        /// </summary>
        public bool? was_checked;

        public static readonly DependencyProperty TargetProperty =
            DependencyProperty.Register("Target", typeof(UIElement), typeof(CheckBoxEx), new PropertyMetadata(null));

        /// <summary>
        /// NameReferenceConverter lets XAML give the target by element name.
        /// </summary>
        [TypeConverter(typeof(System.Windows.Markup.NameReferenceConverter))]
        public UIElement Target
        {
            get { return (UIElement)GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }

        public static readonly DependencyProperty SetIndeterminedProperty = DependencyProperty.Register("SetIndetermined", typeof(bool), typeof(CheckBoxEx), new FrameworkPropertyMetadata(false, SetIndeterminedCallBack));

        /// <summary>
        /// Runs only when the property value actually changes; a change to true sets IsChecked to
        /// null, a change to false leaves IsChecked as it is.
        /// </summary>
        private static void SetIndeterminedCallBack(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var s = (CheckBoxEx)source;
            if ((bool)e.NewValue)
            {
                s.IsChecked = null;     // intermediate state
            }
        }

        public bool SetIndetermined
        {
            get { return (bool)GetValue(SetIndeterminedProperty); }
            set { SetValue(SetIndeterminedProperty, value); }
        }

        #region own event CheckedChanged

        public static readonly RoutedEvent CheckedChangedEvent =
            EventManager.RegisterRoutedEvent("CheckedChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(CheckBoxEx));

        public event RoutedEventHandler CheckedChanged
        {
            add { AddHandler(CheckedChangedEvent, value); }
            remove { RemoveHandler(CheckedChangedEvent, value); }
        }

        /// <summary>
        /// The base call raises the standard Checked event first; moving to the indeterminate state
        /// passes through neither override, so it raises no CheckedChanged.
        /// </summary>
        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            RaiseCheckedChangedEvent();

            was_checked = IsChecked;
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            RaiseCheckedChangedEvent();

            was_checked = IsChecked;
        }

        protected void RaiseCheckedChangedEvent()
        {
            RoutedEventArgs args = new(CheckedChangedEvent);
            RaiseEvent(args);
        }
        #endregion
    }
}
