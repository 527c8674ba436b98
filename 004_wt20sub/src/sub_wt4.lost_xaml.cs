using System;
using System.Windows;
using System.Windows.Controls;

using clarLibWPF;
using System.Windows.Input;
using clarNet;
using MPFitLib;

using OxyPlot;
using OxyPlot.Wpf;
using OxyPlot.Axes;
using OxyPlot.Series;
using ns_tools;
using ns_wpf_ex;
using ns_mat_classes;
using System.Diagnostics;
using System.Windows.Markup;
using ns_tools.db;
using Xceed.Wpf.Toolkit;
using clarifier;

namespace ns_wt20
{
    public partial class sub_wt4 : System.Windows.Markup.IComponentConnector
    {
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/wt20_sub;component/sub_wt4.xaml", System.UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    ((System.Windows.Input.CommandBinding)(target)).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.btn_save_Click);
                    return;
                case 2:
                    this.grid = ((System.Windows.Controls.Grid)(target));
                    return;
                case 3:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.btn_calc_feucht_Click);
                    return;
                case 4:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.btn_calc_trocken_Click);
                    return;
                case 5:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.btn_save_Click);
                    return;
                case 6:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.btn_save_as_Click);
                    return;
                case 7:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.mnue_export_json);
                    return;
                case 8:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.mnue_export_csv);
                    return;
                case 9:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.btn_contents_Click);
                    return;
                case 10:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.btn_diff_Click);
                    return;
                case 11:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.btn_baugr_Click);
                    return;
                case 12:
                    this.mnu = ((System.Windows.Controls.Menu)(target));
                    return;
                case 13:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.btn_calc_feucht_Click);
                    return;
                case 14:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.btn_calc_trocken_Click);
                    return;
                case 15:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.btn_save_Click);
                    return;
                case 16:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.btn_save_as_Click);
                    return;
                case 17:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.mnue_export_json);
                    return;
                case 18:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.mnue_export_csv);
                    return;
                case 19:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.btn_contents_Click);
                    return;
                case 20:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.btn_diff_Click);
                    return;
                case 21:
                    ((System.Windows.Controls.MenuItem)(target)).Click += new System.Windows.RoutedEventHandler(this.btn_baugr_Click);
                    return;
                case 22:
                    this.edt_wt_key = ((ns_wpf_ex.TextBoxEx)(target));
                    return;
                case 23:
                    this.grid_0 = ((System.Windows.Controls.Grid)(target));
                    return;
                case 24:
                    this.edt_comment = ((ns_wpf_ex.MultilineEdit)(target));
                    return;
                case 25:
                    this.cmb_einbau = ((ns_wpf_ex.ComboBoxEx)(target));
                    this.cmb_einbau.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmb_einbau_SelectionChanged);
                    return;
                case 26:
                    this.cmb_rohr = ((ns_wpf_ex.ComboBoxEx)(target));
                    this.cmb_rohr.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmb_rohr_SelectionChanged);
                    this.cmb_rohr.DropDownClosed += new System.EventHandler(this.cmb_rohr_DropDownClosed);
                    return;
                case 27:
                    this.cmb_lamelle = ((ns_wpf_ex.ComboBoxEx)(target));
                    this.cmb_lamelle.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmb_lamelle_SelectionChanged);
                    this.cmb_lamelle.DropDownClosed += new System.EventHandler(this.cmb_lamelle_DropDownClosed);
                    return;
                case 28:
                    this.cmb_lam_mat = ((ns_wpf_ex.ComboBoxEx)(target));
                    this.cmb_lam_mat.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.lam_mat_SelectionChanged);
                    return;
                case 29:
                    this.chk_lam_staerke_fixed = ((ns_wpf_ex.CheckBoxEx)(target));
                    this.chk_lam_staerke_fixed.Click += new System.Windows.RoutedEventHandler(this.edt_lam_staerke_chk_Click);
                    return;
                case 30:
                    this.edt_lam_staerke = ((ns_wpf_ex.DimUpDown)(target));
                    this.edt_lam_staerke.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.cmb2DoubleUpDown_2);
                    return;
                case 31:
                    this.cmb_lam_staerke = ((System.Windows.Controls.ComboBox)(target));
                    this.cmb_lam_staerke.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cmb2DoubleUpDown_0);
                    this.cmb_lam_staerke.DropDownClosed += new System.EventHandler(this.cmb2DoubleUpDown_1);
                    return;
                case 32:
                    this.edt_baugr = ((ns_wpf_ex.TextBoxEx)(target));
                    return;
                case 33:
                    this.btn_edt_baugr = ((ns_wpf_ex.ButtonEx)(target));
                    return;
                case 34:
                    this.grd_size = ((ns_wpf_ex.GridEx)(target));
                    return;
                case 35:
                    this.edt_RR = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 36:
                    this.edt_RH_frei = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 37:
                    this.chk_kreise_fixed = ((ns_wpf_ex.CheckBoxEx)(target));
                    this.chk_kreise_fixed.Click += new System.Windows.RoutedEventHandler(this.edt_Kreise_chk_Click);
                    return;
                case 38:
                    this.edt_Kreise = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 39:
                    this.edt_lam_teil = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 40:
                    this.chk_sam_fixed = ((ns_wpf_ex.CheckBoxEx)(target));
                    this.chk_sam_fixed.Click += new System.Windows.RoutedEventHandler(this.cmb_sam_dia_chk_Click);
                    return;
                case 41:
                    this.cmb_sam_dia = ((ns_wpf_ex.ComboBoxEx)(target));
                    return;
                case 42:
                    this.edt_med_druck_max = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 43:
                    this.grid_1 = ((System.Windows.Controls.Grid)(target));
                    return;
                case 44:
                    this.grd_betr = ((ns_wpf_ex.GridEx)(target));
                    return;
                case 45:
                    this.chk_nachrechnung = ((ns_wpf_ex.ToggleButton)(target));
                    this.chk_nachrechnung.Click += new System.Windows.RoutedEventHandler(this.chk_nachrechnung_Click);
                    return;
                case 46:
                    this.cmb_Strömungsform = ((ns_wpf_ex.ToggleButton)(target));
                    return;
                case 47:
                    this.btn_luft_bez = ((ns_wpf_ex.ButtonEx)(target));
                    this.btn_luft_bez.Click += new System.Windows.RoutedEventHandler(this.luft_bez_clicked);
                    return;
                case 48:
                    ((ns_wpf_ex.RadioButtonEx)(target)).Click += new System.Windows.RoutedEventHandler(this.luftstrom_Click);
                    return;
                case 49:
                    this.edt_luft_volstrom = ((ns_wpf_ex.DimUpDown)(target));
                    this.edt_luft_volstrom.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(this.luft_ValueChanged);
                    return;
                case 50:
                    ((ns_wpf_ex.RadioButtonEx)(target)).Click += new System.Windows.RoutedEventHandler(this.luftstrom_Click);
                    return;
                case 51:
                    this.edt_luft_masstrom = ((ns_wpf_ex.DimUpDown)(target));
                    this.edt_luft_masstrom.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(this.luft_ValueChanged);
                    return;
                case 52:
                    this.edt_luft_geschw = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 53:
                    this.edt_luft_temp_ein = ((ns_wpf_ex.DimUpDown)(target));
                    this.edt_luft_temp_ein.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(this.luft_ValueChanged);
                    return;
                case 54:
                    ((ns_wpf_ex.RadioButtonEx)(target)).Click += new System.Windows.RoutedEventHandler(this.FLE_Click);
                    return;
                case 55:
                    this.edt_luft_relfeu_ein = ((ns_wpf_ex.DimUpDown)(target));
                    this.edt_luft_relfeu_ein.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(this.luft_ValueChanged);
                    return;
                case 56:
                    ((ns_wpf_ex.RadioButtonEx)(target)).Click += new System.Windows.RoutedEventHandler(this.FLE_Click);
                    return;
                case 57:
                    this.edt_luft_absfeu_ein = ((ns_wpf_ex.DimUpDown)(target));
                    this.edt_luft_absfeu_ein.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(this.luft_ValueChanged);
                    return;
                case 58:
                    this.edt_luft_enth_ein = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 59:
                    ((ns_wpf_ex.RadioButtonEx)(target)).Click += new System.Windows.RoutedEventHandler(this.LA_Click);
                    return;
                case 60:
                    this.edt_luft_temp_aus = ((ns_wpf_ex.DimUpDown)(target));
                    this.edt_luft_temp_aus.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(this.luft_ValueChanged);
                    return;
                case 61:
                    this.edt_luft_relfeu_aus = ((ns_wpf_ex.DimUpDown)(target));
                    this.edt_luft_relfeu_aus.ValueChanged += new System.Windows.RoutedPropertyChangedEventHandler<object>(this.luft_ValueChanged);
                    return;
                case 62:
                    ((ns_wpf_ex.RadioButtonEx)(target)).Click += new System.Windows.RoutedEventHandler(this.LA_Click);
                    return;
                case 63:
                    this.edt_luft_absfeu_aus = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 64:
                    this.edt_luft_enth_aus = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 65:
                    this.cmb_med_typ = ((ns_wpf_ex.ComboBoxEx)(target));
                    this.cmb_med_typ.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.med_SelectionChanged);
                    return;
                case 66:
                    this.pnl_med_konz = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 67:
                    ((ns_wpf_ex.RadioButtonEx)(target)).Click += new System.Windows.RoutedEventHandler(this.KA_Click);
                    return;
                case 68:
                    this.edt_med_volstrom = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 69:
                    ((ns_wpf_ex.RadioButtonEx)(target)).Click += new System.Windows.RoutedEventHandler(this.KA_Click);
                    return;
                case 70:
                    this.edt_med_masstrom = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 71:
                    this.edt_med_geschw = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 72:
                    this.edt_med_temp_ein = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 73:
                    ((ns_wpf_ex.RadioButtonEx)(target)).Click += new System.Windows.RoutedEventHandler(this.KA_Click);
                    return;
                case 74:
                    this.edt_med_temp_aus = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 75:
                    this.grid_2 = ((System.Windows.Controls.Grid)(target));
                    return;
                case 76:
                    this.edt_A_WT = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 77:
                    this.edt_A_tro = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 78:
                    this.edt_A_feu = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 79:
                    this.edt_kondensat = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 80:
                    this.edt_leistung = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 81:
                    this.edt_leistung_tro = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 82:
                    this.edt_leistung_feu = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 83:
                    this.edt_luft_druckv = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 84:
                    this.edt_med_druckv = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 85:
                    this.edt_verschaltung = ((ns_wpf_ex.TextBoxEx)(target));
                    return;
                case 86:
                    this.edt_RR_tro = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 87:
                    this.edt_RR_feu = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 88:
                    this.edt_luft_Nu = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 89:
                    this.edt_luft_Re = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 90:
                    this.edt_med_Nu = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 91:
                    this.edt_med_Re = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 92:
                    this.edt_sum_gew = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 93:
                    this.edt_sum_price = ((ns_wpf_ex.DimUpDown)(target));
                    return;
                case 94:
                    this.btn_price_details = ((ns_wpf_ex.ButtonEx)(target));
                    this.btn_price_details.Click += new System.Windows.RoutedEventHandler(this.btn_price_details_click);
                    return;
                case 95:
                    this.btn = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 96:
                    this.btn_save = ((ns_wpf_ex.ButtonEx)(target));
                    this.btn_save.Click += new System.Windows.RoutedEventHandler(this.btn_save_Click);
                    return;
                case 97:
                    this.btn_save_as = ((ns_wpf_ex.ButtonEx)(target));
                    this.btn_save_as.Click += new System.Windows.RoutedEventHandler(this.btn_save_as_Click);
                    return;
                case 98:
                    this.btn_calc = ((ns_wpf_ex.ButtonEx)(target));
                    this.btn_calc.Click += new System.Windows.RoutedEventHandler(this.btn_calc_feucht_Click);
                    return;
                case 99:
                    this.btn_calc_trocken = ((ns_wpf_ex.ButtonEx)(target));
                    this.btn_calc_trocken.Click += new System.Windows.RoutedEventHandler(this.btn_calc_trocken_Click);
                    return;
                case 100:
                    this.btn_calc_geo = ((ns_wpf_ex.ButtonEx)(target));
                    this.btn_calc_geo.Click += new System.Windows.RoutedEventHandler(this.btn_calc_tw_neu_dim_Click);
                    return;
                case 101:
                    this.btn_calc_tw_neu_dim = ((ns_wpf_ex.ButtonEx)(target));
                    this.btn_calc_tw_neu_dim.Click += new System.Windows.RoutedEventHandler(this.btn_calc_tw_neu_dim_Click);
                    return;
            }
            this._contentLoaded = true;
        }
    }
 }
