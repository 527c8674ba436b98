/*
 * Wraps an inner RadioButtonEx in a one-cell Grid and gives the wrapper its own IsChecked, Target,
 * Tag, Content and Click members, most of which forward to the inner button. When the inner button
 * reports Checked, the wrapper marks itself checked. It then walks the radio scope found around it
 * and clears IsChecked on each other RadioButtonEx1 that step_controls visits with an equal
 * GroupName. Each IsChecked change raises the wrapper's own routed Checked, Unchecked or
 * Indeterminate event and then pushes the value down to the inner button, so the pair stays in
 * step.
 */
using System.Windows;

using System.Windows.Controls;


using ns_tools;
using ns_wpf_ex;

namespace ns_wpf_ex
{
[System.ComponentModel.DefaultEvent("Click")]
public class RadioButtonEx1 : Grid,ti_RadioButtonEx
{
public const string rcs_info = "$URL: https://203.0.113.21:3793/svn/repo/trunk/wpf_ex/RadioButtonEx1.cs $$Revision: 3604 $$Date: 2021-11-18 16:04:06 +0100 (Do, 18 Nov 2021) $$Author: mmuster $$Id: RadioButtonEx1.cs 3604 2021-11-18 15:04:06Z mmuster $";

public RadioButtonEx	rbt;

/// <summary>
/// Compared with plain string equality when siblings are cleared, so two null group names count as
/// the same group, and ungrouped wrappers in one scope exclude each other.
/// </summary>
public string	GroupName	{ set; get; } = null;

    // Using a DependencyProperty as the backing store for Target.  This enables animation, styling, binding, etc...
    public static readonly DependencyProperty TargetProperty =
        DependencyProperty.Register("Target", typeof(UIElement), typeof(RadioButtonEx1),
            new FrameworkPropertyMetadata(null,
                new PropertyChangedCallback(SetTargetCallBack)));



public RadioButtonEx1()
{
	// One star column and one star row make the single cell, and so the inner button, fill the
	// whole grid.
	ts_wpf_tools.AddCol_Star(this);
	ts_wpf_tools.AddRow_Star(this);

	rbt = new RadioButtonEx();

	// Only the inner Checked event is observed; the wrapper sees unchecking only when its own
	// IsChecked is set false, as the sibling loop below does.
	rbt.Checked += rbt_Checked;


	Children.Add(rbt);

}

    private void rbt_Checked(object sender, RoutedEventArgs e)
    {
            // If the value was not already true, this runs OnIsCheckedChanged, which raises the
            // wrapper's Checked event and writes true back to the inner button before any sibling
            // is cleared.
            IsChecked = true;

		var	Scope = ts_wpf_tools.find_radio_scope(this);
		// Without a scope no siblings are cleared, so several wrappers can stay checked at once.
		if	(Scope!=null)
		ts_wpf_tools.step_controls(Scope,c => 
			{
			// The this test keeps the wrapper from clearing itself, which would undo the IsChecked
			// set just above.
			if	(c!=this && c is RadioButtonEx1 lr1 && lr1.GroupName==GroupName)
			lr1.IsChecked = false;
			}
			);
    }


	public object Content { 
		get => rbt.Content; 
		set => rbt.Content = value; }


public bool TransferFocus { set => rbt.TransferFocus = value; get => rbt.TransferFocus; }



    /// <summary>
    /// Read straight from the inner button; the wrapper keeps no copy of its own.
    /// </summary>
    public bool? was_checked 
	{
        get { return rbt.was_checked; }
    }


    /// <summary>
    /// Registered in the static constructor as the Tag change callback, so a Tag set on the wrapper
    /// is copied to the inner button.
    /// </summary>
    private static void TagPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var b = (RadioButtonEx1)d;
        object NewValue = e.NewValue;
        b.rbt.Tag = NewValue; 
    }


    public UIElement Target
    {
        get { return (UIElement)GetValue(TargetProperty); }
        set { SetValue(TargetProperty, value); }
    }

    private static void SetTargetCallBack(DependencyObject source, DependencyPropertyChangedEventArgs e)
    {
        var	lRadioButtonEx	= (RadioButtonEx1)source;

        lRadioButtonEx.rbt.Target	= (UIElement)e.NewValue;
    }


    public bool? IsChecked
    {
        get { return (bool?)GetValue(IsCheckedProperty); }
        set { SetValue(IsCheckedProperty, value); }
    }


    /// <summary>
    /// Starts false, binds two-way by default and is recorded in the navigation journal.
    /// </summary>
    public static readonly DependencyProperty IsCheckedProperty =
        DependencyProperty.Register("IsChecked", typeof(bool?), typeof(RadioButtonEx1),
            new FrameworkPropertyMetadata(BooleanBoxes.FalseBox,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault |
                FrameworkPropertyMetadataOptions.Journal,
                new PropertyChangedCallback(OnIsCheckedChanged)));

    private static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var b = (RadioButtonEx1)d;
        bool? NewValue = (bool?)e.NewValue;
        // Example: null raises Indeterminate, true raises Checked and false raises Unchecked; the
        // event goes out before the inner button receives the value.
        if (!NewValue.HasValue)
            b.OnIndeterminate(new RoutedEventArgs(IndeterminateEvent));
        else if (NewValue.Value)
            b.OnChecked(new RoutedEventArgs(CheckedEvent));
        else
            b.OnUnchecked(new RoutedEventArgs(UncheckedEvent));
        b.rbt.IsChecked = NewValue;
    }

    public static readonly RoutedEvent CheckedEvent = EventManager.RegisterRoutedEvent(
        "Checked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RadioButtonEx1));

    public virtual void OnChecked(RoutedEventArgs e)
    {
        RaiseEvent(e);
    }

    /// <summary>
    /// Identifies the Checked routed event.
    /// </summary>
    public event RoutedEventHandler Checked
    {
        add { AddHandler(CheckedEvent, value); }
        remove { RemoveHandler(CheckedEvent, value); }
    }

    public static readonly RoutedEvent UncheckedEvent = EventManager.RegisterRoutedEvent(
        "Unchecked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RadioButtonEx1));

    public virtual void OnUnchecked(RoutedEventArgs e)
    {
        RaiseEvent(e);
    }

    /// <summary>
    /// Identifies the Unchecked routed event.
    /// </summary>
    public event RoutedEventHandler Unchecked
    {
        add { AddHandler(UncheckedEvent, value); }
        remove { RemoveHandler(UncheckedEvent, value); }
    }

    public static readonly RoutedEvent IndeterminateEvent = EventManager.RegisterRoutedEvent(
        "Indeterminate", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RadioButtonEx1));

    public virtual void OnIndeterminate(RoutedEventArgs e)
    {
        RaiseEvent(e);
    }

    /// <summary>
    /// Identifies the Indeterminate routed event.
    /// </summary>
    public event RoutedEventHandler Indeterminate
    {
        add { AddHandler(IndeterminateEvent, value); }
        remove { RemoveHandler(IndeterminateEvent, value); }
    }


    static RadioButtonEx1()
    {
        FrameworkElement.TagProperty.OverrideMetadata(typeof(RadioButtonEx1), new FrameworkPropertyMetadata(new PropertyChangedCallback(TagPropertyChanged)));
    }


	/// <summary>
	/// Handlers are attached to the inner button, so the sender they receive is that button, not
	/// this wrapper.
	/// </summary>
	[System.ComponentModel.Category("Behavior")]
    public event RoutedEventHandler Click
	{
		add { rbt.Click += value; } 
		remove { rbt.Click -= value; } 
	}

	/// <summary>
	/// These explicit interface members map IsFocused, IsEnabled and Tag onto the wrapper itself,
	/// so a Tag set through the interface still reaches the inner button via TagPropertyChanged.
	/// </summary>
	bool	ti_RadioButtonEx.IsFocused => IsFocused;
	bool ti_RadioButtonEx.IsEnabled { set => 
		IsEnabled=value; }


	object	ti_RadioButtonEx.Tag 
	{ 
		get => Tag; 
		set => Tag=value; 
	}
}
}
