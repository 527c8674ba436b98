/*
 * Constructs a WPF user control: it sets its state fields to defaults, then builds the editing
 * surface from code on top of the XAML-named elements, including a read-only size grid, medium
 * concentration and frost-protection fields bound to betrp, a row of fluid selection buttons, and
 * combo boxes filled from the global lists of media, fin materials, core tubes, coatings, fouling
 * values and fin thicknesses. Two picker buttons open image-select dialogs and write the chosen
 * key back into geo. After the layout is built, one walk over the control attaches change and
 * click handlers to every input element, and the KA radio group gets its own click handler. Then
 * update() runs, started is set, the fixed-parameter check boxes are wired, and the special and
 * price elements are hidden or shown according to the current permissions. The steps run in this
 * order on purpose: handlers are attached before update(), and started becomes true only after it.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using ns_clarion;
using ns_tools;
using ns_wpf_ex;
using static ns_tools.ts_tools;
using static ns_wpf_ex.ts_wpf_tools;
using static ns_wt20.ts_wt_main;
using ns_wt20;
using Color = System.Windows.Media.Color;

namespace ns_wt20
{
    /// <summary>
    /// Interaction logic for sub_wt5.xaml
    /// </summary>
    public partial class sub_wt5 : UserControl, ti_transfer_data<to_wt5_data>, ti_transfer_data<to_geo_wt5>, ti_transfer_data<to_betrp_wt5>, ti_subcontrol, ti_radio_scope, ti_position, ti_update
    {
        public sub_wt5()
        {
            this.betrp = null;      // dieser Default muss immer zuerst stehen!
            // Both custom fields start from the shared defaults held in ts_wt_main.
            this.custom_rohr = ts_wt_main.default_custom_rohr;
            this.custom_lamelle = ts_wt_main.default_custom_lamelle;
            this.backup_json = "";
            // started stays false for the whole build and becomes true only after update() has run
            // near the end of the constructor.
            this.started = false;
            this.changing = false;
            this.changing1 = false;
            this.field_changing = false;
            this.dep_switches = new to_dep_switches();

            {
                // Every XAML-named element used below (scrv, edt_wt_key, grd_size, pnl_med_konz,
                // grd_betr, the cmb_* boxes and others) is null until this call, so it must come
                // before any of them is touched.
                this.InitializeComponent();

                // Removes the dashed focus rectangle from the scroll viewer.
                this.scrv.FocusVisualStyle = null;

                string s;

                // Quick entry is offered only through this context menu on edt_wt_key, which calls
                // mnue_wt_key_Click.
                MenuItemEx mnu_wt_key = new MenuItemEx { Header = "Schnelleingabe" };
                mnu_wt_key.Click += new RoutedEventHandler(mnue_wt_key_Click);
                this.edt_wt_key.ContextMenu = new ContextMenu { Items = { mnu_wt_key } };

                this.grd_size.Margin = new Thickness(0, 1, 0, 1);
                this.grd_size.Background = Brushes.LightGray;
                this.grd_size.GridLinesVisibility = GridEx.GridLinesVisibilityEnum.Top | GridEx.GridLinesVisibilityEnum.Right | GridEx.GridLinesVisibilityEnum.InnerVertical | GridEx.GridLinesVisibilityEnum.InnerHorizontal;
                this.grd_size.GridLineThickness = 0.5;
                // PreviewMouseDown tunnels from the outside in, so a press anywhere inside the
                // size grid reaches btn_size_Click before any child handles it, and the whole grid
                // works as one button.
                this.grd_size.PreviewMouseDown += (ss, e) => btn_size_Click(ss, e);

                // Columns are a 20 px indent, the label column, a 5 px gap, the "berippt" column
                // (3), a 5 px gap, the "über alles" column (5) and a star filler; the auto rows 0,
                // 2, 4, 6 and 8 hold content, and the 1 px rows between them act as separators.
                Grid g_size = new Grid();
                this.grd_size.Children.Add(g_size);
                g_size.Margin = new Thickness(2, 0, 2, 2);
                AddCol(g_size, 20);
                AddCol_Auto(g_size);
                AddCol(g_size, 5);
                AddCol_Auto(g_size);
                AddCol(g_size, 5);
                AddCol_Auto(g_size);
                AddCol_Star(g_size);
                AddRow_Auto(g_size);
                AddRow(g_size, 1);
                AddRow_Auto(g_size);
                AddRow(g_size, 1);
                AddRow_Auto(g_size);
                AddRow(g_size, 1);
                AddRow_Auto(g_size);
                AddRow(g_size, 1);
                AddRow_Auto(g_size);

                // The header spans the indent and label columns, so it starts at the left edge
                // while the row labels below sit indented in column 1.
                LabelEx lb_abm_0_0 = new LabelEx { Content = "Abm. [mm]", HorizontalAlignment = HorizontalAlignment.Left };
                g_size.Children.Add(lb_abm_0_0);
                Grid.SetRow(lb_abm_0_0, 0);
                Grid.SetColumn(lb_abm_0_0, 0);
                Grid.SetColumnSpan(lb_abm_0_0, 2);

                LabelEx lb_abm_bgesamt = new LabelEx { Content = "berippt", HorizontalAlignment = HorizontalAlignment.Left };
                g_size.Children.Add(lb_abm_bgesamt);
                Grid.SetRow(lb_abm_bgesamt, 0);
                Grid.SetColumn(lb_abm_bgesamt, 3);

                LabelEx lb_bgesamt = new LabelEx { Content = "über alles", HorizontalAlignment = HorizontalAlignment.Left };
                g_size.Children.Add(lb_bgesamt);
                Grid.SetRow(lb_bgesamt, 0);
                Grid.SetColumn(lb_bgesamt, 5);

                LabelEx lb_breite = new LabelEx { Content = "Breite", HorizontalAlignment = HorizontalAlignment.Left };
                g_size.Children.Add(lb_breite);
                Grid.SetRow(lb_breite, 2);
                Grid.SetColumn(lb_breite, 1);

                // The six dimension fields are display-only (IsEnabled false) and show whole
                // millimetres through the "0" format; each row puts the finned size in column 3
                // and the overall size in column 5.
                this.edt_b_berippt = new DimUpDown { Dimension = "mm", IsEnabled = false, HorizontalAlignment = HorizontalAlignment.Left, FormatString = "0", Width = 60 };
                g_size.Children.Add(this.edt_b_berippt);
                Grid.SetRow(this.edt_b_berippt, 2);
                Grid.SetColumn(this.edt_b_berippt, 3);

                this.edt_b_gesamt = new DimUpDown { Dimension = "mm", IsEnabled = false, HorizontalAlignment = HorizontalAlignment.Left, FormatString = "0", Width = 60 };
                g_size.Children.Add(this.edt_b_gesamt);
                Grid.SetRow(this.edt_b_gesamt, 2);
                Grid.SetColumn(this.edt_b_gesamt, 5);

                LabelEx lb_hoehe = new LabelEx { Content = "Höhe", HorizontalAlignment = HorizontalAlignment.Left };
                g_size.Children.Add(lb_hoehe);
                Grid.SetRow(lb_hoehe, 4);
                Grid.SetColumn(lb_hoehe, 1);

                this.edt_h_berippt = new DimUpDown { Dimension = "mm", IsEnabled = false, HorizontalAlignment = HorizontalAlignment.Left, FormatString = "0", Width = 60 };
                g_size.Children.Add(this.edt_h_berippt);
                Grid.SetRow(this.edt_h_berippt, 4);
                Grid.SetColumn(this.edt_h_berippt, 3);

                this.edt_h_gesamt = new DimUpDown { Dimension = "mm", IsEnabled = false, HorizontalAlignment = HorizontalAlignment.Left, FormatString = "0", Width = 60 };
                g_size.Children.Add(this.edt_h_gesamt);
                Grid.SetRow(this.edt_h_gesamt, 4);
                Grid.SetColumn(this.edt_h_gesamt, 5);

                LabelEx lb_tiefe = new LabelEx { Content = "Tiefe", HorizontalAlignment = HorizontalAlignment.Left };
                g_size.Children.Add(lb_tiefe);
                Grid.SetRow(lb_tiefe, 6);
                Grid.SetColumn(lb_tiefe, 1);

                this.edt_t_berippt = new DimUpDown { Dimension = "mm", IsEnabled = false, HorizontalAlignment = HorizontalAlignment.Left, FormatString = "0", Width = 60 };
                g_size.Children.Add(this.edt_t_berippt);
                Grid.SetRow(this.edt_t_berippt, 6);
                Grid.SetColumn(this.edt_t_berippt, 3);

                this.edt_t_gesamt = new DimUpDown { Dimension = "mm", IsEnabled = false, HorizontalAlignment = HorizontalAlignment.Left, FormatString = "0", Width = 60 };
                g_size.Children.Add(this.edt_t_gesamt);
                Grid.SetRow(this.edt_t_gesamt, 6);
                Grid.SetColumn(this.edt_t_gesamt, 5);

                LabelEx lb_rahmen_0_0 = new LabelEx { Content = "Rahmen (L,R,O,U)", HorizontalAlignment = HorizontalAlignment.Left };
                g_size.Children.Add(lb_rahmen_0_0);
                Grid.SetRow(lb_rahmen_0_0, 8);
                Grid.SetColumn(lb_rahmen_0_0, 0);
                Grid.SetColumnSpan(lb_rahmen_0_0, 2);

                // The frame text spans columns 3 to 6, so it uses both value columns and the
                // filler.
                this.edt_rahmen = new TextBoxEx { IsEnabled = false, HorizontalAlignment = HorizontalAlignment.Left };
                g_size.Children.Add(this.edt_rahmen);
                Grid.SetRow(this.edt_rahmen, 8);
                Grid.SetColumn(this.edt_rahmen, 3);
                Grid.SetColumnSpan(this.edt_rahmen, 4);

                // The concentration field reports changes to med_ValueChanged and is bound to
                // betrp.med_konz through its scaled value property; because it is a DimUpDown, the
                // control walk further down can also attach any_ValueChanged to it.
                edt_med_konz = new DimUpDown { Width = 42, Dimension = "%", FormatString = "0", HorizontalAlignment = HorizontalAlignment.Stretch };
                edt_med_konz.ValueChanged += new RoutedPropertyChangedEventHandler<object>(med_ValueChanged);
                BindingOperations.SetBinding(edt_med_konz, DimUpDown.ValueScaledExProperty, new Binding("betrp.med_konz"));
                pnl_med_konz.Children.Add(edt_med_konz);

                lbl_konz = new DimensionLabel { Target = edt_med_konz, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top, Margin = new Thickness(0, 0, 2, 0) };
                pnl_med_konz.Children.Add(lbl_konz);

                // The frost-protection value is read-only here and is bound to betrp.frostschutz
                // through the dimensioned value property rather than the scaled one.
                edt_med_schutz = new DimUpDown();
                edt_med_schutz.set_readonly(true);
                edt_med_schutz.Width = 42;
                edt_med_schutz.Dimension = "°C";
                edt_med_schutz.FormatString = "0.#";
                edt_med_schutz.HorizontalAlignment = HorizontalAlignment.Stretch;
                BindingOperations.SetBinding(edt_med_schutz, DimUpDown.ValueDimProperty, new Binding("betrp.frostschutz"));
                pnl_med_konz.Children.Add(edt_med_schutz);

                DimensionLabel lbl_frostschutz = new DimensionLabel { Target = edt_med_schutz, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Top };
                pnl_med_konz.Children.Add(lbl_frostschutz);
                // check_spacing is called only after all four children are in the panel.
                pnl_med_konz.check_spacing();


                #region  fluids:
                // The fluid row has one star column for the combo box and three auto columns for
                // the "+", "…" and "Standard" buttons in columns 1 to 3.
                AddCol_Star(grd_betr);
                AddCol_Auto(grd_betr, 3);

                this.cmb_betrp = new ComboBoxEx();
                grd_betr.Children.Add(cmb_betrp);
                Grid.SetColumn(cmb_betrp, 0);
                this.cmb_betrp.SelectionChanged += this.cmb_betrp_SelectionChanged;

                this.btn_betrp_add = new ButtonEx { Width = 17, Content = "+" };
                this.grd_betr.Children.Add(this.btn_betrp_add);
                Grid.SetColumn(btn_betrp_add, 1);
                this.btn_betrp_add.Click += new RoutedEventHandler(this.btn_betrp_add_Click);

                this.btn_betrp_edit = new ButtonEx { Width = 17, Content = "…" };
                this.grd_betr.Children.Add(this.btn_betrp_edit);
                Grid.SetColumn(btn_betrp_edit, 2);
                this.btn_betrp_edit.Click += new RoutedEventHandler(this.btn_betrp_edit_Click);

                this.btn_betrp_load = new ButtonEx { Content = "Standard" };
                this.grd_betr.Children.Add(this.btn_betrp_load);
                Grid.SetColumn(btn_betrp_load, 3);
                this.btn_betrp_load.Click += new RoutedEventHandler(this.btn_betrp_load_Click);
                #endregion


                #region  medium comboboxen:

                // Each item keeps its source object in Tag, so a selection can be mapped back to
                // its data object and not only to its display name.
                foreach (ns_mat_classes.to_medium mdm in l_medium)
                {
                    this.cmb_med_typ.Items.Add(new ComboBoxItem { Content = mdm.name, Tag = mdm });
                }
                #endregion

                #region  materials:
                // Only materials flagged use_fin are offered for the fins.
                foreach (ns_mat_classes.to_material mat in l_material)
                {
                    if (mat.use_fin)
                    {
                        this.cmb_lam_mat.Items.Add(new ComboBoxItem { Content = mat.name, Tag = mat });
                    }
                }
                #endregion

                #region  Einsteckrohr:
                // An experimental tube is listed only when both sachbearbeiter.allow_experimental
                // and settings.show_experimental are true; otherwise the empty branch skips it.
                // Non-experimental tubes are always added.
                foreach (to_kernrohr rohr in l_kernrohr)
                {
                    if ((!ts_wt_main.sachbearbeiter.allow_experimental || !ts_wt_main.settings.show_experimental) && rohr.experimental == true)
                    {
                    }
                    else
                    {

                        this.add_rohr_entry(rohr);
                    }
                }

                // The "* Sonderform" entry is added only when the program key allows specials;
                // unlike the list entries it gets no Tag here, and "??" is passed as its second
                // text.
                if (ts_wt_main.program_key.allow_special == true)
                {
                    s = "??";
                    this.cmb_rohr.Items.Add(new ComboBoxItem { Content = ts_wpf_tools.ComboBoxItem_Content(this.cmb_rohr, "* Sonderform", s) });
                }

                #endregion

                #region  Beschichtung auf Aussenseite:
                foreach (to_coating coat in l_coating)
                {
                    this.cmb_lam_coating.Items.Add(new ComboBoxItem { Content = coat.name, Tag = coat });
                }
                #endregion

                #region  Verschmutzung:
                // Outside and inside fouling come from separate lists and fill separate combo
                // boxes.
                foreach (to_fouling data in l_fouling_außen)
                {
                    this.cmb_fouling_a.Items.Add(new ComboBoxItem { Content = data.name, Tag = data });
                }

                foreach (to_fouling data in l_fouling_innen)
                {
                    this.cmb_fouling_i.Items.Add(new ComboBoxItem { Content = data.name, Tag = data });
                }
                #endregion

                #region  Lamellendicke:
                // The source of the thickness list is chosen in this order: the calc option
                // s_lam_abst_vorgabe, then the global s_lam_abst_global, then the built-in "0.12;
                // 0.18"; an empty or whitespace-only string counts as not set.
                string s_lam_abst;
                if (!string.IsNullOrWhiteSpace(ts_wt_main.wt_calc_options.s_lam_abst_vorgabe))
                {
                    s_lam_abst = ts_wt_main.wt_calc_options.s_lam_abst_vorgabe;
                }
                else if (!string.IsNullOrWhiteSpace(ts_wt_main.s_lam_abst_global))
                {
                    s_lam_abst = ts_wt_main.s_lam_abst_global;
                }
                else
                {
                    s_lam_abst = "0.12; 0.18";
                }

                // For example, "0.12; 0.18" splits into "0.12" and " 0.18"; each part is parsed
                // with s2r, shown as "0.12" and "0.18", and tagged with the value times Dim.mm.
                // Clearing the items first means the box holds only these values.
                string[] list_values = s_lam_abst.Split(';');
                this.cmb_lam_staerke.Items.Clear();
                foreach (string s2 in list_values)
                {
                    double d = s2.s2r();
                    this.cmb_lam_staerke.Items.Add(new ComboBoxItem { Content = d.format_print("0.##"), Tag = d * ns_tools.Dim.mm });
                }
                #endregion

                #region  EAL-Typ:
                // Eight fixed EAL choices are offered, with null as the third argument; geo is
                // read when the button is clicked, not when the control is built.
                btn_eal = new ButtonEx { Content = "EAL" };
                btn_eal.Click += delegate (object s1, RoutedEventArgs e1)
                {
                    var frm = new frm_img_select(2, new to_img_arrange[] {
                                new to_img_arrange { key = "111", img_key = "EAL 111", title = "111"}
                                ,new to_img_arrange { key = "121", img_key = "EAL 121", title = "121"}
                                ,new to_img_arrange { key = "411", img_key = "EAL 411", title = "411"}
                                ,new to_img_arrange { key = "421", img_key = "EAL 421", title = "421"}
                                ,new to_img_arrange { key = "711", img_key = "EAL 711", title = "711"}
                                ,new to_img_arrange { key = "721", img_key = "EAL 721", title = "721"}
                                ,new to_img_arrange { key = "811", img_key = "EAL 811", title = "811"}
                                ,new to_img_arrange { key = "821", img_key = "EAL 821", title = "821"}
                                }, null);

                    frm.Title = "EAL - Einbauform, Anschlüsse, Luftrichtung";
                    frm.PersistentNamePrefix = "frm_eal_select";
                    frm.set_data(this.geo.EAL);
                    // Cancelling leaves geo.EAL untouched. On Ok the value is copied into a local
                    // so it can be passed by ref, written back, and the caption is looked up in
                    // l_wt_EAL using if_s0 with "111".
                    if (frm.ShowModal() == ModalResult.Ok)
                    {
                        var eal = this.geo.EAL;
                        frm.get_data(ref eal);
                        this.geo.EAL = eal;
                        btn_eal.Content = l_wt_EAL[ts_tools.if_s0(this.geo.EAL, "111")].name;
                    }
                };
                this.pnl_eal.Children.Add(this.btn_eal);
                #endregion

                #region  Anschlußtyp:
                btn_ansch = new ButtonEx { Content = "Anschlußart" };
                // The image list is built once, when the control is constructed; a fitting kind
                // with no entry in l_ansch_img gets a null img_key through GetValueOrNull.
                var l_fitting_kind_image = new List<to_img_arrange>();
                foreach (to_fitting_kind to in l_fitting_kind)
                {
                    l_fitting_kind_image.Add(new to_img_arrange { key = to.key, img_key = l_ansch_img.GetValueOrNull(to.key), title = to.name });
                }
                btn_ansch.Click += delegate (object s1, RoutedEventArgs e1)
                {
                    var frm = new frm_img_select(2, l_fitting_kind_image.ToArray(), frm_img_select.draw_img_resource);

                    frm.Title = "Anschlußart";
                    frm.PersistentNamePrefix = "frm_ansch_typ_select";
                    frm.set_data(this.geo.ansch_typ);
                    // On Ok the new key goes into geo.ansch_typ, and the caption becomes the
                    // matching kind's name, or "" when no kind has that key. update_cmb_sam_dia is
                    // then called with the current wt5_data.
                    if (frm.ShowModal() == ModalResult.Ok)
                    {
                        string ansch_typ = geo.ansch_typ;
                        frm.get_data(ref ansch_typ);
                        this.geo.ansch_typ = ansch_typ;
                        this.btn_ansch.Content = l_fitting_kind.FirstOrDefault(x => x.key == ansch_typ)?.name ?? "";

                        update_cmb_sam_dia(wt5_data);
                    }
                };
                this.pnl_ansch_typ.Children.Add(btn_ansch);
                #endregion

                // grid_2 becomes a shared-size scope, and the first four columns of
                // grd_extra_prices are created with the names "col0" to "col3" while the last auto
                // column gets no name.
                Grid.SetIsSharedSizeScope(grid_2, true);

                AddCol_Auto(grd_extra_prices, "col0");
                AddCol(grd_extra_prices, 2, "col1");
                AddCol(grd_extra_prices, 70, "col2");
                AddCol(grd_extra_prices, 2, "col3");
                AddCol_Auto(grd_extra_prices);

                this.btn_edt_baugr.Click += new RoutedEventHandler(btn_baugr_Click);

                // alle gefundenen Eingabe-Elemente mit Change- bzw. Click-Events belegen:
                step_controls(this, delegate (DependencyObject c)
                {
                    // The checks run in order, and each match returns, so an element gets only the
                    // first handler that applies: number fields go to any_ValueChanged, and both
                    // radio button classes go to rbt_Click.
                    DimUpDown num = c as DimUpDown;
                    if (num != null)
                    {
                        num.ValueChanged += new RoutedPropertyChangedEventHandler<object>(any_ValueChanged);
                        return;
                    }

                    RadioButtonEx rb = c as RadioButtonEx;
                    if (rb != null)
                    {
                        rb.Click += new RoutedEventHandler(rbt_Click);
                        return;
                    }

                    RadioButtonEx1 rb1 = c as RadioButtonEx1;
                    if (rb1 != null)
                    {
                        rb1.Click += new RoutedEventHandler(rbt_Click);
                        return;
                    }

                    CheckBoxEx chk = c as CheckBoxEx;
                    if (chk != null)
                    {
                        // Every check box found here becomes three-state and starts as null
                        // (indeterminate); no change handler is attached in this walk.
                        chk.IsThreeState = true;
                        chk.IsChecked = null;
                        return;
                    }
                }
                );

                // Each radio button in the s_KA group also calls rb_KA_Click on click, on top of
                // any rbt_Click attached by the walk above.
                step_radio(this, s_KA, delegate (ti_RadioButtonEx rb)
                {
                    rb.Click += delegate (object s1, RoutedEventArgs e1)
                    {
                        this.rb_KA_Click(s1, e1);


                    };
                }
                );
                // update() runs with all walk handlers already attached but while started is still
                // false.
                update();

                this.started = true;


                // These six check boxes are wired only after the walk set every check box to null,
                // so that earlier assignment does not reach set_special. Turning IsThreeState off
                // does not change their current null state. Each change passes wt5_data?.geo,
                // which is null while wt5_data is unset.
                foreach (CheckBoxEx chk in new CheckBoxEx[] { chk_strukturaufschlag_fixed, chk_Nu_C_fixed, chk_Nu_n_fixed, chk_C_xi_fixed, chk_SD_r_fixed, chk_segments_fixed })
                {
                    chk.CheckedChanged += delegate (object s1, RoutedEventArgs e1) { set_special(this.wt5_data?.geo); };
                    chk.IsThreeState = false;
                }

                // The special-parameter panel is shown only when the user is allowed to modify
                // parameters.
                this.pnl_special.Visibility = ts_wt_main.sachbearbeiter.allow_modify_params ? Visibility.Visible : Visibility.Collapsed;
            }

            {
                this.edt_teile.ToolTip = "Achtung, in Entwicklung! Dies funktioniert bislang nicht richtig.";

                // The price details button and every element in the "price" component group
                // anywhere in the control are visible only when the program key has allow_price.
                this.btn_price_details.Visibility = ts_wt_main.program_key.allow_price ? Visibility.Visible : Visibility.Collapsed;
                step_controls(this, delegate (DependencyObject x)
                {
                    var y = x as UIElement;
                    if (y != null)
                    {
                        if (ts_wpf_tools.in_component_group(y, "price"))
                        {
                            y.Visibility =
                              ts_wt_main.program_key.allow_price ? Visibility.Visible : Visibility.Collapsed;
                        }
                    }
                }
                );
            }
        }

    }
}
