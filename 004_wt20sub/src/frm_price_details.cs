using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using ns_tools;
using ns_wpf_ex;
using ns_clarion;

namespace ns_wt20
{
/// <summary>
/// Preisdetails: weights and prices of the parts (to_prices), the extra prices of the price script with their
/// "aktiv" switches, and the table the script lays out (#header, #line, #group). OK keeps the switches;
/// "Neu berechnen" (only where geo is set) keeps them too and answers Retry: the caller calculates the prices again
/// (the switches carried over) and shows this window anew.
/// </summary>
public class frm_price_details : WindowEx, ti_transfer_data<to_prices>
{
	/// <summary> the heat exchanger whose prices these are; set by sub_wt5, which recalculates on Retry </summary>
	public to_geo_wt5 geo=null;
	/// <summary> the process: its name in the title, its customer's discount </summary>
	public to_vorgang vorgang=null;

	to_prices prices=new to_prices();
	readonly List<CheckBoxEx> l_chk_active=new List<CheckBoxEx>(); // one per prices.l_extra_prices

	public frm_price_details()
	{
		CloseOnEsc=true;
		LocationPersistent=true;
		PersistentNamePrefix="frm_price_details";
		SizeToContent=SizeToContent.WidthAndHeight;
		// fill runs on Loaded, so geo, vorgang and the data from set_data, set after construction,
		// are already in place.
		Loaded+=(s, e) => fill();
	}

	public void set_data(to_prices data)
	{
		prices=data;
	}

	public void get_data(ref to_prices data)
	{
		store_active(data);
	}

	/// <summary>
	/// Index i matches l_extra_prices[i] only because fill builds the checkboxes in list order.
	/// Changing the list after fill breaks this pairing.
	/// </summary>
	void store_active(to_prices data)
	{
		for (int i=0; i<l_chk_active.Count; i++)
			data.l_extra_prices[i].active=l_chk_active[i].IsChecked==true;
	}

	/// <summary>
	/// On Retry the switches go into the object given to set_data, because the caller recalculates
	/// from that object. The OK path stores them through get_data instead.
	/// </summary>
	protected override void OnClosing(CancelEventArgs e)
	{
		base.OnClosing(e);
		if (!e.Cancel && ModalResult==ModalResult.Retry)
			store_active(prices);
	}

	static LabelEx label(string text, bool bold=false, bool right=false)
	{
		var l=new LabelEx() { Content=ts_wpf_tools.no_hotkeys(text), Padding=new Thickness(1) };
		if (bold) l.FontWeight=FontWeights.Bold;
		if (right) l.HorizontalAlignment=HorizontalAlignment.Right;
		return l;
	}

	void fill()
	{
		Title="Preisdetails"+(geo==null ? "" : ", "+geo.wt_typ_string())+(vorgang==null ? "" : " ("+vorgang.name+")");

		var pnl=new StackPanel() { Margin=new Thickness(5) };
		Content=pnl;

		var grd=new GridEx();
		pnl.Children.Add(grd);
		grd.AddCol_Auto();
		grd.AddCol(10);
		grd.AddCol_Auto();
		grd.AddCol(10);
		grd.AddCol_Auto();
		int row=0;
		void add_row(UIElement text, string gew, string price, bool bold=false)
		{
			grd.AddRow_Auto();
			grd.Add_Children(row++, 0, 2, text, label(gew, bold, true), label(price, bold, true));
		}
		string kg(Dim x) => Dim_tools.xformat_dim(x, "kg", "0.0");

		add_row(label("Bauteil", true), "Gewicht", "Preis", true);
		add_row(label("Kernrohre"), kg(prices.rohr_gew), Dim_tools.xformat_currency(prices.rohr_price));
		add_row(label("Sammler"), kg(prices.sam_gew), Dim_tools.xformat_currency(prices.sam_price));
		add_row(label("Lamellen"), kg(prices.lam_gew), Dim_tools.xformat_currency(prices.lam_price));
		add_row(label("Rahmen"), kg(prices.rah_gew), Dim_tools.xformat_currency(prices.rah_price));
		add_row(label("Anschlüsse"), kg(prices.ansch_gew), Dim_tools.xformat_currency(prices.ansch_price));
		add_row(label("Summe Bauteile", true), kg(prices.sum_gew), Dim_tools.xformat_currency(prices.sum_price), true);
		// The customer price row appears only when that price is non-zero.
		if (!prices.sum_price1.is_zero())
			add_row(label("Endpreis Kunde", true), kg(prices.sum_gew1), Dim_tools.xformat_currency(prices.sum_price1), true);
		if (vorgang?.kunde_obj is to_kun kunde)
			add_row(label("Kundenrabatt ("+kunde.NAME+")"), "", ts_tools.format_print(kunde.RABATT, "0.##")+" %");

		l_chk_active.Clear();
		foreach (var extra in prices.l_extra_prices)
		{
			var chk=new CheckBoxEx() { Content=ts_wpf_tools.no_hotkeys(extra.title), IsChecked=extra.active, ToolTip=extra.category };
			l_chk_active.Add(chk);
			// A null value leaves the cell empty; otherwise the value is shown in extra.dim with
			// two decimals.
			add_row(chk, "", extra.value==null ? "" : extra.value.undim(extra.dim).format_print("0.00")+Dim_tools.attach_dim(extra.dim));
		}

		if (prices.calc_logger?.extra_obj is to_geo_wt5.to_calc_extra_grid script_grid && script_grid.grd_outer.Children.Count>0)
		{
			(script_grid.grd_outer.Parent as Panel)?.Children.Remove(script_grid.grd_outer); // shown before in an earlier window
			pnl.Children.Add(label("Kalkulation", true));
			pnl.Children.Add(script_grid.grd_outer);
		}

		var pnl_btn=new StackPanel() { Orientation=Orientation.Horizontal, HorizontalAlignment=HorizontalAlignment.Right, Margin=new Thickness(0, 5, 0, 0) };
		pnl.Children.Add(pnl_btn);
		if (geo!=null)
			pnl_btn.Children.Add(new ButtonEx() { Content="Neu berechnen", ModalResult=ModalResult.Retry, Margin=new Thickness(0, 0, 5, 0) });
		pnl_btn.Children.Add(new ButtonEx() { ModalResult=ModalResult.OK, Margin=new Thickness(0, 0, 5, 0) });
		pnl_btn.Children.Add(new ButtonEx() { ModalResult=ModalResult.Cancel });
	}
}
}
