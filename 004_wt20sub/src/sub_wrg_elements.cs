/*
 * Elements of a heat recovery calculation, each derived from to_element_wrg_, that either supply
 * or need the air state, the dry air mass flow, the medium specification and state, and the medium
 * mass flow through their src_… links. The exchanger element builds its operating point in
 * fetch_data from these sources, rates its geometry in action, and shows the rated power in
 * ToString and add_vars. The air outlet element records the air state at every action into lists
 * for a diagram. The volume flow elements turn a volume flow into a mass flow using the density of
 * the air or medium taken from their sources.
 */
using System.Collections.Generic;

using ns_tools;
using ns_wpf_ex;
using ns_mat_classes;
using ns_clarion;

namespace ns_wt20
{
    public partial class sub_wrg
    {
        // ------------- to_element_wt: rating of the heat exchanger ---------------------------------------------

        public partial class to_element_wt
        {
            /// <summary>
            /// Key under which geo's dictionary is written by as_dict_data and read back by
            /// extract_dict_data, so both must use this same key.
            /// </summary>
            private const string en_geo = "geo";

            /// <summary> the geometry of the exchanger: the program's default (geo_default), from frm_wrg_geo or from "WT auffrischen" </summary>
            public to_geo_wt5 geo = ts_tools.create_object<to_geo_wt5>();
            /// <summary> the operating point: inputs from the sources (fetch_data), results of the rating (action); null: not yet rated </summary>
            public to_betrp_wt5 betrp;

            public override bool has_action { get { return true; } }

            /// <summary> the operating point from the air, medium and mass flows of the sources </summary>
            public override void fetch_data()
            {
                // The operating point is created only once, so nachrechnung, Gegenstrom and the
                // fouling set here survive later calls, which overwrite only the inputs below;
                // edit_input resets betrp to null to start from a fresh point.
                if (betrp == null)
                {
                    betrp = ts_tools.create_object<to_betrp_wt5>();
                    betrp.nachrechnung = true;
                    betrp.Gegenstrom = true;     // the coils of a heat recovery loop run in counterflow
                    // Zero fouling on both sides, written as 0 times the unit so the value carries
                    // the dimension m²K/W.
                    betrp.fouling_a = 0 * Dim.m2 * Dim.K / Dim.W;
                    betrp.fouling_i = 0 * Dim.m2 * Dim.K / Dim.W;
                }
                to_xluft xair = src_xluft.out_xluft;
                betrp.luft_druck = xair.luft_druck;
                betrp.luft_temp_ein = xair.luft_temp;
                betrp.luft_absfeu_ein = xair.luft_absfeu;
                betrp.luft_relfeu_ein = xair.luft_relfeu();
                // The reference state is the inlet state itself.
                betrp.luft_temp_bez = xair.luft_temp;
                betrp.luft_relfeu_bez = betrp.luft_relfeu_ein;
                betrp.luft_masstrom_trocken = src_luft_masstrom.out_luft_masstrom;
                betrp.luft_dichte = to_tw_dim1.Dichte_trL(xair.luft_druck, xair.luft_temp, xair.luft_absfeu);
                // Volume flow is mass flow over density at the inlet pressure, temperature and
                // absolute humidity, e.g. 1.2 kg/s at 1.2 kg/m³ gives 1 m³/s.
                betrp.luft_volstrom = betrp.luft_masstrom_trocken / betrp.luft_dichte;

                to_med_spec ms = src_med_spec.out_med_spec;
                betrp.med = ms.med;
                betrp.med_konz = ms.konz;
                betrp.med_temp_ein = src_xmed.out_xmed.med_temp;
                betrp.med_masstrom = src_med_masstrom.out_med_masstrom;
                // The medium density is taken at its inlet temperature and concentration.
                betrp.med_volstrom = betrp.med_masstrom / to_tw_dim1.Dichte_K(betrp.med, betrp.med_konz, betrp.med_temp_ein);
            }

            /// <summary> rates the geometry at the operating point by the method of the simulation options (TW 6, FL, FL rf0) </summary>
            public override void action(to_thread_calc_wrg thread)
            {
                to_tw_dim1.WT_Daten WT = new to_tw_dim1.WT_Daten();
                to_tw_dim1.Randbedingungen RB = new to_tw_dim1.Randbedingungen();
                // Rows, fin pitch and circuit count come from geo itself; null passes no special
                // fin.
                sub_wt5.extract_tw_dim(geo, betrp, ref WT, ref RB, geo.RR, geo.lam_teil, geo.Kreise, null);
                WT.f_report_calc = thread.signal_message;
                // The thread's three flags choose the rating method; the returned WT replaces the
                // local one before store_result writes the results into betrp, which ToString and
                // add_vars then read.
                WT = sub_wt5.Nachrechnung(WT, RB, thread.use_nachrechnung_fl_rf0, thread.use_nachrechnung_fl, thread.use_nachrechnung_tw_6);
                sub_wt5.store_result(betrp, WT, RB);
            }

            /// <summary> the geometry in frm_wrg_geo; a changed one is rated anew </summary>
            public override void edit_input()
            {
                to_geo_wt5 g = geo;
                // geo is replaced only on OK; clearing betrp makes ToString show the bare name and
                // makes the next fetch_data build a new operating point.
                if (ts_wpf_tools.edit<frm_wrg_geo, to_geo_wt5>(null, ref g, frm => frm.Title = "Geometrie " + name) == ModalResult.OK)
                {
                    geo = g;
                    betrp = null;
                }
            }

            public override void add_vars(to_expand_dict d)
            {
                base.add_vars(d);
                // betrp?.leistung yields null while no operating point exists.
                d.add_dim(tq_expand_level.betrp, "Leistung", "leistung", () => betrp?.leistung, "kW", "0.#");
            }

            public override Dictionary<string, object> as_dict_data()
            {
                Dictionary<string, object> d = base.as_dict_data();
                d[en_geo] = geo.as_dict();
                return d;
            }

            public override void extract_dict_data(Dictionary<string, object> d)
            {
                base.extract_dict_data(d);
                Dictionary<string, object> d_geo = new Dictionary<string, object>();
                // If the key is missing, geo keeps its current values.
                if (d.try_get_dict(en_geo, ref d_geo))
                    geo.extract_dict(d_geo);
            }

            public override string ToString()
            {
                // Until rated (no point, or state virgin) only the name is shown, otherwise e.g.
                // "name: 12.3 kW" with format "0.#".
                return betrp == null || betrp.state == tq_calc_state.virgin ? name
                    : name + ": " + betrp.leistung.xformat_dim(Dim.kW, "kW", "0.#");
            }
        }

        // ------------- to_element_luft_ein: given air (temperature, humidity, pressure) ------------------------

        public class to_element_luft_ein : to_element_wrg_
        {
            /// <summary>
            /// The given inlet air, passed to every consumer through out_xluft.
            /// </summary>
            public to_xluft my_xluft = ts_tools.create_object<to_xluft>();

            public override string name_def { get { return "Luft: Eintritt"; } }
            public override to_xluft out_xluft { get { return my_xluft; } }
            public override bool supplies_xluft { get { return true; } }

            public override bool has_run_edit { get { return true; } }

            public override void edit_input()
            {
                frm_edit frm = new frm_edit();
                DimUpDown edt_temp = frm.add_dim("Temperatur", "°C");
                DimUpDown edt_relfeu = frm.add_dim("Relative Feuchte", "%");
                DimUpDown edt_druck = frm.add_dim("Luftdruck", "hPa");
                edt_temp.ValueDim = my_xluft.luft_temp;
                edt_relfeu.ValueDim = my_xluft.luft_relfeu();
                edt_druck.ValueDim = my_xluft.luft_druck;
                if (frm.ShowModal() == ModalResult.OK)
                {
                    my_xluft.luft_temp = edt_temp.ValueDim;
                    my_xluft.luft_druck = edt_druck.ValueDim;
                    // Temperature and pressure are assigned first because Abs_Feuchte reads them
                    // back from my_xluft; only the absolute humidity is stored, computed from the
                    // entered relative humidity at the new pressure and temperature.
                    my_xluft.luft_absfeu = to_tw_dim1.Abs_Feuchte(my_xluft.luft_druck, my_xluft.luft_temp, edt_relfeu.ValueDim.dim2r());
                }
            }

            public override void add_vars(to_expand_dict d)
            {
                base.add_vars(d);
                my_xluft.add_vars(d, false);
            }

            public override string ToString()
            {
                return my_xluft.ToString();
            }
        }

        // ------------- to_element_luft_aus: air after the elements (temperature, humidity) ---------------------

        public class to_element_luft_aus : to_element_wrg_
        {
            /// <summary>
            /// One entry per action call, temperature in °C and relative humidity in %, restarted
            /// at every first_step.
            /// </summary>
            public List<double> l_temp, l_relfeu;

            public override string name_def { get { return "Luft: Austritt"; } }
            public override bool needs_xluft { get { return true; } }

            public override void first_step()
            {
                l_temp = new List<double>();
                l_relfeu = new List<double>();
                // The lists are reset for a new run, and the initial state is recorded at once;
                // action does not use its thread argument, so null is passed.
                base.first_step(); action(null);
            }

            public override bool has_action { get { return true; } }

            public override void action(to_thread_calc_wrg thread)
            {
                to_xluft xluft = src_xluft.out_xluft;
                l_temp.Add(Dim_tools.as_celsius(xluft.luft_temp));
                // Relative humidity as a ratio times 100, e.g. 0.45 becomes 45.
                l_relfeu.Add(100 * xluft.luft_relfeu());
            }

            public override void show_info()
            {
                // Nothing has been recorded before the first first_step, so no diagram is shown.
                if (l_temp == null)
                    return;
                to_show_info_diagram frm = new to_show_info_diagram();
                frm.add(l_temp, "Temperatur [°C]");
                frm.add(l_relfeu, "Relative Feuchte [%]");
                frm.ShowModal();
            }

            public override void add_vars(to_expand_dict d)
            {
                base.add_vars(d);
                // The air source may not be connected yet.
                if (src_xluft != null)
                    src_xluft.out_xluft.add_vars(d, true);
            }

            public override string ToString()
            {
                // "???" when there is no air source or it supplies no air.
                return src_xluft?.out_xluft?.ToString() ?? "???";
            }
        }

        // ------------- to_element_volstrom_: given volume flow (air or medium) ---------------------------------

        /// <summary> prototype of the elements that give a volume flow (in the unit s_dim) and supply its mass flow </summary>
        public abstract class to_element_volstrom_ : to_element_wrg_
        {
            /// <summary>
            /// The flow as a dimensioned value; s_dim is only the unit used for editing and
            /// display.
            /// </summary>
            public Dim volstrom;

            protected abstract string s_dim { get; }

            public override bool has_run_edit { get { return true; } }

            public override void edit_input()
            {
                frm_edit frm = new frm_edit();
                DimUpDown edt_volstrom = frm.add_dim("Volumenstrom", s_dim);
                edt_volstrom.ValueDim = volstrom;
                if (frm.ShowModal() == ModalResult.OK)
                    volstrom = edt_volstrom.ValueDim;
            }

            public override void add_vars(to_expand_dict d)
            {
                base.add_vars(d);
                // The setter lets the expanded variable change volstrom directly, shown in s_dim
                // with no decimals.
                d.add_dim(tq_expand_level.betrp, "Volumenstrom", "volstrom", () => volstrom, s_dim, "0", x => volstrom = x);
            }

            public override string ToString()
            {
                return volstrom.xformat_dim(s_dim, "0");
            }
        }

        // ------------- to_element_luft_volstrom: given air volume flow, as dry air mass flow --------------------

        public class to_element_luft_volstrom : to_element_volstrom_
        {
            public to_element_luft_volstrom()
            {
                // Default 5000 m³/h.
                volstrom = 5000 * Dim.m3 / Dim.hour;
            }

            public override string name_def { get { return "Luft: Volumenstrom"; } }
            protected override string s_dim { get { return "m3/h"; } }
            /// <summary> the air whose density turns the volume flow into the mass flow of dry air </summary>
            public override bool needs_xluft { get { return true; } }
            public override bool supplies_luft_masstrom { get { return true; } }

            public override Dim out_luft_masstrom
            {
                get
                {
                    to_xluft xluft = src_xluft.out_xluft;
                    // Dry air mass flow is volume flow times the density of the source air, e.g.
                    // 5000 m³/h at 1.2 kg/m³ gives 6000 kg/h; it is recomputed on every read, so
                    // it follows changes of the air.
                    return volstrom * to_tw_dim1.Dichte_trL(xluft.luft_druck, xluft.luft_temp, xluft.luft_absfeu);
                }
            }
        }

        // ------------- to_element_luft_masstrom, to_element_med_masstrom: given mass flows ---------------------

        public class to_element_luft_masstrom : to_element_masstrom_
        {
            public override string name_def { get { return "Luft: Massenstrom"; } }
            public override bool supplies_luft_masstrom { get { return true; } }
            /// <summary>
            /// The given mass flow is passed on unchanged.
            /// </summary>
            public override Dim out_luft_masstrom { get { return masstrom; } }
        }

        public class to_element_med_masstrom : to_element_masstrom_
        {
            public override string name_def { get { return "Medium: Massenstrom"; } }
            public override bool supplies_med_masstrom { get { return true; } }
            public override Dim out_med_masstrom { get { return masstrom; } }
        }

        // ------------- to_element_med_strom: given medium volume flow, as mass flow ---------------------------

        public class to_element_med_strom : to_element_volstrom_
        {
            public to_element_med_strom()
            {
                // Default 1000 l/h.
                volstrom = 1000 * Dim.l / Dim.hour;
            }

            public override string name_def { get { return "Medium: Volumenstrom"; } }
            protected override string s_dim { get { return "l/h"; } }
            /// <summary> the medium and its temperature give the density </summary>
            public override bool needs_med_spec { get { return true; } }
            public override bool needs_xmed { get { return true; } }
            public override bool supplies_med_masstrom { get { return true; } }

            public override Dim out_med_masstrom
            {
                get
                {
                    to_med_spec ms = src_med_spec.out_med_spec;
                    // Mass flow is volume flow times the medium density at the concentration and
                    // the temperature of the medium source, e.g. 1000 l/h at 1 kg/l gives 1000
                    // kg/h.
                    return volstrom * to_tw_dim1.Dichte_K(ms.med, ms.konz, src_xmed.out_xmed.med_temp);
                }
            }
        }

        // ------------- to_element_med_strom1: the flow of a medium loop (pump): volume flow, temperature passed on

        public class to_element_med_strom1 : to_element_med_strom
        {
            public override string name_def { get { return "Mediendurchsatz"; } }
            public override bool supplies_xmed { get { return true; } }
            /// <summary>
            /// The upstream medium state is passed on unchanged, so this element both needs and
            /// supplies xmed, and its density uses that same state.
            /// </summary>
            public override to_xmed out_xmed { get { return src_xmed.out_xmed; } }
        }
    }
}
