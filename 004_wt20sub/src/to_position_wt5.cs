/*
 * Models four kinds of quote positions on top of to_position_base, each with its own type id,
 * clone, edit, print and dictionary serialization. The wt5 and WRG positions keep their payload in
 * a data object, which as_dict nests under the "data" key and extract_dict reads back. Their clone
 * methods round-trip through that pair. Editing opens a sub-editor and installs a copy_back
 * delegate that, when invoked, pulls the edited values back into the data object. Printing adds
 * either a summary row or, in detailed mode, fills the shared ts_wt_main.textvars and expands
 * named snippets, while the TA and misc positions carry only a name.
 */
using ns_clarion;
using ns_tools;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Linq;
using System.Windows.Documents;
using ns_mat_classes;

namespace ns_wt20
{
    //####################################################
    public class to_position_wt5 : to_position_base
    {
        public const string type_id = "wt5";
        /// <summary>
        /// Key under which as_dict stores wt5_data and extract_dict looks for it; both sides must
        /// use the same string for a save and load round trip to restore the data.
        /// </summary>
        private const string en_data = "data";
        /// <summary>
        /// Holds the geometry (geo) and the operating-point list (l_betrp) that bmp and print read;
        /// it is also the target of copy_back after editing.
        /// </summary>
        public to_wt5_data wt5_data = ts_tools.create_object<to_wt5_data>();

        public to_position_wt5()
        { }

        //-------------------
        public override to_position_base clone()
        {
            // Copies by serializing this position with as_dict and feeding that dictionary to a
            // fresh instance; init(name) runs first so the new object is set up before
            // extract_dict fills it.
            to_position_wt5 ret = new to_position_wt5();
            ret.init(name);
            Dictionary<string, object> dict = as_dict();
            ret.extract_dict(dict);
            // Runs after extract_dict, which would otherwise overwrite what new_wt_id sets on the
            // copy's geometry; the source position is not touched.
            ret.wt5_data.geo.new_wt_id();
            return ret;
        }

        //-----------------
        public override Image bmp()
        {
            // The ?? operator binds looser than *, so the fallback is 0 × Dim.mm, a zero diameter,
            // used when wt5_data or geo is null.
            Dim diam = wt5_data?.geo?.rohr_adia_org ?? 0d * Dim.mm;
            return rohr_bmp(Brushes.CornflowerBlue, diam);
        }

        //----------------
        public override Brush back()
        {
            return Brushes.LightPink;
        }

        //################
        public override void edit(string title)
        {
            sub_wt5 sub = new sub_wt5();
            sub.position = this;
            ts_wt_main.create_position("sub_wt5", title, sub, this, ts_wt_main.settings.sub_as_float);
            // The editor is handed a clone of wt5_data, so dialog changes stay out of this
            // position until copy_back runs.
            to_wt5_data data = ts_tools.clone(wt5_data);
            sub.set_data(data);
            sub.startup();

            // Deferred write-back: the editor's state is read into wt5_data by ref only when the
            // caller invokes copy_back.
            copy_back = () =>
            {
                sub.get_data(ref wt5_data);
            };
        }

        //----------------
        public override string type()
        {
            return type_id;
        }

        //------------------------------
        public override void extract_dict(Dictionary<string, object> d)
        {
            base.extract_dict(d);

            // A missing "data" key, or a value that is not a string-keyed dictionary, leaves
            // wt5_data with its current contents instead of throwing.
            if (d.ContainsKey(en_data))
            {
                if (d[en_data] is Dictionary<string, object> data)
                {
                    wt5_data.extract_dict(data);
                }
            }
        }

        //---------------------------------------
        public override Dictionary<string, object> as_dict()
        {
            Dictionary<string, object> d = base.as_dict();
            // Overwrites any "data" entry the base dictionary may already hold.
            d[en_data] = wt5_data.as_dict();
            return d;
        }

        public void show_preview(to_geo_wt5 geo, List<to_betrp_wt5> l_betrp)
        {
            frm_vorgang_preview f = new frm_vorgang_preview() { Title = "Druckvorschau Position" };
            // The print callback uses the geo and operating points passed in here rather than
            // wt5_data, and always prints in detailed mode.
            to_print_doc doc = new to_print_doc((pd1) => print(geo, l_betrp, pd1, true));

            f.dv.Document = doc.document;
            f.ShowModal();
        }

        //-------------------------------
        public override void print(to_print_doc doc, bool detailed = false)
        {
            print(wt5_data.geo, wt5_data.l_betrp, doc, detailed); ;
        }
        //-------------------------------
        public void print(to_geo_wt5 geo, List<to_betrp_wt5> l_betrp, to_print_doc doc, bool detailed = false)
        {
            // p_e is the unit price from geo.sum_price and p is the line total; for example, 3
            // pieces at 250 give p = 750.
            Dim p_e = geo.sum_price;
            Dim p = p_e * geo.anzahl;

            if (!detailed)
            {
                string tx_typ = geo.wt_typ_string();
                string tx_pos = "@tab " + name;
                // Names longer than six characters get a line of their own, and the row then
                // starts with an empty tab cell. "A-10" stays in the row, while "Pos.12a" (7
                // chars) is printed above it.
                if (name.Length > 6)
                {
                    doc.add_text(tx_pos);
                    tx_pos = "@tab";
                }
                string tx = tx_pos + $" @tab {geo.anzahl}@tab St.@tab {tx_typ}";

                // Price columns appear only when the print options ask for prices, but the line
                // total still goes into total_price below.
                if (doc.print_opt.prices)
                {
                    tx += $"@tab @rbox=60{{{Dim_tools.format_currency(p_e)}}}" +
                          $"@tab @rbox=60{{{Dim_tools.format_currency(p)}}}";
                }

                doc.add_text(tx);
            }
            else
            {
                // set_geo_vars fills the shared text variables before the "geo" snippet is fetched
                // and printed.
                set_geo_vars(geo);
                doc.print_watermark("BELREDEX", 410);

                string tx = ts_wt_main.get_snippet("geo");
                doc.add_text(tx, 0, 3, to_print_doc.tq_ff.sans, 9);

                foreach (to_betrp_wt5 betrp in l_betrp)
                {
                    // Each operating point overwrites the previous point's variables before its
                    // own snippet is fetched.
                    set_betrp_vars(geo, betrp);
                    doc.add_hrule();
                    doc.add_text("Betriebspunkt " + betrp.name, 0, 3, to_print_doc.tq_ff.sans, 10);

                    // Air entering warmer than it leaves selects the cooler snippet. For example,
                    // 30 °C in and 16 °C out picks "betrp_kuehler", while equal temperatures fall
                    // through to "betrp_erhitzer".
                    string tb = ts_wt_main.get_snippet(
                        betrp.luft_temp_ein > betrp.luft_temp_aus ?
                        "betrp_kuehler" :
                        "betrp_erhitzer");

                    doc.add_text(tb, 0, 3, to_print_doc.tq_ff.sans, 9);
                }
            }

            // Runs in both modes, so every call adds anzahl × unit price to the document total.
            doc.total_price += p;
        }

        //----------------------
        private void set_geo_vars(to_geo_wt5 geo)
        {
            // Publishes the geometry as named text variables; lengths are formatted through
            // format_mm/xformat_mm with the given patterns, and other quantities through
            // xformat_dim with an explicit unit.
            ts_wt_main.textvars.set("Position", name);
            ts_wt_main.textvars.set("WT_kind", "Wärmetauscher Wasser/Sole");

            ts_wt_main.textvars.set("rohrreihen", geo.RR.format());
            ts_wt_main.textvars.set("Typ", geo.wt_typ_string());
            ts_wt_main.textvars.set("Ausführung", "DGRL 2014/68/EU Art.4 AG.3");
            ts_wt_main.textvars.set("temp_max", Dim_tools.celsius(130).xformat_celsius("0"));
            ts_wt_main.textvars.set("lam_typ", geo.lamelle_obj.fin_form_short);
            ts_wt_main.textvars.set("lam_staerke", geo.lam_staerke.xformat_mm("0.##"));
            ts_wt_main.textvars.set("rohr_spez", $"{geo.rohr_mat.name} {geo.rohr_adia_org.format_mm("0.##")}×{geo.rohr_wandst_org.format_mm("0.##")}");
            // Joins the fin material, then the fin form only when its short name is non-empty,
            // then the literal text "$lam_staerke", which names the variable set above rather than
            // inserting its value.
            ts_wt_main.textvars.set("lam_spez", geo.lam_mat.name +
                (geo.lamelle_obj.fin_form_short == "" ? "" : $", {geo.lamelle_obj.fin_form_short}") +
                ", $lam_staerke");

            ts_wt_main.textvars.set("raster_spez", $"{geo.raster_t.xformat_mm("0")} × {geo.raster_h.xformat_mm("0")}");
            // A missing collector material prints the red "n/a" markup, and a missing collector
            // object leaves both diameter and DN empty.
            ts_wt_main.textvars.set("sammler_mat", $"{geo.sam_mat?.name ?? "{@red n/a}"}");
            string sam_d = geo.sam_obj == null ? "" : "Ø " + geo.sam_obj.diameter.format_mm("0.#");
            string sam_dn = geo.sam_obj == null ? "" : geo.sam_obj.nenndurchmesser;
            ts_wt_main.textvars.set("sammler_dia", sam_d);
            ts_wt_main.textvars.set("sammler_dn", sam_dn);

            // Stores the names $ra_mat and $ra_d literally; those two variables are only set a few
            // lines further down.
            ts_wt_main.textvars.set("rahmen_spez", $"$ra_mat , $ra_d");

            // The mounting text is looked up in sub_wt4.a_einbau by geo.i_einbau, so that index
            // must lie inside the array.
            ts_wt_main.textvars.set("Einbau", sub_wt4.a_einbau[geo.i_einbau]);
            ts_wt_main.textvars.set("Betriebsdruck", geo.med_druck_max.xformat_dim("bar", "0.##"));
            ts_wt_main.textvars.set("ra_mat", geo.rah_mat.name);
            ts_wt_main.textvars.set("ra_d", geo.rah_staerke.xformat_mm("0.0"));
            // The string returned by if_s0 is both printed and used as the key into
            // sub_wt5.l_wt_EAL, so it must be present in that collection.
            string s = geo.EAL.if_s0("111");
            ts_wt_main.textvars.set("EAL", s);
            ts_wt_main.textvars.set("EAL_text", sub_wt5.l_wt_EAL[s].name);

            ts_wt_main.textvars.set("lam_dist", geo.lam_teil.xformat_mm("0.0"));

            ts_wt_main.textvars.set("Beschichtung", geo.coating_obj?.name ?? "");

            ts_wt_main.textvars.set("ra_ro", geo.rah_o.xformat_mm("0"));
            ts_wt_main.textvars.set("ra_ru", geo.rah_u.xformat_mm("0"));
            ts_wt_main.textvars.set("ra_rl", geo.rah_l.xformat_mm("0"));
            ts_wt_main.textvars.set("ra_rr", geo.rah_r.xformat_mm("0"));
            // Falls back to 9 kg when geo.prices is null.
            ts_wt_main.textvars.set("Gewicht", (geo.prices?.sum_gew1 ?? 9 * Dim.kg).xformat_dim("kg", "0.0"));
            ts_wt_main.textvars.set("Volumen", geo.inhalt.xformat_dim("l", "0"));
            // Pressure-volume product; for example, 10 bar × 25 l gives 250 bar*l.
            ts_wt_main.textvars.set("Druckliter", (geo.med_druck_max * geo.inhalt).xformat_dim("bar*l", "0"));

            ts_wt_main.textvars.set("Kanalhöhe", "@rbox=25{" + geo.HB.format_mm("0") + "}" + Dim_tools.attach_dim("mm"));
            // Overall height adds the top and bottom frame to the channel height, e.g. 600 + 40 +
            // 40 = 680 mm. The overall sizes are wrapped in bold @rbox=25 markup.
            ts_wt_main.textvars.set("Bauhöhe", "@rbox=25{@bold " + (geo.HB + geo.rah_o + geo.rah_u).format_mm("0") + "}" + Dim_tools.attach_dim("mm"));

            ts_wt_main.textvars.set("Kanalbreite", "@rbox=25{" + geo.LB.format_mm("0") + "}" + Dim_tools.attach_dim("mm"));
            ts_wt_main.textvars.set("Baubreite", "@rbox=25{@bold " + geo.LG.format_mm("0") + "}" + Dim_tools.attach_dim("mm"));

            // Coil depth is row count times row pitch, e.g. 4 rows × 25 mm = 100 mm; bautiefe is
            // printed separately as the overall depth.
            ts_wt_main.textvars.set("Tiefe", "@rbox=25{" + ((double)geo.RR * geo.raster_t).format_mm("0") + "}" + Dim_tools.attach_dim("mm"));
            ts_wt_main.textvars.set("Bautiefe", "@rbox=25{@bold " + geo.bautiefe.format_mm("0") + "}" + Dim_tools.attach_dim("mm"));

            ts_wt_main.textvars.set("A", geo.A_WT.xformat_dim("m2", "0.00"));
        }

        //-----------------------------------------
        private void set_betrp_vars(to_geo_wt5 geo, to_betrp_wt5 betrp)
        {
            // A null medium falls back to ts_wt_main.med_wasser, so the medium lines still print
            // for operating points without one.
            to_medium med = betrp.med ?? ts_wt_main.med_wasser;

            ts_wt_main.textvars.set("betrp_name", betrp.name);
            // The concentration is shown only for a dilutable medium, but the frost temperature is
            // always computed from med_konz.
            ts_wt_main.textvars.set("med_spez", med.name +
                (med.ist_verduennbar ? " " + betrp.med_konz.xformat_dim("%", "0") : "") +
                ", " + med.f_temp_frost((Dim)betrp.med_konz).xformat_celsius("0"));

            // op_t and bez_t both show luft_temp_bez, with one and zero decimals respectively.
            ts_wt_main.textvars.set("op_t", betrp.luft_temp_bez.xformat_celsius("0.0"));
            ts_wt_main.textvars.set("op_p", geo.med_druck_max.xformat_dim("bar", "0.##"));

            ts_wt_main.textvars.set("bez_p", betrp.luft_druck.xformat_dim("hPa", "0"));
            ts_wt_main.textvars.set("bez_t", betrp.luft_temp_bez.xformat_celsius("0"));
            ts_wt_main.textvars.set("luft_dichte_bez", betrp.luft_dichte.xformat_dim("kg/m3", "0.##"));

            ts_wt_main.textvars.set("luft_te", betrp.luft_temp_ein.xformat_celsius("0.0"));
            ts_wt_main.textvars.set("luft_he", betrp.luft_enth_ein.xformat_dim("kJ/kg", "0.0"));
            ts_wt_main.textvars.set("phi_e", betrp.luft_relfeu_ein.xformat_dim("%", "0.0"));
            ts_wt_main.textvars.set("x_e", betrp.luft_absfeu_ein.xformat_dim("g/kg", "0.0"));
            ts_wt_main.textvars.set("luft_ha", betrp.luft_enth_aus.xformat_dim("kJ/kg", "0.0"));
            ts_wt_main.textvars.set("luft_ta", betrp.luft_temp_aus.xformat_celsius("0.0"));
            ts_wt_main.textvars.set("phi_a", betrp.luft_relfeu_aus.xformat_dim("%", "0.0"));
            ts_wt_main.textvars.set("x_a", betrp.luft_absfeu_aus.xformat_dim("g/kg", "0.0"));

            ts_wt_main.textvars.set("luft_fl_vol", betrp.luft_volstrom.xformat_dim("m3/h", "0"));
            ts_wt_main.textvars.set("luft_fl_mas", betrp.luft_masstrom_trocken.xformat_dim("kg/h", "0"));
            ts_wt_main.textvars.set("luft_fl_mas_fcht", betrp.luft_masstrom_feucht.xformat_dim("kg/h", "0"));

            // Face velocity is air volume flow divided by channel height × width. For example,
            // 3600 m³/h through 0.5 m × 0.8 m = 0.4 m² gives 1 m³/s / 0.4 m² = 2.5 m/s.
            ts_wt_main.textvars.set("luft_v", (betrp.luft_volstrom / (geo.HB * geo.LB)).xformat_dim("m/s", "0.0"));
            ts_wt_main.textvars.set("dehum", betrp.kondensat.xformat_dim("l/h", "0.0"));
            ts_wt_main.textvars.set("med_fl_vol", betrp.med_volstrom.xformat_dim("l/h", "0"));
            ts_wt_main.textvars.set("med_fl_mas", betrp.med_masstrom.xformat_dim("kg/h", "0"));
            ts_wt_main.textvars.set("med_te", betrp.med_temp_ein.xformat_celsius("0.0"));
            ts_wt_main.textvars.set("med_ta", betrp.med_temp_aus.xformat_celsius("0.0"));
            ts_wt_main.textvars.set("med_v", betrp.med_geschw.xformat_dim("m/s", "0.0"));
            ts_wt_main.textvars.set("med_dp", betrp.med_druckv.xformat_dim("kPa", "0.0"));
            // h_a and h_e repeat the values of luft_ha and luft_he under second names.
            ts_wt_main.textvars.set("h_a", betrp.luft_enth_aus.xformat_dim("kJ/kg", "0.0"));
            ts_wt_main.textvars.set("h_e", betrp.luft_enth_ein.xformat_dim("kJ/kg", "0.0"));
            ts_wt_main.textvars.set("luft_dp", betrp.luft_druckv.xformat_dim("Pa", "0.0"));
            ts_wt_main.textvars.set("Gesamtleistung", betrp.leistung.xformat_dim("kW", "0.#"));
            ts_wt_main.textvars.set("leistung_sensibel", betrp.leistung_tro.xformat_dim("kW", "0.#"));
            ts_wt_main.textvars.set("leistung_latent", betrp.leistung_feu.xformat_dim("kW", "0.#"));
            ts_wt_main.textvars.set("Reserve", betrp.reserve.xformat_dim("%", "0.#"));
        }
    } //----to_position_wt5

    //########################################
    public class to_position_wrg : to_position_base
    {
        public const string type_id = "WRG";
        /// <summary>
        /// Key for wrg_data in the serialized dictionary, following the same scheme as the wt5
        /// position.
        /// </summary>
        private const string en_data = "data";
        /// <summary>
        /// Holds the schema, header and operating-point sets that edit and print work on.
        /// </summary>
        public to_wrg_data wrg_data = ts_tools.create_object<to_wrg_data>();

        public to_position_wrg()
        { }

        public override to_position_base clone()
        {
            // Round-trips through as_dict and extract_dict like the wt5 clone, but resets no id
            // afterwards.
            to_position_wrg ret = new to_position_wrg();
            ret.init(name);
            Dictionary<string, object> dict = as_dict();
            ret.extract_dict(dict);

            return ret;
        }

        //--------------------
        public override void print(to_print_doc doc, bool detailed = false)
        {
            // Summary printing adds nothing for this position, not even a price.
            if (detailed)
            {
                to_wrg_schema sch = wrg_data?.schema;
                // The schema drawing is printed only when the option is on, a schema exists and
                // its SVG text is non-empty.
                if (doc.print_opt.wrg_schema && sch != null && !ts_tools.IsNullOrEmpty(sch.svg_content))
                {
                    doc.add_svg(0, 0, sch.svg_scale, sch.svg_content);
                }

                // A sub_wrg is created here only to compute element variables. It is loaded with
                // the schema and header, get_vars_ex yields the element table, and
                // wrg_data.extract_xfer is called with that table before any set is printed.
                sub_wrg sub = new sub_wrg();
                sub.set_data(wrg_data.schema);
                sub.default_header = wrg_data.header;
                var l_element = sub.get_vars_ex();
                wrg_data.extract_xfer(l_element);

                foreach (var set in wrg_data.l_betrp_set)
                {
                    foreach (var betrp in set.l_wrg_betrp)
                    {
                        doc.add_hrule(0, 100, 0.5);
                        // Clears existing tabs and sets a single stop at 300, so description and
                        // value form two columns.
                        string t = "@removetabs @settabs=300 ";

                        // Loads this operating point's values into the helper before its lines are
                        // built.
                        sub.set_betrp(betrp.l_value);
                        t += set.name + ", " + betrp.name + ":\r\n";
                        foreach (var v in betrp.l_value)
                        {
                            // Each value key has the form element.variable; "E1.t_ein" yields
                            // element "E1" and variable "t_ein". The first part selects the
                            // element in both tables, and the second selects the element's
                            // variable.
                            string[] a_id = v.Key.Split('.');
                            var element = l_element[a_id[0]];
                            var k = sub.l_element.FirstOrDefault(e => e.element_select_name() == a_id[0]);
                            var kk = element.d_var[a_id[1]];
                            // Each line gives the element id, the variable description, a tab
                            // stop, then the value formatted with the variable's own unit and
                            // format.
                            t += k.id + ": " + kk.description + " @tab " + kk.get_string(kk.dim, kk.format) + "\r\n";
                        }

                        doc.add_text(t);
                    }
                }
            }
        }

        public override void edit(string title)
        {
            sub_wrg sub = new sub_wrg();
            sub.position = this;
            sub.set_editmode(sub_wrg.tq_wrg_mode.simulate);
            // Without a schema, one is chosen through sub_wrg.select_schema(1, ""); if that
            // returns null, no editor opens and copy_back is left as it was.
            if (wrg_data.schema == null)
            {
                wrg_data.schema = sub_wrg.select_schema(1, "");
            }
            
            if(wrg_data.schema != null)
            {
                sub.layout = ts_wt_main.create_position("sub_wrg", title, sub, this, ts_wt_main.settings.sub_as_float);

                sub.set_data(wrg_data);
                // A position with no operating-point sets is given one set "Satz 1" holding one
                // point "Punkt 1" before editing starts.
                if (ts_tools.IsNullOrEmpty(wrg_data.l_betrp_set))
                {
                    to_wrg_betrp_set set = new to_wrg_betrp_set() { name = "Satz 1" };
                    sub.add_set(set);

                    to_wrg_betrp bsp = new to_wrg_betrp() { name = "Punkt 1" };
                    sub.add_betrp(bsp);
                }

                copy_back = () =>
                {
                    sub.get_data(ref wrg_data);
                };
            }
        }

        //----------------
        public override string type()
        {
            return type_id;
        }

        //------------------------------
        public override void extract_dict(Dictionary<string, object> d)
        {
            base.extract_dict(d);

            if (d.ContainsKey(en_data))
            {
                if (d[en_data] is Dictionary<string, object> data)
                {
                    wrg_data.extract_dict(data);
                }
            }
        }

        //---------------------------------------
        public override Dictionary<string, object> as_dict()
        {
            Dictionary<string, object> d = base.as_dict();
            d[en_data] = wrg_data.as_dict();
            return d;
        }
        //---------------------------------------
    } //---to_position_wrg

    //######################################
    public class to_position_ta : to_position_base
    {
        public to_position_ta()
        { }

        public override to_position_base clone()
        {
            // Only the name is carried over, since this position stores nothing beyond the base
            // fields.
            to_position_ta ret = new to_position_ta();
            ret.init(name);

            return ret;
        }

        //--------------------
        public override void print(to_print_doc doc, bool detailed = false)
        {
            // Prints the same fixed label in summary and detailed mode and adds no price to the
            // total.
            doc.add_text("Tropfenabscheider");
        }

        public override void edit(string title)
        {
            // Editing only shows a message box; nothing on the position changes and copy_back is
            // not set.
            ts_ui_tools.msg_box($"TA-Infos von '{name}' bearbeiten", title, "O");
        }

        //----------------
        public override string type()
        {
            return "ta";
        }

        //------------------------------
        public override void extract_dict(Dictionary<string, object> d)
        {
            // Serialization covers only the base fields, so a saved TA position restores just what
            // to_position_base stores.
            base.extract_dict(d);
        }

        //---------------------------------------
        public override Dictionary<string, object> as_dict()
        {
            Dictionary<string, object> d = base.as_dict();
            return d;
        }
        //---------------------------------------
    } //---to_position_ta

    //#################################
    public class to_position_misc : to_position_base
    {
        public to_position_misc()
        { }

        public override to_position_base clone()
        {
            to_position_misc ret = new to_position_misc();
            // Like the TA position, a copy gets only the name.
            ret.init(name);

            return ret;
        }

        //--------------------
        public override void print(to_print_doc doc, bool detailed = false)
        {
            // Fixed label in both print modes, with no contribution to total_price.
            doc.add_text("Sonstiges");
        }

        public override void edit(string title)
        {
            // Shows a message box only; the position is left unchanged.
            ts_ui_tools.msg_box($"Sonstiges '{name}' bearbeiten", title, "O");
        }

        //----------------
        public override string type()
        {
            return "misc";
        }

        //------------------------------
        public override void extract_dict(Dictionary<string, object> d)
        {
            // Only base fields are read back, and as_dict below writes no extra entries.
            base.extract_dict(d);
        }

        //---------------------------------------
        public override Dictionary<string, object> as_dict()
        {
            Dictionary<string, object> d = base.as_dict();
            return d;
        }
    }
}
//------------namespace
