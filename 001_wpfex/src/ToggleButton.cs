/*
 * A button that cycles through text options given as one '|'-separated string and shows the
 * current option next to a toggle icon. SelectedIndex holds the state: changing it rebuilds the
 * content through refresh and raises a SelectionChanged routed event. Each click moves the index
 * to the next option, wrapping to the first. IsChecked is a two-state view over the same index for
 * callers that treat the button as an on/off switch.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using ns_wpf_ex;
using ns_tools;
using static ns_tools.ts_ui_tools;
using System.Collections.Generic;
using System.Windows.Media;

namespace ns_wpf_ex
{
    public class ToggleButton : ButtonEx
    {
        public const string rcs_info = "$URL: https://svn.example:3793/svn/repo/trunk/wpf_ex/LabelEx.cs $$Revision: 2170 $$Date: 2019-02-14 16:05:19 +0100 (Do, 14 Feb 2019) $$Author: jdoe $$Id: LabelEx.cs 2170 2019-02-14 15:05:19Z jdoe $";

        public ToggleButton()
        {
            /* Damit die Image auch im Styling-Template die volle Fläche erhält, be-
             * nötigen wir hier die folgenden Zeilen zum Startup (statt sie im Style
             * in xaml zu verewigen:) */
            HorizontalContentAlignment = HorizontalAlignment.Stretch;
            VerticalContentAlignment = VerticalAlignment.Stretch;
        }

        /// <summary>
        /// Defaults to -1, which shows no text; it binds two-way, so clicks reach a bound source.
        /// </summary>
        public int SelectedIndex 
		{
        get { return (int)GetValue(SelectedIndexProperty); }
        set { SetValue(SelectedIndexProperty, value); }
		}


    // Using a DependencyProperty as the backing store for SelectedIndex.  This enables animation, styling, binding, etc...
    public static readonly DependencyProperty SelectedIndexProperty =
        DependencyProperty.Register("SelectedIndex", typeof(int), typeof(ToggleButton),
            new FrameworkPropertyMetadata(-1,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,new PropertyChangedCallback(SelectedIndexPropertyChangedCallBack)));

    static void SelectedIndexPropertyChangedCallBack(DependencyObject source, DependencyPropertyChangedEventArgs e)
    {
        var tb = (ToggleButton)source;
		// The property system calls this only when the value differs, so setting the same index
		// again neither rebuilds nor raises SelectionChanged.
		tb.refresh();
		tb.RaiseMyEvent();
    }


    /// <summary>Selected Event.</summary>
    public static RoutedEvent SelectionChangedEvent  = EventManager.RegisterRoutedEvent("SelectionChanged", RoutingStrategy.Bubble, typeof ( System.Windows.Controls.SelectionChangedEventHandler ), typeof(ToggleButton));

        /// <summary>Selected </summary>
        public event SelectionChangedEventHandler SelectionChanged
        {
            add { AddHandler(SelectionChangedEvent, value); }
            remove { RemoveHandler(SelectionChangedEvent, value); }
        }

		public void	RaiseMyEvent()
		{

                // Both the added and removed lists are empty, so handlers must read SelectedIndex
                // to learn the new choice.
                SelectionChangedEventArgs myargs = new SelectionChangedEventArgs(SelectionChangedEvent, new object[]{}, new object[]{});
                RaiseEvent(myargs);
        }




/// <summary>
/// A new list is built on every read. Example: "Off|On" gives ["Off", "On"], and the default empty
/// string gives one empty item, not an empty list.
/// </summary>
private List<string>	Items => new List<string>( ItemsString.Split('|'));

public string ItemsString 
{        
	get { return (string)GetValue(ItemsStringProperty); }
    set { SetValue(ItemsStringProperty, value); }
}

    // Using a DependencyProperty as the backing store for ItemsString.  This enables animation, styling, binding, etc...
    public static readonly DependencyProperty ItemsStringProperty =
        DependencyProperty.Register("ItemsString", typeof(string), typeof(ToggleButton),
            new FrameworkPropertyMetadata("",
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,new PropertyChangedCallback(ItemsStringPropertyChangedCallBack)));

	 static void ItemsStringPropertyChangedCallBack(DependencyObject source, DependencyPropertyChangedEventArgs e)
    {
        var tb = (ToggleButton)source;
		tb.refresh();
    }


public bool? IsChecked 
	{
        get { 
			// Index 0 reads false, 1 reads true and anything else null; setting null stores -1.
			// With "Off|On", the first option therefore means unchecked.
			return this.SelectedIndex==0 ? false : this.SelectedIndex==1 ? true : (bool?)null;
		}
        set { SelectedIndex = value==false ? 0 : value==true ? 1 : -1; }

	}


	public void refresh()
	{
		// Only this local copy is clamped, so an index past the end displays the first item while
		// the property keeps its value.
		var i = SelectedIndex;

		var Items = this.Items; // Umwandlung

		if	(ts_tools.IsNullOrEmpty(Items))
		i = -1;
		else
		if	(!(i<Items.Count))
		i = 0;

		var	g	= new Grid();	

		ts_wpf_tools.AddCol_Star(g);
		ts_wpf_tools.AddCol_Auto(g);
        ts_wpf_tools.AddRow_Star(g);

		var	cp = new ClampPanel();
		// A negative index shows empty text; any other item is padded with a space on each side
		// and ends in an ellipsis when it is too wide.
		var t = new TextBlock
		{
			HorizontalAlignment=HorizontalAlignment.Stretch,
			TextTrimming=TextTrimming.CharacterEllipsis,
			TextWrapping=TextWrapping.NoWrap,
			Text = i<0 ? "" : " " + Items[i] + " ",
		};

		g.Children.Add(cp);
		cp.Children.Add(t);

		cp.ClipToBounds=true;
		Grid.SetRow(cp,0);
		Grid.SetColumn(cp,0);

		// The 16 by 16 icon sits in the auto-sized second column, so the text column takes the
		// remaining width.
		Image im = ns_tools.ts_ui_tools.Bitmap2Image(ns_wpf_ex.Properties.Resources.icons8_toggle_32);
		im.Width = im.Height = 16;
		g.Children.Add(im);
		Grid.SetRow(im,0);
		Grid.SetColumn(im,1);

		// The whole content grid is replaced on every refresh; nothing from an earlier call is
		// kept.
		Content = g;
	}


	protected override void OnClick() 
	{
		var i = SelectedIndex;

		// Example with "Off|On": -1 becomes 0, 0 becomes 1, and 1 becomes 2, which is not below
		// the count, so it wraps to 0. With a single item the index stays 0 and no
		// SelectionChanged fires.
		i++;

		var Items = this.Items; // Umwandlung

		if	(ts_tools.IsNullOrEmpty(Items))
		i = -1;
		else
		if	(!(i<Items.Count))
		i = 0;

		SelectedIndex = i;

		// The index is stored before the base click runs, so Click handlers see the new selection.
		base.OnClick();
	}
    }



}
