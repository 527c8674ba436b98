/*
 * Keeps a StackPanel's children separated by generated spacers that are Spacing wide or high. When
 * Spacing changes or the panel initializes, check_spacing scans the children. If their layout does
 * not match, it removes its own spacers and rebuilds the child list with fresh ones between the
 * remaining elements.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ns_wpf_ex
{
    public class StackPanelEx : StackPanel
    {
        public const string rcs_info = "$URL: https://203.0.113.21:3793/svn/repo/trunk/wpf_ex/StackPanelEx.cs $$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $$Author: mmuster $$Id: StackPanelEx.cs 3509 2021-10-11 07:59:15Z mmuster $";

        public static readonly DependencyProperty SpacingProperty =
        DependencyProperty.Register("Spacing", typeof(double), typeof(StackPanelEx),
        new FrameworkPropertyMetadata(0.0, new PropertyChangedCallback(ValueDimPropertyChangedCallBack)));

        public double Spacing
        {
            get { return (double)GetValue(SpacingProperty); }
            set { SetValue(SpacingProperty, value); }
        }

        static void ValueDimPropertyChangedCallBack(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var c = (StackPanelEx)source;
            c.check_spacing();
        }

		protected override void OnInitialized(EventArgs e)
		{
			check_spacing();
			base.OnInitialized(e);
		}

		public void check_spacing()
		{
		var c = new List<UIElement>();
		var ok = true;
		var spacer = false;
		foreach (UIElement a in Children)
			{
			// The flag flips on every child, so each position is compared against an alternating
			// pattern of Spacer and non-Spacer; any mismatch, or a generated spacer of the wrong
			// size, forces a rebuild.
			ok &= (spacer^(a is Spacer));
		    // Generated spacers are left out of the rebuild list, so a rebuild replaces them
		    // instead of piling up duplicates.
		    if (a is MySpacer s)
			{
				if ((Orientation==Orientation.Horizontal ? s.MinWidth : s.MinHeight) != Spacing)
				ok = false;
			}
			else
			c.Add(a);
			spacer = !spacer;
			}



		if	(!ok)
		{
		Children.Clear();	

		var first = true;
		var last_spacer = false;
		foreach (var a in c)
			{
			// No gap goes before the first element, right after an existing Spacer or before a
			// Spacer. Example with Spacing 8, horizontal, children A, B, C: A, gap of width 8, B,
			// gap, C.
			if (!first && !last_spacer && !(a is Spacer))//!!! Last Spacer !!!
				{
				// With Spacing 0 or less no gaps are inserted.
				if (Spacing>0)
				{
				MySpacer spa = Orientation==Orientation.Vertical ? new MySpacer() { MinHeight=Spacing } : new MySpacer() { MinWidth=Spacing };
				Children.Add(spa);
				// The gap follows the visibility of the element after it, so collapsing that
				// element also removes its gap.
				BindingOperations.SetBinding(spa,UIElement.VisibilityProperty,
					new Binding()
					{
					Source=a,
					Path=new PropertyPath(UIElement.VisibilityProperty),
					Mode=BindingMode.OneWay,
					});
				}
				}
			Children.Add(a);
			first = false;	
			last_spacer = a is Spacer;
			}
		  }
		}



        private sealed class MySpacer : Spacer
        {
            public MySpacer()
            {
            // Starts collapsed; the one-way binding set in check_spacing then drives its
            // visibility.
            Visibility = Visibility.Collapsed;
            }

        }

}

}
