/*
 * Wraps a cooler calculation result (a to_kuehler_result_tw2) as a position that can be cloned,
 * drawn, edited and printed. Both clone methods copy through the dictionary form: as_dict stores
 * the base fields plus the result under the "kuehler" key, and extract_dict reads it back into a
 * new object. The detailed print path first fills the shared ts_wt_main.textvars table through
 * set_techno_vars and then prints snippets and lines that refer to those variables. The short
 * print path prints one line and adds its total to the document. edit hands kuehler_result to a
 * sub_wt4 editor and stores a copy_back delegate that writes the edits back into it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using ns_tools;

namespace ns_wt20
{
	public class to_position_wt4_result : to_position_base
	{
		/// <summary>
		/// Value returned by type() for this position kind.
		/// </summary>
		public    const     string                                          type_id               = "wt4r";

		/// <summary>
		/// Holds all computed cooler data. It is stored under the "kuehler" dictionary key and may
		/// be replaced through copy_back after editing. It is created here so extract_dict can fill
		/// it in place.
		/// </summary>
		public              to_kuehler_result_tw2                                            kuehler_result = new to_kuehler_result_tw2();
		public to_position_wt4_result()
				: base()
		{
		}

		/// <summary>
		/// Copies through the dictionary round trip rather than field by field. Every field that
		/// as_dict writes and extract_dict reads is carried over into a fresh instance with its own
		/// kuehler_result object.
		/// </summary>
		public override to_position_base clone ()
		{
			var pos = new to_position_wt4_result ();
			pos.init (name);

			var d = as_dict ();
			pos.extract_dict (d);
			return pos;
		}

		/// <summary>
		/// Unlike clone, this builds a to_position_wt4 rather than a result position and loads it
		/// from this position's dictionary. How the "kuehler" entry is used depends on
		/// to_position_wt4's own extract_dict.
		/// </summary>
		public override to_position_base clone_for_edit ()
		{
			var pos = new to_position_wt4 ();
			pos.init (name);

			var d = as_dict ();
			pos.extract_dict (d);

			return pos;
		}

		/// <summary>
		/// Draws the tube icon in red when the air leaves warmer than it enters (for example 20 in
		/// and 35 out). Otherwise, including equal temperatures, it draws it in cornflower blue.
		/// The tube's outer diameter is passed along.
		/// </summary>
		public override Image bmp()
		{
			return rohr_bmp (kuehler_result.luft_temp_ein < kuehler_result.luft_temp_aus ? System.Windows.Media.Brushes.Red : System.Windows.Media.Brushes.CornflowerBlue, kuehler_result.rohr_adia_org);
		}

		public override System.Windows.Media.Brush back ()
		{
			return System.Windows.Media.Brushes.LightGreen;
		}

		/// <summary>
		/// Publishes the result's values as named entries in the shared ts_wt_main.textvars table.
		/// Some entries hold $name references to other entries: lam_spez uses $lam_typ and
		/// $lam_staerke, sammler_spez uses $sammler_mat, and rahmen_spez refers to $ra_mat and
		/// $ra_d before those two are set further down.
		/// </summary>
		private void set_techno_vars()
		{
			ts_wt_main.textvars.set ("Position",    name);
			ts_wt_main.textvars.set ("Typ",         kuehler_result.wt_typ_string());
			// Falls back to the water medium when no medium is set. The same fallback on the next
			// line decides whether a concentration is shown.
			ts_wt_main.textvars.set ("med_name",    (kuehler_result.med ?? ts_wt_main.med_wasser).name);
			// Shows the concentration only for dilutable media, given in units of 0.01 with a %
			// sign. Other media get an empty string.
			ts_wt_main.textvars.set ("med_spez",    (kuehler_result.med ?? ts_wt_main.med_wasser).ist_verduennbar ? Dim_tools.xformat_dim (kuehler_result.med_konz, (Dim) 0.01, "%", "0") : "");
			ts_wt_main.textvars.set ("lam_typ",     "@red{" + kuehler_result.lamelle_obj.fin_form_short +  "}");
			ts_wt_main.textvars.set ("lam_staerke",  Dim_tools.xformat_mm (kuehler_result.lam_staerke, "0.0"));
			ts_wt_main.textvars.set ("rohr_spez",    kuehler_result.rohr_mat.name + " " + ns_tools.Dim_tools.format_mm (kuehler_result.rohr_adia_org, "F1") + "×" + ns_tools.Dim_tools.format_mm (kuehler_result.rohr_wandst_org, "F1"));
			ts_wt_main.textvars.set ("lam_spez",     kuehler_result.lam_mat.name + ", @red{$lam_typ}, $lam_staerke");
			ts_wt_main.textvars.set ("raster_spez",  Dim_tools.xformat_mm (kuehler_result.raster_t, "0") + "x" + Dim_tools.xformat_mm (kuehler_result.raster_h, "0"));
			// Shows a red n/a when the header material, or its name, is null.
			ts_wt_main.textvars.set ("sammler_mat",  kuehler_result.sam_mat?.name ?? "@red{n/a}");
			ts_wt_main.textvars.set ("sammler_spez", "$sammler_mat");
			ts_wt_main.textvars.set ("rahmen_spez",  "$ra_mat , $ra_d");
			// einbau indexes the three mounting-type names in einbauten. A value outside 0 to 2
			// throws IndexOutOfRangeException.
			ts_wt_main.textvars.set ("Einbau",       einbauten[kuehler_result.einbau]);
			ts_wt_main.textvars.set ("ra_mat",       kuehler_result.rah_mat.name);
			ts_wt_main.textvars.set ("ra_d",         Dim_tools.xformat_mm (kuehler_result.rah_staerke, "0.0"));
			ts_wt_main.textvars.set ("lam_dist",     Dim_tools.xformat_mm (kuehler_result.lam_teil, "0.0"));

			ts_wt_main.textvars.set ("op_p",         Dim_tools.xformat_dim (kuehler_result.med_druck_max, "bar", "0.###"));
			ts_wt_main.textvars.set ("op_t",         Dim_tools.xformat_celsius (kuehler_result.luft_temp_bez, "0.0"));
			ts_wt_main.textvars.set ("bez_p",        Dim_tools.xformat_dim (kuehler_result.luft_druck, "hPa", "0"));

			ts_wt_main.textvars.set ("luft_te",      Dim_tools.xformat_celsius (kuehler_result.luft_temp_ein, "0.0"));
			ts_wt_main.textvars.set ("phi_e",        Dim_tools.xformat_dim (kuehler_result.luft_relfeu_ein, (Dim) 0.01, "%", "0.0"));
			ts_wt_main.textvars.set ("x_e",          Dim_tools.xformat_dim (kuehler_result.luft_absfeu_ein, Dim.g / Dim.kg, "g/kg tr.L.", "0.0"));

			ts_wt_main.textvars.set ("luft_ta",      Dim_tools.xformat_celsius (kuehler_result.luft_temp_aus, "0.0"));
			ts_wt_main.textvars.set ("phi_a",        Dim_tools.xformat_dim (kuehler_result.luft_relfeu_aus, (Dim) 0.01, "%", "0.0"));
			ts_wt_main.textvars.set ("x_a",          Dim_tools.xformat_dim (kuehler_result.luft_absfeu_aus, Dim.g / Dim.kg, "g/kg tr.L.", "0.0"));

			ts_wt_main.textvars.set ("luft_fl_vol",  Dim_tools.xformat_dim (kuehler_result.luft_volstrom, "m3/h", "0.0"));
			// Face velocity is the air volume flow divided by the duct area HB × LB. For example,
			// 3600 m3/h (1 m3/s) through 1.0 m × 0.5 m gives 2 m/s.
			ts_wt_main.textvars.set ("luft_v",       Dim_tools.xformat_dim (kuehler_result.luft_volstrom / (kuehler_result.HB * kuehler_result.LB), "m/s", "0.0"));
			ts_wt_main.textvars.set ("dehum",        Dim_tools.xformat_dim (kuehler_result.kondensat, "l/h", "0.0"));

			ts_wt_main.textvars.set ("med_fl_vol",   Dim_tools.xformat_dim (kuehler_result.med_volstrom, "l/h", "0"));
			ts_wt_main.textvars.set ("med_te",       Dim_tools.xformat_celsius (kuehler_result.med_temp_ein, "0.0"));
			ts_wt_main.textvars.set ("med_ta",       Dim_tools.xformat_celsius (kuehler_result.med_temp_aus, "0.0"));
			ts_wt_main.textvars.set ("med_v",        Dim_tools.xformat_dim (kuehler_result.med_geschw, "m/s", "0.0"));
			ts_wt_main.textvars.set ("med_dp",       Dim_tools.xformat_dim (kuehler_result.med_druckv, "kPa", "0.0"));

			ts_wt_main.textvars.set ("Gesamtleistung", Dim_tools.xformat_dim (kuehler_result.leistung, "kW", "0.0"));

			ts_wt_main.textvars.set ("ra_ro",        Dim_tools.xformat_mm (kuehler_result.rah_o, "00"));
			ts_wt_main.textvars.set ("ra_ru",        Dim_tools.xformat_mm (kuehler_result.rah_u, "00"));
			ts_wt_main.textvars.set ("ra_rl",        Dim_tools.xformat_mm (kuehler_result.rah_l, "00"));
			ts_wt_main.textvars.set ("ra_rr",        Dim_tools.xformat_mm (kuehler_result.rah_r, "00"));
			ts_wt_main.textvars.set ("Gewicht",      Dim_tools.xformat_dim (kuehler_result.prices.sum_gew, "kg", "0.0"));

			ts_wt_main.textvars.set ("Volumen",      Dim_tools.xformat_dim (kuehler_result.inhalt, "l", "0.###"));
			// Product of maximum medium pressure and content, for example 10 bar × 5 l = 50 bar*l.
			ts_wt_main.textvars.set ("Druckliter",   Dim_tools.xformat_dim (kuehler_result.med_druck_max * kuehler_result.inhalt, "bar*l", ""));

			ts_wt_main.textvars.set ("Kanalhöhe",    "@rbox=25{" + Dim_tools.format_mm (kuehler_result.HB, "") + "}" + Dim_tools.attach_dim ("mm"));
			// Overall height adds the top and bottom frame to the duct height, for example 600 +
			// 30 + 30 = 660 mm. Overall width two lines below works the same way with the left and
			// right frame.
			ts_wt_main.textvars.set ("Bauhöhe",      "@rbox=25{@bold " + Dim_tools.format_mm (kuehler_result.HB + kuehler_result.rah_o + kuehler_result.rah_u, "") + "}" + Dim_tools.attach_dim ("mm"));
			ts_wt_main.textvars.set ("Kanalbreite",  "@rbox=25{" + Dim_tools.format_mm (kuehler_result.LB, "") + "}" + Dim_tools.attach_dim ("mm"));
			ts_wt_main.textvars.set ("Baubreite",    "@rbox=25{@bold " + Dim_tools.format_mm (kuehler_result.LB + kuehler_result.rah_l + kuehler_result.rah_r, "") + "}" + Dim_tools.attach_dim ("mm"));
			ts_wt_main.textvars.set ("Tiefe",        "@rbox=25{}" + Dim_tools.attach_dim ("mm"));
			ts_wt_main.textvars.set ("Bautiefe",     "@rbox=25{@bold " + Dim_tools.format_mm (kuehler_result.bautiefe, "") + "}" + Dim_tools.attach_dim ("mm"));
			ts_wt_main.textvars.set ("Ausführung",   "DGRL 2014/68/EU Art.4 AG.3");

			ts_wt_main.textvars.set ("EAL_text",     "von unten nach oben (411)");
			ts_wt_main.textvars.set ("sammler_einbau", "auf der selben Seite");
			ts_wt_main.textvars.set ("wrg",          "01234-56789");
			ts_wt_main.textvars.set ("kvs",          "00000-01234-00000-5678");

			ts_wt_main.textvars.set ("h_e",          Dim_tools.xformat_dim (0.0 * Dim.kJ / Dim.kg, "kJ/kg", "0.0"));
			ts_wt_main.textvars.set ("h_a",          Dim_tools.xformat_dim (0.0 * Dim.kJ / Dim.kg, "kJ/kg", "0.0"));
			ts_wt_main.textvars.set ("theta_fm",     Dim_tools.xformat_celsius (Dim_tools.celsius(20.0), "0.0"));
			ts_wt_main.textvars.set ("kwert",        "42");
			ts_wt_main.textvars.set ("luft_r",       "1.7");
			ts_wt_main.textvars.set ("luft_dp",      Dim_tools.xformat_dim (0.0 * Dim.kPa, "kPa", "0.0"));
			ts_wt_main.textvars.set ("dPv",          Dim_tools.xformat_dim (0.0 * Dim.bar, "bar", "0.0"));
			ts_wt_main.textvars.set ("dPwt",         Dim_tools.xformat_dim (0.0 * Dim.K, "K", "0.0"));
			ts_wt_main.textvars.set ("A_spez_soll",  Dim_tools.xformat_dim (0.0 * Dim.m2, "m2", "0.0"));
			ts_wt_main.textvars.set ("A_spez_ist",   Dim_tools.xformat_dim (0.0 * Dim.m2, "m2", "0.0"));

			ts_wt_main.textvars.set ("pp_epolam",         ns_tools.Dim_tools.format_currency (49.0 * Dim.currency));
			ts_wt_main.textvars.set ("ppeach",            ns_tools.Dim_tools.format_currency (490.0 * Dim.currency));
			ts_wt_main.textvars.set ("ppeach_ta",         ns_tools.Dim_tools.format_currency (50.0 * Dim.currency));
			ts_wt_main.textvars.set ("ppeach_wa",  ns_tools.Dim_tools.format_currency (50.0 * Dim.currency));
			ts_wt_main.textvars.set ("ppeach_v2a_ra",     ns_tools.Dim_tools.format_currency (50.0 * Dim.currency));
			ts_wt_main.textvars.set ("ppeach_v4a_ra",     ns_tools.Dim_tools.format_currency (50.0 * Dim.currency));
			ts_wt_main.textvars.set ("ppeach_2nd_cover",  ns_tools.Dim_tools.format_currency (50.0 * Dim.currency));

			ts_wt_main.textvars.set ("wa_len",            "402 mm");
			ts_wt_main.textvars.set ("wa_width",          "120 mm");
			ts_wt_main.textvars.set ("wa_height",         "40 mm");
			ts_wt_main.textvars.set ("dia_wa_drain",      "3/4\"");

			// Heat transfer area A_WT, in m2 with two decimals.
			ts_wt_main.textvars.set ("A",                  Dim_tools.xformat_dim (kuehler_result.A_WT, Dim.m2, "m2", "0.00"));
		}

		/// <summary>
		/// Prints in one of two layouts. The detailed layout starts a new page of technical data.
		/// The short layout adds one table row with the name, piece count and type, plus unit and
		/// line prices when prices are enabled.
		/// </summary>
		public override void print (to_print_doc doc, bool detailed = false)
		{
			int		pcs	    = ns_tools.ts_tools.o_random.Next (1, 10);
			Dim		single	= ns_tools.ts_tools.o_random.Next (100, 1000) * Math.PI * Dim.currency;
			// Line total is the unit price times the piece count, for example 3 × 500 = 1500
			// currency units.
			Dim		full	= single * pcs;

			if (detailed)
			{
				// Fills the shared text variables first, because the snippets and the #$wrg/$kvs
				// heading printed below refer to them.
				set_techno_vars();

				doc.pagebreak (false);

				doc.print_watermark ("BELREDEX");
				doc.add_text (name + ", technische Daten:", 0, 20, to_print_doc.tq_ff.sans, 16, false); 
				doc.add_hrule (0, 601.92, 10, System.Windows.Media.Brushes.Black);
				doc.add_text (ts_wt_main.get_snippet ("techno_1"), 0, 3, to_print_doc.tq_ff.sans, 9, false); 
				doc.add_hrule (0, 601.92, 2, System.Windows.Media.Brushes.Black);

				doc.add_text ("@tab @bold{Luftkühler}  #$wrg/$kvs  © Belredex GmbH", 0, 3, to_print_doc.tq_ff.sans, 14, false);
				doc.add_hrule (0, 601.92, 2, System.Windows.Media.Brushes.Black);
				doc.add_text (ts_wt_main.get_snippet ("techno_2_kuehler"), 0, 3, to_print_doc.tq_ff.sans, 9, false); 
				doc.add_hrule (0, 601.92, 2, System.Windows.Media.Brushes.Black);
				doc.add_text (ts_wt_main.get_snippet ("techno_3"), 0, 3, to_print_doc.tq_ff.sans, 9, false); 
				doc.add_hrule (0, 601.92, 2, System.Windows.Media.Brushes.Black);
				doc.add_text ("@tab @bold Typ " + kuehler_result.wt_typ_string(), 0, 3, to_print_doc.tq_ff.sans, 14, false); 
				doc.add_hrule (0, 601.92, 2, System.Windows.Media.Brushes.Black);
				 
				// Prints the price snippet and the terms lines only when price printing is
				// enabled.
				if (doc.print_opt.prices)
				{
					doc.add_text (ts_wt_main.get_snippet ("techno_preise"), 0, 3, to_print_doc.tq_ff.sans, 9, false); 
					doc.add_hrule (0, 601.92, 2, System.Windows.Media.Brushes.Black);

					doc.add_text ("@tab @bold Preisstellung: freibleibend frachtfrei innerhalb BRD, Rabattgruppe H1, zzgl. MwSt. Preisbindung: 1 Monat", 0, 3, to_print_doc.tq_ff.sans, 12, false); 
					doc.add_text ("@tab @bold Es gelten ausschließlich unsere allgemeinen Verkaufsbedingungen für Lieferungen und Leistungen", 0, 0, to_print_doc.tq_ff.sans, 12, false); 
				}

				if (doc.print_opt.prices)
				{
					doc.add_text ("(1)  Bei Kondensatanfall zu empfehlen!", 0, 3, to_print_doc.tq_ff.sans, 9, false);
				}
			}
			else
			{
				// Row cells are separated by @tab: name, piece count, unit label and type string.
				string	str		= kuehler_result.wt_typ_string();

				string	txt		= "@tab "
								+ name
								+ "@tab "
								+ pcs + "@tab St.@tab "
								+ str;

				if (doc.print_opt.prices)
				{
					txt +=  "@tab @rbox=50{" + ns_tools.Dim_tools.xformat_currency (single)
						+	"}@tab @rbox=60{" + ns_tools.Dim_tools.xformat_currency (full)
						+	"}";
				}

				doc.add_text (txt, 0, 0, to_print_doc.tq_ff.serif, 14, false); 

				// Adds to the document total whether or not doc.print_opt.prices is set. It
				// accumulates onto whatever total the document already holds.
				doc.total_price	+= full;
			}
		}


		/// <summary>
		/// Opens the sub_wt4 editor in results mode and loads kuehler_result into it. The dirty
		/// flag is reset after loading, so loading itself is not counted as a change. copy_back
		/// passes kuehler_result by ref, so get_data may replace the object the field refers to,
		/// not only its contents.
		/// </summary>
		public override void edit (string title)
		{
			var	se	= new sub_wt4 ();
			se.position = this;
			se.show_results (true);
			se.set_data (kuehler_result);
			se.reset_dirty ();
			copy_back = () => se.get_data (ref kuehler_result);

			ts_wt_main.create_position ("sub_wt4", "Luftkühler Wasser/Sole (Ergebnisse)", se, this, ts_wt_main.settings.sub_as_float);
		}

		public override string type()
		{
			return type_id;
		}

		  /// <summary>
		  /// Dictionary key for kuehler_result; as_dict and extract_dict must use the same key.
		  /// </summary>
		  const string	en_kuehler      = "kuehler";
		  /// <summary>
		  /// Mounting-type names, indexed by kuehler_result.einbau in set_techno_vars.
		  /// </summary>
		  readonly string[]                           einbauten       = { "Kanaleinbau", "Kammergehäuse", "Geräteeinbau" };


		/// <summary>
		/// Base fields are read first. A missing "kuehler" key, or a value that isn't a
		/// Dictionary&lt;string, object&gt;, leaves kuehler_result unchanged.
		/// </summary>
		public override void extract_dict(Dictionary<string, object> d)
		{
			base.extract_dict(d);

			if (d.ContainsKey (en_kuehler))
			{
				var	kd	= d [en_kuehler] as Dictionary<string, object>;

				if (kd != null)
				{
					kuehler_result.extract_dict (kd);
				}
			}
		}

		/// <summary>
		/// Adds the result as a nested dictionary under the key that extract_dict reads. This
		/// overwrites any entry of that name that base.as_dict produced.
		/// </summary>
		public override Dictionary<string, object> as_dict()
		{
			var d = base.as_dict();

			d[ en_kuehler] = kuehler_result.as_dict();

			return d;
		}
	}
}
