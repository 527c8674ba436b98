/*
 * Edits a to_wt_calc_options object in a dialog, through the ti_transfer_data pair set_data
 * (object to controls) and get_data (controls back into the caller's object). The constructor
 * fills the controls from a freshly constructed to_wt_calc_options, then adds tooltips showing the
 * global strings from ts_wt_main. It hooks the four spacing "fixed" check boxes to set_special and
 * clears them, and hides several inputs. set_special keeps every spacing whose box is unchecked at
 * its ts_wt_main default, so only fixed spacings carry user values. The remaining handlers pass
 * WPF events straight to shared helpers in ts_wpf_tools.
 */
using System;
using ns_tools;
using ns_wpf_ex;
using ns_wt20;

#nullable enable
namespace ns_wt20; 

public partial class frm_calc_options: WindowEx, ti_transfer_data<to_wt_calc_options> {
  public frm_calc_options() {
    this.InitializeComponent();
    to_wt_calc_options data                                     = new();
    this.set_data(data);
    // Each of the three tooltips shows the database string when it has non-whitespace content;
    // otherwise it shows a fixed note describing the fallback behaviour.
    this.edt_rr_choice.ToolTip                                  = $"Aus Datenbank (q_strings.rr): {(!string.IsNullOrWhiteSpace(ts_wt_main.s_rr_choice) ? ts_wt_main.s_rr_choice : "ist leer, ergo nur durch Bereich (s.u.) eingschränkt")}";
    this.edt_lam_abst_vorgabe.ToolTip                           = $"Aus Datenbank (q_strings.lam_abst): {(!string.IsNullOrWhiteSpace(ts_wt_main.s_lam_abst_global) ? ts_wt_main.s_lam_abst_global : "ist leer, ergo: 0.12; 0.18")}";
    this.edt_auto_lam.ToolTip                                   = $"Aus Datenbank (q_strings.auto_lam): {(!string.IsNullOrWhiteSpace(ts_wt_main.s_auto_lam_global) ? ts_wt_main.s_auto_lam_global : "ist leer, ergo: iff(x<2.01*mm, 0.12*mm, 0.18*mm)")}";

    // Runs after set_data, so the four boxes end up unchecked whatever the new options object
    // held. Because the handler is attached first, any change event these assignments raise
    // already runs set_special.
    foreach (CheckBoxEx checkBoxEx in new []{chk_abst_abdeck_fixed, chk_abst_sam_fixed, chk_abst_2sam_l_fixed, chk_abst_2sam_t_fixed}) {
      checkBoxEx.CheckedChanged += (s1, e1) => this.set_special();
      // Two-state only, so IsChecked is always true or false here and the "?? false" in get_data
      // never changes a value coming from these boxes.
      checkBoxEx.IsThreeState                                   = false;
      checkBoxEx.IsChecked                                      = false;
    } 
   
    // These controls are only hidden; set_data still writes them and get_data still reads them
    // back, so their values pass through unchanged.
    this.edtp_med_geschw.Visibility                             = System.Windows.Visibility.Collapsed;
    this.edtp_anz_kreise.Visibility                             = System.Windows.Visibility.Collapsed;
    this.pnl_kreise_gleich.Visibility                           = System.Windows.Visibility.Collapsed;
    this.pnl_use_min_rr.Visibility                              = System.Windows.Visibility.Collapsed;
    this.edtp_luft_druckv.Visibility                            = System.Windows.Visibility.Collapsed;
    // Collapses just the min half of each pair; both halves still go through edit_pair.get_minmax
    // and set_minmax.
    this.edtp_rr_range.min_visibility                           = System.Windows.Visibility.Collapsed;
    this.edtp_med_druckv_e.min_visibility                       = System.Windows.Visibility.Collapsed;
    this.edtp_med_druckv_k.min_visibility                       = System.Windows.Visibility.Collapsed;
    this.edtp_med_druckv_we.min_visibility                      = System.Windows.Visibility.Collapsed;
    this.edtp_med_druckv_wk.min_visibility                      = System.Windows.Visibility.Collapsed;
  }

  /// <summary>
  /// Overwrites the distance of each unchecked box with its ts_wt_main default and leaves checked
  /// ones alone. For example, unchecking chk_abst_sam_fixed replaces whatever edt_abst_sam held
  /// with abst_sam_def, while a checked chk_abst_abdeck_fixed keeps the user's edt_abst_abdeck
  /// value.
  /// </summary>
  private void set_special() {
    if (this.chk_abst_abdeck_fixed.IsChecked  == false) this.edt_abst_abdeck  .ValueDim = ts_wt_main.abst_abdeck_def;
    if (this.chk_abst_sam_fixed   .IsChecked  == false) this.edt_abst_sam     .ValueDim = ts_wt_main.abst_sam_def;
    if (this.chk_abst_2sam_l_fixed.IsChecked  == false) this.edt_abst_2sam_l  .ValueDim = ts_wt_main.abst_2sam_l_def;
    if (this.chk_abst_2sam_t_fixed.IsChecked  == false) this.edt_abst_2sam_t  .ValueDim = ts_wt_main.abst_2sam_t_def;
  }

  /// <summary>
  /// Loads a fresh options object just as the constructor does. Because the check box handlers are
  /// attached by now, any box that set_data leaves unchecked has its distance reset to the
  /// ts_wt_main default.
  /// </summary>
  private void btn_default_Click(object sender, System.Windows.RoutedEventArgs e) {
    to_wt_calc_options data                                     = new();
    this.set_data(data);
  }

  /// <summary>
  /// Writes every control into the caller's object, mapping a null check state to false. It then
  /// calls data.refresh only after all fields are assigned, so whatever refresh works out sees the
  /// complete new set.
  /// </summary>
  public void get_data(ref to_wt_calc_options data) {
    data.abst_abdeck_fixed                                      = this.chk_abst_abdeck_fixed.IsChecked ?? false;
    data.abst_abdeck_local                                      = this.edt_abst_abdeck.ValueDim;
    data.abst_sam_fixed                                         = this.chk_abst_sam_fixed.IsChecked ?? false;
    data.abst_sam_local                                         = this.edt_abst_sam.ValueDim;
    data.abst_2sam_l_fixed                                      = this.chk_abst_2sam_l_fixed.IsChecked ?? false;
    data.abst_2sam_l_local                                      = this.edt_abst_2sam_l.ValueDim;
    data.abst_2sam_t_fixed                                      = this.chk_abst_2sam_t_fixed.IsChecked ?? false;
    data.abst_2sam_t_local                                      = this.edt_abst_2sam_t.ValueDim;
    data.rr_choice                                              = this.edt_rr_choice.Text;
    edit_pair.get_minmax(this.edtp_rr_range, ref data.mm_rr_range);
    edit_pair.get_minmax(this.edtp_lam_abst_e, ref data.mm_lam_abst_e);
    edit_pair.get_minmax(this.edtp_lam_abst_k, ref data.mm_lam_abst_k);
    edit_pair.get_minmax(this.edtp_lam_abst_e_vdi, ref data.mm_lam_abst_e_vdi);
    edit_pair.get_minmax(this.edtp_lam_abst_k_vdi, ref data.mm_lam_abst_k_vdi);
    data.lam_abst_step                                          = this.edt_lam_abst_step.ValueDim;
    edit_pair.get_minmax(this.edtp_fl_res, ref data.mm_fl_res);
    edit_pair.get_minmax(this.edtp_med_geschw, ref data.mm_med_geschw);
    edit_pair.get_minmax(this.edtp_anz_kreise, ref data.mm_anz_kreise);
    data.kreise_gleich                                          = this.chk_kreise_gleich.IsChecked ?? false;
    data.use_min_rr                                             = this.chk_use_min_rr.IsChecked ?? false;
    edit_pair.get_minmax(this.edtp_luft_druckv, ref data.mm_luft_druckv);
    edit_pair.get_minmax(this.edtp_med_druckv_e, ref data.mm_med_druckv_e);
    edit_pair.get_minmax(this.edtp_med_druckv_k, ref data.mm_med_druckv_k);
    edit_pair.get_minmax(this.edtp_med_druckv_we, ref data.mm_med_druckv_we);
    edit_pair.get_minmax(this.edtp_med_druckv_wk, ref data.mm_med_druckv_wk);
    edit_pair.get_minmax(this.edtp_segment, ref data.mm_segment);
    data.s_auto_lam                                             = this.edt_auto_lam.Text;
    data.s_lam_abst_vorgabe                                     = this.edt_lam_abst_vorgabe.Text;
    data.allow_befeuchtung                                      = this.chk_allow_befeuchtung.IsChecked ?? false;
    data.sam_geschw_max                                         = this.edt_sam_geschw_max.ValueDim;
    data.refresh();
  }

  /// <summary>
  /// Mirrors get_data field by field. Each distance value is written before its check box; if the
  /// check box change fires set_special and the box is unchecked, the value just loaded is replaced
  /// with the ts_wt_main default.
  /// </summary>
  public void set_data(to_wt_calc_options data) {
    this.edt_abst_abdeck.ValueDim                               = data.abst_abdeck_local;
    this.chk_abst_abdeck_fixed.IsChecked                        = data.abst_abdeck_fixed;
    this.edt_abst_sam.ValueDim                                  = data.abst_sam_local;
    this.chk_abst_sam_fixed.IsChecked                           = data.abst_sam_fixed;
    this.edt_abst_2sam_l.ValueDim                               = data.abst_2sam_l_local;
    this.chk_abst_2sam_l_fixed.IsChecked                        = data.abst_2sam_l_fixed;
    this.edt_abst_2sam_t.ValueDim                               = data.abst_2sam_t_local;
    this.chk_abst_2sam_t_fixed.IsChecked                        = data.abst_2sam_t_fixed;
    this.edt_rr_choice.Text                                     = data.rr_choice;
    edit_pair.set_minmax(this.edtp_rr_range, data.mm_rr_range);
    edit_pair.set_minmax(this.edtp_lam_abst_e, data.mm_lam_abst_e);
    edit_pair.set_minmax(this.edtp_lam_abst_k, data.mm_lam_abst_k);
    edit_pair.set_minmax(this.edtp_lam_abst_e_vdi, data.mm_lam_abst_e_vdi);
    edit_pair.set_minmax(this.edtp_lam_abst_k_vdi, data.mm_lam_abst_k_vdi);
    this.edt_lam_abst_step.ValueDim                             = data.lam_abst_step;
    edit_pair.set_minmax(this.edtp_fl_res, data.mm_fl_res);
    edit_pair.set_minmax(this.edtp_med_geschw, data.mm_med_geschw);
    edit_pair.set_minmax(this.edtp_anz_kreise, data.mm_anz_kreise);
    this.chk_kreise_gleich.IsChecked                            = data.kreise_gleich;
    this.chk_use_min_rr.IsChecked                               = data.use_min_rr;
    edit_pair.set_minmax(this.edtp_luft_druckv, data.mm_luft_druckv);
    edit_pair.set_minmax(this.edtp_med_druckv_e, data.mm_med_druckv_e);
    edit_pair.set_minmax(this.edtp_med_druckv_k, data.mm_med_druckv_k);
    edit_pair.set_minmax(this.edtp_med_druckv_we, data.mm_med_druckv_we);
    edit_pair.set_minmax(this.edtp_med_druckv_wk, data.mm_med_druckv_wk);
    edit_pair.set_minmax(this.edtp_segment, data.mm_segment);
    this.edt_auto_lam.Text                                      = data.s_auto_lam;
    this.edt_lam_abst_vorgabe.Text                              = data.s_lam_abst_vorgabe;
    this.chk_allow_befeuchtung.IsChecked                        = data.allow_befeuchtung;
    this.edt_sam_geschw_max.ValueDim                            = data.sam_geschw_max;
  }

  /// <summary>
  /// The three cmb2DoubleUpDown handlers and the two below forward unchanged to ts_wpf_tools, so
  /// their behaviour is defined there and shared with other forms.
  /// </summary>
  private void cmb2DoubleUpDown_0(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
    ts_wpf_tools.cmb2DoubleUpDown_0(sender, e);
  }

  private void cmb2DoubleUpDown_1(object sender, EventArgs e) {
    ts_wpf_tools.cmb2DoubleUpDown_1(sender, e);
  }

  private void cmb2DoubleUpDown_2(object sender, System.Windows.Input.KeyEventArgs e) {
    ts_wpf_tools.cmb2DoubleUpDown_2(sender, e);
  }

  private void autoselect_Click(object sender, System.Windows.RoutedEventArgs e) {
    ts_wpf_tools.autoselect_Click(sender, e);
  }

  private void autocheck_Changed(object sender, System.Windows.RoutedEventArgs e) {
    ts_wpf_tools.autocheck_Changed(sender, e);
  }
}
