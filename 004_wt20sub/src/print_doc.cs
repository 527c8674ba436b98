/*
 * Builds a printable quote as a WPF FixedDocument. The static setvars fills the shared text
 * variables, and the constructor then lays out the letterhead, address, a table of positions, the
 * totals and optional detail pages through repeated add_text calls. Every add_* method places
 * elements on the open page at a cursor (ip_xpos, ip_ypos) in 1/96-inch units and then moves that
 * cursor. add_text expands $variables, breaks pages and hands each line to add_line, a small state
 * machine that turns @commands and braces into styled runs. start_page opens a page and ship_page
 * commits it, so exactly one page is open between them.
 */
using ns_clarion;
using ns_wt20.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ns_tools;
using static ns_tools.ts_tools;
using static ns_tools.ts_ui_tools;


namespace ns_wt20 {
	//##########################################################################

	public class to_print_doc {
		/// <summary>
		/// Writes into the global ts_wt_main.textvars, so it must run before any add_text whose
		/// $placeholders use these names. When kunde_obj is null the customer fields become empty
		/// strings. The branch-office line stays empty when ORT is blank.
		/// </summary>
		public static void setvars(to_vorgang_info vi) {
			var tv = ts_wt_main.textvars;
			tv.set("Angebotsname", vi.sub.name);
			// The fresh object is filled in place by get_data through the ref parameter.
			var v = create_object<to_vorgang>();
			vi.sub.get_data(ref v);
			tv.set("Anfragedatum", v.angelegt.ToString("dd.MM.yyyy, HH:mm"));
			tv.set("Angebotsdatum", v.angebotsdatum.ToString("dd.MM.yyyy, HH:mm"));
			tv.set("CYBEMEX_Zeichen", if_s0(v.unser_zeichen, v.sachbearbeiter));
			tv.set("Kundenzeichen", v.ihr_zeichen);
			tv.set("Kundenprojekt", v.kundenprojekt);
			tv.set("anrede", frm_vorgang_details.calc_anrede(v));
			tv.set("Kundenname", v.kunde_obj?.NAME ?? "");
			tv.set("Kundenniederlassung", IsNullOrWhiteSpace(v.kunde_obj?.ORT) ? "" 
				: "Niederlassung " + v.kunde_obj.ORT);
			tv.set("Kundenadresse", v.kunde_obj?.STRASSE ?? "");
			tv.set("KundenPLZ", v.kunde_obj?.PLZ ?? "");
			tv.set("Kundenort", v.kunde_obj?.ORT ?? "");
		}

		/// <summary>
		/// Supplies the prices, discount and techno switches that the constructor reads.
		/// </summary>
		public to_print_opt print_opt;
		/// <summary>
		/// When true, each text block gets a faint red background and a red outline, which shows
		/// the layout bounds.
		/// </summary>
		public bool show_checkmarks;

		public FixedDocument document { get; private set; }

		/// <summary>
		/// All lengths are WPF device-independent units at 96 per inch. The paper is 8.27 × 11.7 in
		/// (A4), so paper_width = 793.92, page_width = 793.92 − 96 − 96 = 601.92 and page_height =
		/// 1123.2 − 48 − 96 = 979.2.
		/// </summary>
		public const double dpi = 96;
		public const double paper_width = dpi * 8.27;
		public const double paper_height = dpi * 11.7;
		public const double top_margin = dpi * 0.5;
		public const double left_margin = dpi * 1.0;
		public const double bottom_margin = dpi * 1.0;
		public const double right_margin = dpi * 1.0;
		public const double page_width = paper_width - left_margin - right_margin;
		public const double page_height = paper_height - top_margin - bottom_margin;

		/// <summary>
		/// Walks the tree depth-first, printing each active position before its children. Inactive
		/// positions are skipped, but their children are still visited. In detailed mode every
		/// active position starts a new page.
		/// </summary>
		private void add_pos(List<tle_pos_tree> lp, bool detailed) {
			foreach (var p in lp) {
				if (p.pos.active) {
					if (detailed) { pagebreak(false); }
					(p.pos as to_position_base)?.print(this, detailed);
				}
				add_pos(p.l_kids, detailed);
			}
		}
		private void add_positions(to_vorgang_info vi, bool detailed) {
			var p = sub_vorgang.get_tree(vi.sub.trv.Items);
			add_pos(p, detailed);
		}

		/// <summary>
		/// Read after add_positions to build the net, VAT and gross totals. Nothing in this class
		/// adds to it.
		/// </summary>
		public Dim total_price = 0 * Dim.currency;

		public to_print_doc(to_vorgang_info vi, to_print_opt _print_opt, 
		bool do_checkmarks) {
			// Shows a wait cursor during layout. The finally block resets it even if building the
			// document throws.
			Mouse.OverrideCursor = Cursors.Wait;
			try {
				print_opt = _print_opt;
				show_checkmarks = do_checkmarks;

				document = new FixedDocument();
				setvars(vi);
				ts_wt_main.textvars.set("Rabatt", print_opt.discount ? "55% Rabatt" : "");
				// start_page sets its own y position, so the letterhead offset is applied
				// afterwards: 50 mm = 50 / 25.4 × 96 ≈ 188.98.
				start_page();
				ip_ypos = 50 / 25.4 * dpi;
				add_text("Musterfirma GmbH •\nMusterstraße 1 • D-12345 Musterstadt", 0, 0, tq_ff.serif, 12);
				// With rjust the block's right edge sits at ip_xpos + pos_x = 96 + 601.92 =
				// 697.92, the right margin. The cursor keeps that shifted x afterwards.
				add_text("Ihr Gesprächspartner:\n" +
					"$Sachbearbeiter\n\n" +
					"Telefon: $SB_Telefon\n\n" +
					"@blue $SB_Email\n" +
					"Unser Zeichen: $CYBEMEX_Zeichen\n\n" +
					"Musterstadt, $today", page_width, 0, tq_ff.serif, 18, true);

				// Resets the x shift from the right-justified block and jumps to 65 mm (≈ 245.67),
				// whatever height the blocks above used.
				ip_xpos = left_margin;
				ip_ypos = 65 / 25.4 * dpi;
				add_text("$Kundenname\n$Kundenniederlassung\n" +
				"$Kundenadresse\n$KundenPLZ $Kundenort", 0, 0, tq_ff.serif, 18);
				add_text("@bold Angebot $Angebotsname\n" +
					"@bold Ihre Anfrage vom $Anfragedatum\n" +
					"@bold Ihr Zeichen: $Kundenzeichen", 0, top_margin, tq_ff.serif, 18);
				add_text(ts_wt_main.get_snippet("std_anschreiben"), 0, top_margin);
				add_text("@bold Zusammenstellung der Positionen:\n", 0, 0, tq_ff.serif, 14);

				// Tab stops are fields that outlast each add_text call, and only tabidx resets per
				// line. The second call sets the stops that the position rows printed by
				// add_positions will use, slightly offset from the header stops.
				if (print_opt.prices) {
					add_text("@removetabs " +
						"@settabs=20,70,120,170,450,530 @bold " +
						"@tab Pos.@tab Menge" +
						"@tab Einheit@tab Bezeichnung" +
						"@tab EP (" + Dim_tools.currency_sign + ")" +
						"@tab GP (" + Dim_tools.currency_sign + ")\n");
					add_text("@removetabs " +
						"@settabs=20,80,130,170,450,530 ");
				} else {
					add_text("@removetabs @settabs=20,70,120,170 " +
						"@bold @tab Pos.@tab Menge@tab Einheit@tab Bezeichnung\n");
					add_text("@removetabs @settabs=20,80,130,170 ");
				}
				add_positions(vi, false);


				if (print_opt.prices) {
					// v is the VAT amount and g the gross sum. For example, a MwSt factor of 0.19
					// on a net of 1000 gives 190 and 1190.
					var v = total_price * ts_wt_main.MwSt;
					var g = total_price + v;
					add_text("@bold Gesamtsumme netto\t"
						+ Dim_tools.xformat_currency(total_price) + "\n"
						+ "@bold Zzgl. MwSt. "
						+ Dim_tools.xformat_dim(ts_wt_main.MwSt, (Dim) 0.01, "%", "0.#") + "\t\t"
						+ Dim_tools.xformat_currency(v) + "\n"
						+ "@bold Gesamtsumme brutto\t"
						+ Dim_tools.xformat_currency(g),
						page_width, 50, tq_ff.serif, 12, true);
					// The totals block was right-justified with pos_x = page_width, so x has to
					// return to the left margin.
					ip_xpos = left_margin;
				}
				add_text("Mit freundlichen Grüßen\n\n\n\n$Sachbearbeiter", 0, 50);
				// The detailed pass prints each active position again, each on its own page.
				if (print_opt.techno) {
					add_positions(vi, true);
				}
				// Ships the final page without the continuation mark.
				ship_page(true);
			}
			finally {
				Mouse.OverrideCursor = null;
			}
		}

		/// <summary>
		/// Lets a caller draw arbitrary content through f_act. No text variables are set here and
		/// no wait cursor is shown. The result is a single page unless f_act calls pagebreak.
		/// </summary>
		public to_print_doc(Action<to_print_doc> f_act) {
			print_opt = new to_print_opt();
			show_checkmarks = false;
			document = new FixedDocument();
			ip_ypos = 50 / 25.4 * dpi;
			start_page();
			f_act(this);
			ship_page();
		}

		/// <summary>
		/// Vertical cursor in page coordinates. Each add_* method moves it downward.
		/// </summary>
		private double ip_ypos;
		private FixedPage actual_page;
		private PageContent pc;
		/// <summary>
		/// Indexed by (int)tq_ff, so the order must match the enum: sans, serif, code.
		/// </summary>
		private string[] FF = new string[]
			{ "Arial", "Times New Roman", "Courier New" };

		/// <summary>
		/// Creates a page sized to the paper and forces its layout. The logo and the page header
		/// ("Seite n") go in at the cursor, the header only from page 2 on, because pagenumber
		/// starts at 1 and ship_page increments it. The rule and footer are then drawn with the
		/// cursor zeroed. Finally x is restored and y is left just below the header.
		/// </summary>
		public void start_page() {
			actual_page = new FixedPage();
			pc = new PageContent();
			actual_page.Width = paper_width;
			actual_page.Height = paper_height;
			Size page_size = new Size(paper_width, paper_height);
			actual_page.Measure(page_size);
			actual_page.Arrange(new Rect(new Point(), page_size));
			double xpos_sav = ip_xpos;
			ip_xpos = 96;
			ip_ypos = 48;
			if (ts_wt_main.settings.print_logo) { print_logo(); }
			if (pagenumber > 1) {
				add_text("Seite " + pagenumber.ToString()
				+ " zum Angebot vom $Angebotsdatum", 0, 20.0, tq_ff.serif, 18);
			}

			double ypos_sav = ip_ypos;
			ip_ypos = 0;
			ip_xpos = 0;
			// The rule is drawn from x = 0 with a length of 13.5 mm (≈ 51.02) at y = 99.5 mm (≈
			// 376.06).
			add_hrule(0, 13.5 / 25.4 * dpi, 99.5 / 25.4 * dpi, 
				Brushes.Black, 0.5);
			print_footer();
			ip_xpos = xpos_sav;
			ip_ypos = ypos_sav;
		}

		private List<double> tabs = new List<double>();
		private int tabidx = 0;
		/// <summary>
		/// A struct, so style commands change it by popping, editing the copy and pushing it back.
		/// </summary>
		private struct to_runprops {
			public double fs;
			public FontWeight fw;
			public FontStyle fst;
			public BaselineAlignment ba;
			public Brush fg;
			public Brush bg;
		};
		
		double box = 0;
		private void add_run(string text, to_runprops props, TextBlock tb) {
			if (box != 0) {
				var x = new TextBlock() {
					Text = text, Width = box,
					TextAlignment = TextAlignment.Right,
					FontSize = props.fs,
					FontWeight = props.fw, FontStyle = props.fst,
					Foreground = props.fg, Background = props.bg,
				};
				tb.Inlines.Add(x);
				box = 0;
			} else {
				var x = new Run(text);
				x.FontSize = props.fs;
				x.FontWeight = props.fw;
				x.FontStyle = props.fst;
				x.BaselineAlignment = props.ba;
				x.Foreground = props.fg;
				x.Background = props.bg;
				tb.Inlines.Add(x);
			}
		}
		/// <summary>
		/// Handles commands without an argument. "@" and "}" are escapes that print the character
		/// itself. Style commands change the top stack entry, so they last until the matching '}'
		/// or the end of the line.
		/// </summary>
		private void do_cmd(string cmd, TextBlock tb, Stack<to_runprops> props, 
		string errfile, int errline) {
			switch (cmd) {
				case "@":
					add_run("@", props.Peek(), tb);
					break;
				case "}":
					add_run("}", props.Peek(), tb);
					break;
				case "blue": {
					var p = props.Pop();
					p.fg = Brushes.Blue;
					props.Push(p);
					break;
				}
				case "red": {
					var p = props.Pop();
					p.fg = Brushes.Red;
					props.Push(p);
					break;
				}
				case "green": {
					var p = props.Pop();
					p.fg = Brushes.Green;
					props.Push(p);
					break;
				}
				case "magenta": {
					var p = props.Pop();
					p.fg = Brushes.Magenta;
					props.Push(p);
					break;
				}
				// Sets the text colour to the background colour, which hides the text while
				// keeping its space.
				case "transparent": {
					var p = props.Pop();
					p.fg = p.bg;
					props.Push(p);
					break;
				}
				case "bold": {
					var p = props.Pop();
					p.fw = FontWeights.Bold;
					props.Push(p);
					break;
				}
				// Draws a line from 96 to 7.27 in (697.92), a quarter font size below the cursor,
				// and moves y down by half a font size.
				case "hrule": {
					actual_page.Children.Add(new Line() {
						X1 = 96, X2 = 7.27 * dpi,
						Y1 = ip_ypos + (tb.FontSize / 4), 
						Y2 = ip_ypos + (tb.FontSize / 4),
						Stroke = props.Peek().fg, StrokeThickness = 1.0,
					});
					ip_xpos = 96;
					ip_ypos += tb.FontSize / 2;
					break;
				}
				case "removetabs": {
					tabidx = 0;
					tabs.Clear();
					break;
				}
				// Forces layout so ActualWidth is the width of the text so far, then pads to the
				// next stop with an empty Line. For example, a stop at 170 after 120 units of text
				// gives X2 = 50. Without any stops, a literal tab is printed.
				case "tab": {
					if (tabs.Count > 0) {
						if (tabidx >= tabs.Count) { tabidx = 0; }
						actual_page.UpdateLayout();
						tb.Inlines.Add(new Line {
							X1 = 0, X2 = tabs[tabidx++] - tb.ActualWidth,
						});
					} else {
						add_run("\t", props.Peek(), tb);
					}
					break;
				}
				// Unknown commands only raise a message box naming the caller's file and line, and
				// rendering continues.
				default:
					msg_box("Unbekanntes Kommando '@" + cmd + "' im Textbaustein gefunden.\n" +
					"File: " + errfile + "\n" +
					"Zeile: " + errline.ToString(),
					"Interner Fehler");
					break;
			}
		}
		private void do_argcmd(string cmd, string arg, TextBlock tb, Stack<to_runprops> props, 
		string errfile, int errline) {
			switch (cmd) {
				case "rbox": {
					try {
						box = double.Parse(arg);
					} catch {
						msg_box("Fließkommazahl erwartet, aber '" + arg + "' im " +
						"Textbaustein gefunden.\n" +
						"File: " + errfile + "\n" +
						"Zeile: " + errline.ToString(),
						"Interner Fehler");
					}
					break;
				}
				case "settabs": {
					var args = arg.Split(',');
					foreach (string ta in args) {
						try {
							double t = double.Parse(ta);
							tabs.Add(t);
						} catch {
							msg_box("Fließkommazahl erwartet, aber '" + arg + "' im " +
							"Textbaustein gefunden.\n" +
							"File: " + errfile + "\n" +
							"Zeile: " + errline.ToString(),
							"Interner Fehler");
						}
					}
					break;
				}
				default:
					msg_box("Unbekanntes Kommando '@" + cmd + "=" + arg + "' im " +
					"Textbaustein gefunden.\n" +
					"File: " + errfile + "\n" +
					"Zeile: " + errline.ToString(), "Interner Fehler");
					break;
			}
		}

		public void add_line(string l, double pos_x, double pos_y, int ff,
		double fs, bool rjust,
		string errfile,
		int errline) {
			Stack<to_runprops> runprops_stack = new Stack<to_runprops>();
			var tb = new TextBlock();
			tb.TextAlignment = rjust ? TextAlignment.Right : TextAlignment.Left;
			tb.FontFamily = new FontFamily(FF[ff]);
			tb.FontSize = fs;
			actual_page.Children.Add(tb);
			tabidx = 0;
			var rp = new to_runprops();
			rp.fs = fs; rp.fw = FontWeights.Normal; rp.fst = FontStyles.Normal;
			rp.ba = BaselineAlignment.Baseline;
			rp.fg = tb.Foreground; rp.bg = tb.Background;
			runprops_stack.Push(rp);
			int runstart = 0, curpos = 0;
			string curcmd = "";
			var st = tq_ss.initial;
			for (int i = 0; i < l.Length; i++) {
				var c = l[i];
				switch (st) {
					case tq_ss.initial:
						switch (c) {
							case '@':
								if (curpos > runstart) {
									add_run(l.substring(runstart, curpos - runstart),
										runprops_stack.Peek(),
										tb);
								}
								runstart = ++curpos;
								st = tq_ss.incmd;
								break;
							case '{': {
								if (curpos > runstart) {
									add_run(l.substring(runstart, curpos - runstart),
										runprops_stack.Peek(),
										tb);
								}
								runstart = ++curpos;
								var rp2 = runprops_stack.Pop();
								runprops_stack.Push(rp2);
								runprops_stack.Push(rp2);
								st = tq_ss.initial;
								break;
							}
							case '}':
								if (curpos > runstart) {
									add_run(l.substring(runstart, curpos - runstart),
										runprops_stack.Peek(),
										tb);
								}
								runstart = ++curpos;
								if (runprops_stack.Count > 1) {
									runprops_stack.Pop();
								} else {
									msg_box("unerwartetes '}' im Textbaustein gefunden.\n" +
									"File: " + errfile + "\n" +
									"Zeile: " + errline.ToString(), "Interner Fehler");
								}
								break;
							default:
								curpos++;
								break;
						}
						break;
					case tq_ss.incmd:
						switch (c) {
							case '{': {
								curcmd = l.substring(runstart, curpos - runstart);
								runstart = ++curpos;
								var rp2 = runprops_stack.Pop();
								runprops_stack.Push(rp2);
								runprops_stack.Push(rp2);
								do_cmd(curcmd, tb, runprops_stack, errfile, errline);
								st = tq_ss.initial;
								break;
							}
							// Directly after '@', these characters are escapes. After a command
							// name, the name is executed and i-- re-reads the character in the
							// initial state.
							case '@':
							case '}':
								if (curpos == runstart) {
									runstart = ++curpos;
									do_cmd(c.ToString(), tb, runprops_stack, errfile, errline);
									st = tq_ss.initial;
								} else {
									curcmd = l.substring(runstart, curpos - runstart);
									do_cmd(curcmd, tb, runprops_stack, errfile, errline);
									runstart = curpos;
									st = tq_ss.initial;
									i--;
								}
								break;
							case '=':
								curcmd = l.substring(runstart, curpos - runstart);
								runstart = ++curpos;
								st = tq_ss.inarg;
								break;
							case '\t':
							case ' ':
								curcmd = l.substring(runstart, curpos - runstart);
								if (c == ' ') { curpos++; }
								runstart = curpos;
								do_cmd(curcmd, tb, runprops_stack, errfile, errline);
								st = tq_ss.initial;
								break;
							default:
								curpos++;
								break;
						}
						break;
					case tq_ss.inarg:
						switch (c) {
							case '{': {
								var curarg = l.substring(runstart, curpos - runstart);
								runstart = ++curpos;
								var rp2 = runprops_stack.Pop();
								runprops_stack.Push(rp2);
								runprops_stack.Push(rp2);
								do_argcmd(curcmd, curarg, tb, runprops_stack,
									errfile, errline);
								st = tq_ss.initial;
								break;
							}
							case ' ': {
								var curarg = l.substring(runstart, curpos - runstart);
								runstart = ++curpos;
								do_argcmd(curcmd, curarg, tb, runprops_stack,
									errfile, errline);
								st = tq_ss.initial;
								break;
							}
							default:
								curpos++;
								break;
						}
						break;
				}
			}
			// Flushes the tail: text becomes a run, and a trailing command name is executed, such
			// as "@removetabs" at the end of a line. A pending argument is a syntax error, so
			// @name=value must be followed by a space or '{'.
			if (curpos > runstart) {
				switch (st) {
					case tq_ss.initial:
						add_run(l.substring(runstart, curpos - runstart), 
							runprops_stack.Peek(), tb);
						break;
					case tq_ss.incmd:
						do_cmd(l.substring(runstart, curpos - runstart),
							tb, runprops_stack, errfile, errline);
						break;
					default:
						msg_box("Syntaxfehler im Textbaustein gefunden.\n" +
						"File: " + errfile + "\n" +
						"Zeile: " + errline.ToString(), "Interner Fehler");
						break;
				}
			}

			if (show_checkmarks) {
				tb.Background = new SolidColorBrush(Color.FromArgb(0x14, 0xff, 0, 0));
			}

			// Forces layout so ActualWidth and ActualHeight are valid for placement. With rjust
			// the block is shifted left by its width. y then advances by the block's height.
			tb.UpdateLayout();
			actual_page.UpdateLayout();
			ip_ypos += pos_y;
			tb.RenderTransform = new TranslateTransform(ip_xpos + pos_x 
			- (rjust ? tb.ActualWidth : 0), ip_ypos);
			if (show_checkmarks) {
				add_rect(ip_xpos + pos_x 
				- (rjust ? tb.ActualWidth : 0), ip_ypos,
					tb.ActualWidth, tb.ActualHeight, Brushes.Red, null);
			}
			ip_ypos += tb.ActualHeight;
		}

		/// <summary>
		/// pos_x and pos_y move the cursor permanently, so callers reset ip_xpos themselves. The
		/// height estimate is lines × (fs + LineSpacing + 1). If the block would cross 1123.2 − 96
		/// − 20 = 1007.2, the whole block moves to a new page rather than being split.
		/// </summary>
		public void add_text(string text, double pos_x = 0, double pos_y = 0, 
		tq_ff ff = tq_ff.serif, double fs = 14, bool rjust = false,
		[CallerFilePath] string fp = "", [CallerLineNumber] int n = 0) {
			string errfile = fp;
			int errline = n;
			text = ts_wt_main.textvars.expand(text);
			var lines = split_ln(text);
			ip_xpos += pos_x;
			ip_ypos += pos_y;
			var f = new FontFamily(FF[(int) ff]);
			double ht = lines.Length * (fs + f.LineSpacing + 1);
			if (ip_ypos + ht > paper_height - bottom_margin - 20) {
				pagebreak(false);
				ip_ypos += 20;
			}
			foreach (string l2 in lines) {
				// Empty lines become a space so they still take up a line of height.
				string l = l2 == "" ? " " : l2;

				add_line(l, 0, 0, (int) ff, fs, rjust, errfile, errline);
			}
		}

		/// <summary>
		/// x1 is an offset and x2 a length, both relative to ip_xpos. y moves the cursor down
		/// before drawing, and the thickness moves it down after.
		/// </summary>
		public void add_hrule(double x1 = 0, double x2 = page_width, double y = 2, Brush br = null,
		double thickness = 0.5) {
			var tb = new Line();
			tb.Stroke = br ?? Brushes.Black;
			tb.X1 = ip_xpos + x1;
			tb.X2 = ip_xpos + x1 + x2;
			ip_ypos += y;
			tb.Y1 = ip_ypos;
			tb.Y2 = ip_ypos;
			tb.HorizontalAlignment = HorizontalAlignment.Left;
			tb.VerticalAlignment = VerticalAlignment.Center;
			tb.StrokeThickness = thickness;
			ip_ypos += thickness;
			actual_page.Children.Add(tb);
		}

		/// <summary>
		/// Uses absolute page coordinates and leaves the cursor unchanged.
		/// </summary>
		public void add_rect(double x, double y, double w, double h, Brush rim,
		Brush fill) {
			var tb = new System.Windows.Shapes.Rectangle();
			tb.Stroke = rim;
			tb.StrokeThickness = 0.5;
			tb.Fill = fill;
			tb.Width = w; tb.Height = h;
			tb.RenderTransform = new TranslateTransform(x, y);
			actual_page.Children.Add(tb);
		}


		/// <summary>
		/// Parses the same UTF bytes twice: once to read the scaled viewBox height for layout, and
		/// once into the image control, each time from a new MemoryStream. Unlike add_text, there
		/// is no 20-unit slack before the bottom margin.
		/// </summary>
		public void add_svg(double x, double y, double scale, string svg) {
			var u = new tr_utf(svg);
			var stm = new MemoryStream(u.utf);
			var w_obj = new SVGImage.SVG.SVG(stm);
			var svg_height = w_obj.ViewBox.Value.Height * scale;

			var tb = new SVGImage.SVG.SVGImage();
			tb.SizeType = SVGImage.SVG.SVGImage.eSizeType.ViewBoxToSizeNoStretch;
			tb.SetImage(new MemoryStream(u.utf));
			tb.LayoutTransform = new ScaleTransform(scale, scale);
			ip_ypos += y;
			if (ip_ypos + svg_height > paper_height - bottom_margin) {
				pagebreak(false);
				ip_ypos += 20;
			}
			tb.RenderTransform = new TranslateTransform(ip_xpos + x, ip_ypos);
			actual_page.Children.Add(tb);
			ip_ypos += svg_height;
		}

		public enum tq_ff {
			sans, serif, code,
		}
		private enum tq_ss {
			initial, incmd, inarg, post_sub, post_sup
		}

		/// <summary>
		/// Number of the open page. ship_page increments it.
		/// </summary>
		int pagenumber = 1;
		private double ip_xpos = 96.0;

		/// <summary>
		/// Right-aligned at the top margin with its height capped at 30. Layout is forced first
		/// because the position depends on ActualWidth.
		/// </summary>
		private void print_logo() {
			var bm = ts_ui_tools.Bitmap2Image(Resources.belredex_schriftzug);
			bm.MaxHeight = 30;
			bm.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
			actual_page.Children.Add(bm);
			actual_page.UpdateLayout();
			bm.RenderTransform = new TranslateTransform(paper_width - right_margin - bm.ActualWidth, top_margin);
			ip_ypos += bm.ActualHeight;
		}

		/// <summary>
		/// Placed 96 units from the left, starting at the bottom margin line (1027.2).
		/// </summary>
		private void print_footer() {
			var footer_txt = new TextBlock();
			footer_txt.TextAlignment = TextAlignment.Left;
			footer_txt.FontFamily = new FontFamily(FF[(int)tq_ff.sans]);
			footer_txt.FontSize = 10;
			footer_txt.Text = "Musterfirma GmbH * Musterstraße 1 * D-12345 Musterstadt; Sitz der Gesellschaft: Musterstadt * Handelsregister Musterstadt\n" + 
			"HRB0000 * Steuer-Nr.: DE000000000; Geschäftsführung: Erika Mustermann * www.musterfirma.example";
			footer_txt.UpdateLayout();
			actual_page.Children.Add(footer_txt);
			actual_page.UpdateLayout();
			footer_txt.RenderTransform = new TranslateTransform(dpi, paper_height - bottom_margin);
		}

		/// <summary>
		/// Marks a page that continues. It sits at the right margin, halfway into the bottom margin
		/// (1075.2).
		/// </summary>
		private void print_continuation_mark() {
			var footer_txt = new TextBlock();
			footer_txt.TextAlignment = TextAlignment.Left;
			footer_txt.FontFamily = new FontFamily(FF[(int) tq_ff.sans]);
			footer_txt.FontSize = 14;
			footer_txt.FontWeight = FontWeights.ExtraBold;
			footer_txt.Text = "…";
			footer_txt.UpdateLayout();
			actual_page.Children.Add(footer_txt);
			actual_page.UpdateLayout();
			footer_txt.RenderTransform = new TranslateTransform(paper_width - right_margin - footer_txt.ActualWidth, paper_height - bottom_margin * 0.5);
		}

		public void pagebreak(bool lastpage) {
			ship_page(lastpage);
			start_page();
		}

		/// <summary>
		/// Call once for each start_page. Pages shipped with lastpage false get the continuation
		/// mark.
		/// </summary>
		public void ship_page(bool lastpage = true) {
			if (!lastpage) { print_continuation_mark(); }
			pc.Child = actual_page;
			document.Pages.Add(pc);
			pagenumber++;
		}

		/// <summary>
		/// Goes on the open page at 10 % opacity. It is stretched 1.45 × 1.8, skewed −30°
		/// vertically, and placed half an inch plus pos_y down.
		/// </summary>
		public void print_watermark(string text, double pos_y = 410) {
			var watermark_txt = new TextBlock();
			watermark_txt.TextAlignment = TextAlignment.Center;
			watermark_txt.FontFamily = new FontFamily(FF[(int) tq_ff.sans]);
			watermark_txt.FontSize = 72;
			watermark_txt.FontWeight = FontWeights.ExtraBlack;
			watermark_txt.Opacity = 0.1;
			watermark_txt.Text = text;
			watermark_txt.UpdateLayout();
			actual_page.Children.Add(watermark_txt);
			actual_page.UpdateLayout();

			var trans = new TransformGroup();
			trans.Children.Add(new ScaleTransform(1.45, 1.8));
			trans.Children.Add(new SkewTransform(0, -30));
			trans.Children.Add(new TranslateTransform(96, dpi * 0.5 + pos_y));
			watermark_txt.RenderTransform = trans;
		}
	}
}
