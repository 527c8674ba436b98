/*
 * Provides an editor window where the user places boxes and connection lines on stacked grids,
 * drags them with the mouse, saves and loads the layout as nested dictionaries, and runs an
 * iterative temperature and mass-flow calculation over the connected boxes. Boxes live in l_box
 * and grd_obj, line corner dots in grd_dot, and the Canvas each line is drawn on in grd_line.
 * l_line holds the to_line records that link dots to boxes through tr_connect. Pressing a wired
 * panel stores a to_active_ object in the static field act. Mouse moves shift its Margin and call
 * refresh, which redraws lines and, after a regular release, merges close dots and snaps line ends
 * to nearby box connection points. The calculation builds a linked graph with get_l_connect,
 * splits it into closed medium loops, and iterates each loop until outlet temperatures settle.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using ns_tools;
using ns_wpf_ex;
using fastJSON;

namespace ns_wt20 {
	/// <summary>
	/// Interaktionslogik für frm_wrg1.xaml
	/// </summary>
	public partial class frm_wrg1: WindowEx, ti_ini_dict {
		public frm_wrg1() {
			InitializeComponent();

			// Both lists must exist before std_setup runs, because add_line and add_box append to
			// them.
			l_box  = new List<to_box>();
			l_line = new List<to_line>();

			std_setup();
		}

		/// <summary>
		/// Shared 1 px black outline for the yellow connection-point markers.
		/// </summary>
		public static readonly Pen pen_black_1 = new Pen(Brushes.Black, 1);

		#region ** to_box: Basisimplementation einer "Box"
		/// <summary>
		/// Box positioned by Margin.Left/Top inside grd_obj. It carries connection-point functions
		/// that return a point relative to its own top-left corner. They read ActualWidth and
		/// ActualHeight at call time, so the points follow any resize.
		/// </summary>
		public class to_box: GridEx, ti_object, ti_ini_dict {
			public string type;
			public int id = 0;

			// ---

			public virtual void init() {
				// The order fixes the indices stored in tr_connect.connect_index and in saved
				// data: 0 centre, 1 to 4 edge midpoints (top, bottom, left, right), 5 to 8 points
				// 10 px from the corners on the top and bottom edges, 9 to 12 points 10 px from
				// the corners on the left and right edges. Reordering would move existing
				// connections. Example: index 11 on a 230x75 box at (50,50) is (230,10) relative,
				// so (280,60) absolute.
				l_connect_pos.Add(self => new Point( self.ActualWidth*0.5 , self.ActualHeight*0.5 ));
				l_connect_pos.Add(self => new Point( self.ActualWidth*0.5 , 0                     ));
				l_connect_pos.Add(self => new Point( self.ActualWidth*0.5 , self.ActualHeight    ));
				l_connect_pos.Add(self => new Point( 0                    , self.ActualHeight*0.5 ));
				l_connect_pos.Add(self => new Point( self.ActualWidth     , self.ActualHeight*0.5 ));

				l_connect_pos.Add(self => new Point(   10                 , 0                     ));
				l_connect_pos.Add(self => new Point( self.ActualWidth-10  , 0                     ));
				l_connect_pos.Add(self => new Point(   10                 , self.ActualHeight     ));
				l_connect_pos.Add(self => new Point( self.ActualWidth-10  , self.ActualHeight     ));

				l_connect_pos.Add(self => new Point(0                     , 10                    ));
				l_connect_pos.Add(self => new Point(0                     , self.ActualHeight-10  ));
				l_connect_pos.Add(self => new Point(self.ActualWidth      , 10                    ));
				l_connect_pos.Add(self => new Point(self.ActualWidth      , self.ActualHeight-10  ));
			}

			/// <summary>
			/// The base box has no editing; to_box_wt overrides this to open the position dialog.
			/// </summary>
			public virtual void edit() {

			}

		#region *** ObjektSerialisierung
		/// <summary>
		/// Dictionary keys for as_dict and extract_dict. Changing a string makes earlier saved
		/// layouts lose that value.
		/// </summary>
		public const string en_type = "type";

		const string en_id = "id";
		const string en_X  = "X";
		const string en_Y  = "Y";
		const string en_W  = "W";
		const string en_H  = "H";

		const string en_content = "content";

		#endregion

		#region ** Rendern der Verbindungspunkte
		/// <summary>
		/// When show_connect is set, draws a yellow dot of radius 2 at every connection point. Null
		/// functions and functions returning null are skipped.
		/// </summary>
		protected override void OnRender(DrawingContext dc) {
			base.OnRender(dc);
			Point p;

			if (show_connect) {
				if (l_connect_pos.IsNullOrEmpty()) {
					// nix zu rendern
				} else {
					foreach (var posF in l_connect_pos) {
						if (posF?.Invoke(this) is Point pp) {
							p = pp;
						} else continue;

						dc.DrawEllipse(Brushes.Yellow, pen_black_1, p, 2, 2);
					}
				}
			}
		}
		#endregion

		#region ** Datenübernahme
		/// <summary>
		/// Serialisierung auf Folge von Basistypen
		/// </summary>
		/// <returns></returns>
		public virtual Dictionary<string, object> as_dict(){
			// Position is written from Margin because boxes are aligned left/top. Size comes from
			// ActualWidth/ActualHeight, the laid-out size, not the requested Width/Height.
			var res = new Dictionary<string, object>();

			ts_tools.set_dict(res, en_type          , type                );
			ts_tools.set_dict(res, en_id            , id                  );

			ts_tools.set_dict(res, en_X             , Margin.Left         );
			ts_tools.set_dict(res, en_Y             , Margin.Top          );
			ts_tools.set_dict(res, en_W             , ActualWidth         );
			ts_tools.set_dict(res, en_H             , ActualHeight        );

			// Content is written only when it implements ti_ini_dict; otherwise the key is absent.
			if (content is ti_ini_dict tii) ts_tools.set_dict(res, en_content, tii.as_dict());

			return res;
		}

		public virtual void extract_dict(Dictionary<string, object> res){
			// Type and id are read independently. Geometry is applied only when all four of X, Y,
			// W and H are present, because the && chain stops at the first missing key; otherwise
			// the box keeps its current placement.
			double X=0, Y=0, W=0, H=0;

			ts_tools.try_get_dict(res, en_type          , ref type            );
			ts_tools.try_get_dict(res, en_id            , ref id              );

			if (
				ts_tools.try_get_dict(res, en_X         , ref X               )
				&&
				ts_tools.try_get_dict(res, en_Y         , ref Y               )
				&&
				ts_tools.try_get_dict(res, en_W         , ref W               )
				&&
				ts_tools.try_get_dict(res, en_H         , ref H               )
			) {
				Margin      = new Thickness(X, Y, 0, 0);
				Width       = W;
				Height      = H;
			}

			// Content is restored only into an existing ti_ini_dict object; nothing is created
			// from the data.
			if (content is ti_ini_dict tii) {
				Dictionary<string, object> o = new Dictionary<string, object>();
				if ( ts_tools.try_get_dict(res, en_content, ref o) ) tii.extract_dict(o);
			}
		}

		#endregion
		
		/// <summary>
		/// Index in this list is the connection index. The nullable result lets a function report
		/// that it has no point; such entries are skipped when drawing and snapping.
		/// </summary>
		public List<Func<to_box, Point?>> l_connect_pos = new List<Func<to_box, Point?>> ();
		public bool               show_connect     = true;

		public object content  = null;
		} // to_box
		#endregion

		#region ** to_box_wt: Ausgestattet zu einer WRG-Berechnung
			/// <summary>
			/// Box backed by a heat-transfer model. WT_dim and RB_dim stay null until select_pos
			/// fills them, and get_l_connect rejects boxes where either is null.
			/// </summary>
			public class to_box_wt: to_box {
				public to_tw_dim1.WT_Daten    WT_dim;
				public to_tw_dim1.Randbedingungen RB_dim;

				// ---

				public TextBlock lbl_title;
				public TextBlock lbl_typ;
				public TextBlock lbl_med;
				public TextBlock lbl_luft;

				/// <summary>
				/// Calls the base first so the connection points exist, then adds four labels that
				/// select_pos and to_wt_connect.refresh later overwrite.
				/// </summary>
				public override void init() {
					base.init();
					Background = Brushes.AliceBlue;
					GridLinesVisibility = GridLinesVisibilityEnum.All;

					var NeuBox = new StackPanel() {
						Orientation     = Orientation.Vertical,
						Margin          = new Thickness(4),
						Background      = Brushes.Orange,
					};

					lbl_title = new TextBlock() {Text = "WT-Name"};
					NeuBox.Children.Add(lbl_title);

					lbl_typ   = new TextBlock() {Text = "WT-Typ"};
					NeuBox.Children.Add(lbl_typ);

					lbl_med   = new TextBlock() {Text = "Medium"};
					NeuBox.Children.Add(lbl_med);

					lbl_luft  = new TextBlock() {Text = "Luft"};
					NeuBox.Children.Add(lbl_luft);

					Children.Add(NeuBox);

				}
				public override void edit(){
					// Missing model data sends the user to the position selection dialog first.
					if (WT_dim == null || RB_dim == null) select_pos(this);
					else {
						to_data_tw_dim1 NeuWT      = new to_data_tw_dim1()    { WT = WT_dim, RB = RB_dim };
					}
				}
			}
		#endregion

		#region ** Konstruktion
		/// <summary>
		/// Factory registry keyed by box type. create_box looks types up here and stores the key in
		/// box.type, so as_dict can write it and extract_dict can rebuild the same kind. A new kind
		/// of box needs an entry here.
		/// </summary>
		public static Dictionary<string, Func<to_box>> l_register_box = new Dictionary<string, Func<to_box>>() {
				{
					"demo"
					, () => {
						var NeuBox = ts_tools.create_object<to_box>();

						NeuBox.Background = Brushes.Gold;
						NeuBox.GridLinesVisibility = GridEx.GridLinesVisibilityEnum.All;

						return NeuBox;
					}
				}
				,{
					"framed"
					,() => {
						var NeuBox = ts_tools.create_object<to_box>();
						NeuBox.Background = Brushes.AliceBlue;
						NeuBox.GridLinesVisibility = GridEx.GridLinesVisibilityEnum.All;

						var Grd = new Grid() {
							Margin      = new Thickness(4),
							Background  = Brushes.Yellow,
						};
						NeuBox.Children.Add(Grd);

						return NeuBox;
					}

				}
				,{
					"WT"
					,() => {
						var NeuBox = ts_tools.create_object<to_box_wt>();

						return NeuBox;
					}
				}
		}; // l_register_box
		/// <summary>
		/// A null or empty type returns null, which extract_dict skips. An unregistered non-empty
		/// type makes the dictionary indexer throw KeyNotFoundException.
		/// </summary>
		public static to_box create_box(string type){
			if (type.IsNullOrEmpty()) return null;

			var NeuBox = l_register_box[type]();

			// Left/top alignment is required because all position code treats Margin.Left/Top as
			// coordinates.
			NeuBox.HorizontalAlignment = HorizontalAlignment.Left;
			NeuBox.VerticalAlignment   = VerticalAlignment.Top;

			NeuBox.type = type;


			return NeuBox;
		}
		#endregion

		#region ** to_line: Basisimplementation einer Verbindungslinie

		/// <summary>
		/// Saved as its int value. Because of the cast in extract_dict, values outside 0 to 2 also
		/// load.
		/// </summary>
		public enum tq_line {
			unknown = 0,
			medium  = 1,
			luft    = 2
		}

		/// <summary>
		/// A struct, so reading line.box_a into a local makes a copy. Changes must be written
		/// through the field, for example line.box_a.box = x. The box field is used at runtime; id
		/// is only used to resolve boxes while loading.
		/// </summary>
		public struct tr_connect: ti_ini_dict {
			const string en_obj_id  = "id";
			const string en_conn_idx= "conn_idx";

			public int    id;
			public to_box box;
			public int      connect_index;

			public Dictionary<string, object> as_dict() {
				// An unattached end serialises as null. The id written is the box's current id,
				// which the window's as_dict renumbers just before writing lines.
				if (box == null) return null;

				var conn = new Dictionary<string, object>();

				ts_tools.set_dict(conn, en_obj_id   , box.id           );
				ts_tools.set_dict(conn, en_conn_idx , connect_index    );
				return conn;
			}

			/// <summary>
			/// Only id and connect_index are restored; the window's extract_dict later resolves id
			/// to a box.
			/// </summary>
			public void extract_dict(Dictionary<string, object> res) {
				ts_tools.try_get_dict(res, en_obj_id   , ref id            );
				ts_tools.try_get_dict(res, en_conn_idx , ref connect_index );
			}

		} // tr_connect

		/// <summary>
		/// Connection line made of ordered dot panels. The first dot is the box_a end, the last dot
		/// is the box_b end, and the arrowhead is drawn at the last dot. l_pos holds points only
		/// between loading and building the dots.
		/// </summary>
		public class to_line: ti_ini_dict {
			tq_line _line_type;

			public tr_connect box_a = new tr_connect();
			public tr_connect box_b = new tr_connect();
			public Canvas           cv   = null;
			public List<Panel>      l_dot= null;
			public List<Point>      l_pos= null;
			public tq_line line_type{
				get => _line_type;
				set {
					_line_type = value;

					// Setting the type overwrites width and colour: medium gives 1 px red, every
					// other value gives 3 px blue. Set line_width or color after line_type to
					// change them.
					line_width = value == tq_line.medium ? 1 : 3;
					color      = value == tq_line.medium ? Brushes.Red : Brushes.Blue;
				}
			}
			public double           line_width      = 1;
			public Brush color = Brushes.Black;

			public double arrow_length= 9;
			public double arrow_width = 4;

			public bool mark = false;

			public void edit(){
				// Acts only when both ends are attached to to_box_wt boxes. For medium lines
				// get_l_connect checks the whole graph, and any exception, including its
				// validation messages, is shown in an exception box.
				if (box_a.box is to_box_wt box_1 && box_b.box is to_box_wt box_2) switch(line_type) {
					case tq_line.medium: {
						try {
							frm_wrg1     f  = ts_wpf_tools.get_parent_form(box_1) as frm_wrg1;

							var l_wrg  = f.get_l_connect();

							var box    = box_1.WT_dim == null ? box_2 : box_1;
							var Konfig = new to_data_tw_dim1() { WT = box.WT_dim, RB = box.RB_dim };
						} catch (Exception ex) {
							ts_ui_tools.exception_box(ex);
						}
					} break;
					case tq_line.luft: {

					} break;
				}

			}

			#region *** ObjektSerialisierung
			const string en_X           = "X";
			const string en_Y           = "Y";
			const string en_l_dot       = "l_dot";
			const string en_obj_a       = "box_a";
			const string en_obj_b       = "box_b";
			const string en_line_type   = "line_type";

			// ---

			public Dictionary<string, object> as_dict() {
				// Each dot is saved by its centre point. create_point centres a new dot on such a
				// point, so positions survive a save/load round trip. When there are no dots the
				// l_dot key is left out.
				var res = new Dictionary<string, object>();

				if (!l_dot.IsNullOrEmpty()) {
					var la = new List<Dictionary<string, object>>();
					foreach (var e in l_dot) {
						var p = ts_wpf_tools.Center(e);
						var lp = new Dictionary<string, object>();

						ts_tools.set_dict(lp, en_X, p.X);
						ts_tools.set_dict(lp, en_Y, p.Y);

						la.Add(lp);
					}

					ts_tools.set_dict(res, en_l_dot, la);
				}

				ts_tools.set_dict(res, en_line_type, (int) line_type);

				ts_tools.set_dict(res, en_obj_a    , box_a.as_dict());
				ts_tools.set_dict(res, en_obj_b    , box_b.as_dict());

				return res;
			}

			public void extract_dict(Dictionary<string, object> res) {
				double X = 0, Y = 0;

				// l_pos is always replaced, even when the data has no dots. Entries missing X or Y
				// are dropped.
				l_pos = new List<Point>();
				var l_point = new List<Dictionary<string, object>> ();

				if (ts_tools.try_get_dict(res, en_l_dot, ref l_point)) {
					foreach (var e in l_point) {
						if ( ts_tools.try_get_dict(e, en_X, ref X) && ts_tools.try_get_dict(e, en_Y, ref Y) ) {
							l_pos.Add(new Point(X, Y));
						}
					}
				}

				// The type is read into an int first and then cast; a missing key leaves the
				// current type and colour unchanged.
				int line_type = 0;
				if (ts_tools.try_get_dict(res, en_line_type, ref line_type)) {
					this.line_type = (tq_line) line_type;
				}

				var boxa = new Dictionary<string, object>();
				if (ts_tools.try_get_dict(res, en_obj_a, ref boxa)) {
					box_a.extract_dict(boxa);
				}

				var boxb = new Dictionary<string, object>();
				if (ts_tools.try_get_dict(res, en_obj_b, ref boxb)) {
					box_b.extract_dict(boxb);
				}
			}

			#endregion
		} // to_line
		#endregion

		#region ** Aktive Objekte
		/// <summary>
		/// An element being dragged plus dependent actions in l_sub. refresh recurses into l_sub,
		/// which is how a dragged box drags the ends of attached lines with it.
		/// </summary>
		public abstract class to_active_ {
			public Panel       el;
			public List<to_active_> l_sub = new List<to_active_> ();

			// ---

			public virtual void refresh(frm_wrg1 frm){
				if (l_sub != null) {
					foreach (var m in l_sub) m.refresh(frm);
				}
			}

			public abstract bool test_hit { get; }
		} // to_active_

		/// <summary>
		/// Redraws one line. It is also created without el and with allow_reroute false, purely to
		/// redraw after a list change or hover change.
		/// </summary>
		public class to_active_dot: to_active_ {
			public to_line line;
			public Action f_act;

			public bool allow_reroute = false;

			// ---



			public override void refresh(frm_wrg1 frm){
				// f_act runs first so an attached end dot is moved to its connection point before
				// the line is redrawn from the dot positions.
				if (f_act != null) f_act();
				base.refresh(frm);

				Grid grd = frm.grd_line;
				// The old canvas is dropped and a new one built on each refresh.
				grd.Children.Remove(line.cv);

				// mehrfache Eintreffer verkleinern

				if (allow_reroute && (release == tq_release.regular)) {
					for (int i = 0; i <=line.l_dot.Count-2; ) {
						if ( ts_wpf_tools.distance2(ts_wpf_tools.Center(line.l_dot[i]), ts_wpf_tools.Center(line.l_dot[i+1])) < catch_radius2) {
							// Abstand unter 3 Pixel -> lösche
							if (line.l_dot.Count > 2) {
								int idx = (i == 0) ? 1 : i;
								frm.grd_dot.Children.Remove(line.l_dot[idx]);
								line.l_dot.RemoveAt(idx);
								continue;
							}
						}

						i++;
					}
				}

				line.cv = new Canvas();
				// A hovered line (mark) is drawn dark green instead of its own colour.
				var brush = line.mark ? Brushes.DarkGreen : line.color;
				Panel cur = null;
				
				if (line.l_dot != null) foreach (Panel next in line.l_dot) {
					// Dots are 2*dot_radius squares, so Margin plus dot_radius is the dot centre
					// that segments join.
					if (cur != null) line.cv.Children.Add(new Line() {
						X1 = cur.Margin.Left + dot_radius, Y1 = cur.Margin.Top  + dot_radius,
						X2 = next.Margin.Left + dot_radius, Y2 = next.Margin.Top  + dot_radius,
						StrokeThickness = line.line_width, Stroke = brush,
					});

					{// Pfeilspitze zeichnen

						// Direction v runs from the second-last dot to the last dot and is
						// normalised. vert goes back along the line by arrow_length, hori is
						// perpendicular with length arrow_width, and two strokes run from the end
						// to end - vert ± hori. Example: a line pointing right with h = 9 and w =
						// 4 puts the tips at (-9, +4) and (-9, -4) from the end. No head is drawn
						// with fewer than two dots or when the last two coincide.
						int    n = line.l_dot.Count;
						double h = line.arrow_length;
						double w = line.arrow_width;

						if (n >= 2 && h > 0) {
							Panel   last  = line.l_dot[n-1];
							Panel   prev  = line.l_dot[n-2];

							Vector v = new Vector(last.Margin.Left - prev.Margin.Left, last.Margin.Top - prev.Margin.Top);

							if (v.Length > 1e-6) {
								v.Normalize();
								Vector vert = new Vector(v.X *  h, v.Y *  h);
								Vector hori = new Vector(v.Y * -w, v.X *  w);

								line.cv.Children.Add(new Line() {
									X1 = last.Margin.Left + dot_radius , Y1 = last.Margin.Top  + dot_radius,
									X2 = last.Margin.Left - vert.X + hori.X + dot_radius, Y2 = last.Margin.Top - vert.Y + hori.Y + dot_radius,
									StrokeThickness = line.line_width, Stroke = brush,
								});
								line.cv.Children.Add(new Line() {
									X1 = last.Margin.Left + dot_radius , Y1 = last.Margin.Top  + dot_radius,
									X2 = last.Margin.Left - vert.X - hori.X + dot_radius, Y2 = last.Margin.Top - vert.Y - hori.Y + dot_radius,
									StrokeThickness = line.line_width, Stroke = brush,
								});
							}
						}

					}

					cur = next;
				}

				// Inserting at index 0 places the line beneath the other children of grd_line.
				grd.Children.Insert(0, line.cv);

				// ggf auflösen

				if (allow_reroute && (release == tq_release.regular)) {
					// Snapping applies only when the released element is the first or last dot.
					// That end's box link is cleared first, so dropping it in empty space detaches
					// it. step_connect re-attaches it to the first connection point found within 3
					// px, storing box and index.
					bool        start     = false;
					to_box      conn_box  = null;

					bool        action    = false;

					// Enden der aktuell bewegten Linie (der "Haken")
					if (el == line.l_dot.First()) { action = start = true; if (line.box_a.box != null) conn_box = line.box_a.box; }
					if (el == line.l_dot.Last() ) { action = true; start = false; if (line.box_b.box != null) conn_box = line.box_b.box; }

					if (action) {

							if (start) line.box_a.box = null; else line.box_b.box = null;    // bitte nicht entfernen !

						if (frm.step_connect(ts_wpf_tools.Center(el), (box, idx) => {
							// hier die angetroffene Box ...
							if (start) {
								line.box_a.box           = box;
								line.box_a.connect_index = idx;
							} else {
								line.box_b.box           = box;
								line.box_b.connect_index = idx;
							}

							return true;
						})){
						}
					}
				}

			}

			public override bool test_hit => true;	// irgendwas soll hier getroffen werden

		}

		/// <summary>
		/// Pressing a box yields this action; its refresh only runs the attached line-end actions
		/// in l_sub.
		/// </summary>
		public class to_active_box: to_active_ {
			public override bool test_hit => false; // nichts soll hier getroffen werden

		}
		#endregion

		#region ** Constanten

		/// <summary>
		/// Dots are 6x6 panels. catch_radius2 is catch_radius squared and is compared against
		/// squared distances. wt_width and wt_height are the default size of a new WT box.
		/// </summary>
		const double dot_radius   = 3;
		const double catch_radius = 3;
		const double catch_radius2= 9;
		const double wt_width         = 230;
		const double wt_height        =  75;
		#endregion

		#region ** Attribute
		/// <summary>
		/// Drag state is static and so shared by every instance of this window. act is the current
		/// drag, start is the pointer position in the parent at press, delta is the pointer offset
		/// inside the element, and active is set once the pointer has moved past the threshold.
		/// </summary>
		static to_active_          act;
		static Point  start;
		static Point  delta;
		static bool   active           = false;

		public List<to_box>  l_box;
		public List<to_line> l_line;

		/// <summary>
		/// Set to vanished on press and regular on mouse up. It becomes cancelled when capture is
		/// lost any other way, such as Escape. Only regular enables merging and snapping.
		/// </summary>
		enum tq_release {
			vanished    = 0
			, cancelled = 1
			, regular   = 2
		};
		static tq_release release = tq_release.vanished;
		#endregion

		#region ** Implementation

		/// <summary>
		/// last_el is the last pressed box or dot, or for a click on a line the dot at the start of
		/// the hit segment; the context-menu actions work on it. dot_is_selected tells a pressed
		/// dot apart from a segment click.
		/// </summary>
		Panel  last_el = null;
		bool dot_is_selected = false;

		void wnd_PreviewKeyDown(object sender, KeyEventArgs e) {
			switch (e.Key) {
				// Releasing capture without a mouse-up leaves release not regular, so
				// pnl_LostMouseCapture moves the element back to where the drag started.
				case Key.Escape: act?.el.ReleaseMouseCapture(); break;
				case Key.Delete: mnue_del_Click(null, null); break;
				case Key.Insert: mnue_new_dot_Click(null, null); break;
				default: break;
			}

		}

		/// <summary>
		/// Boxes are checked before dots. For a box, each line end attached to it becomes a
		/// sub-action, checking both the start and the end of every line.
		/// </summary>
		void pnl_MouseDown(object sender, MouseButtonEventArgs e) {
			var p = (Panel) sender;
			act = null;

			foreach (var box in l_box) { if (box == p) {
				last_el = p;
				act = new to_active_box() {
					el     = p,
				};

				foreach (var line in l_line) {
					add_act_conn(box, line, true );
					add_act_conn(box, line, false);
				}
				break;
			}}

			if (act == null) foreach (var line in l_line) {
				foreach (var dot in line.l_dot) { if (dot == p) {
					last_el = p;
					dot_is_selected = true;
					act = new to_active_dot() {
						el             = p,
						line           = line,
						allow_reroute  = true,
					};
					break;
				}}

				if (act != null) break;
			}

			if (act != null) {
				// Removing and re-adding the panel puts it last among its siblings, so it is drawn
				// on top while dragged.
				var parent = p.Parent as Grid;
				parent.Children.Remove(p);
				parent.Children.Add(p);

				delta      = e.GetPosition(p);
				start      = e.GetPosition(parent);

				p.Background = Brushes.Red;
				p.CaptureMouse();
				release    = tq_release.vanished;
			}

			// Marking a left press as handled keeps it from being routed further up the element
			// tree.
			if (e.ChangedButton == MouseButton.Left) { e.Handled = true; }
		}

		private void pnl_MouseMove(object sender, MouseEventArgs e) {
			if (act != null) {
				Point p = e.GetPosition(grd_obj);
				// Movement starts only after the pointer has moved more than about 5.5 px (squared
				// length above 30) from the press point. active then stays set until capture is
				// lost.
				if ( (p - start).LengthSquared > 30) active = true;

				if (active) {
					// Bewegung anwenden
					double Raster = 0;
					var width    = act.el.ActualWidth;
					var height   = act.el.ActualHeight;

					// With Raster at 0 there is no grid snapping; a positive Raster would round
					// the position to multiples of it. The new top-left is pointer minus delta,
					// clamped so at least 3 px of the element stays inside grd_obj: the range is 3
					// - width up to grd_obj.ActualWidth - 3.
					if (Raster == 0) {
						act.el.Margin = new Thickness(
							  ts_tools.put_in_range( p.X - delta.X, (3 - width) , grd_obj.ActualWidth  - 3 )
							, ts_tools.put_in_range( p.Y - delta.Y, (3 - height), grd_obj.ActualHeight - 3 )
							, 0, 0
						);
					} else {
						act.el.Margin = new Thickness(
							  ts_tools.put_in_range( Math.Round((p.X - delta.X)/Raster)*Raster, (3 - width) , grd_obj.ActualWidth  - 3 )
							, ts_tools.put_in_range( Math.Round((p.Y - delta.Y)/Raster)*Raster, (3 - height), grd_obj.ActualHeight - 3 )
							, 0, 0
						);
					}

					act.refresh(this);

				}
			}
		}

		private void pnl_MouseUp(object sender, MouseButtonEventArgs e) {
			if (act != null) {
				// release must be set before ReleaseMouseCapture, because releasing raises
				// LostMouseCapture, whose handler reads release.
				release = tq_release.regular;
				act.el.ReleaseMouseCapture();

				if (e.ChangedButton == MouseButton.Left) { e.Handled = true; }
			}
		}

		private void pnl_LostMouseCapture(object sender, MouseEventArgs e) {
			if (act != null) {
				// Green marks an element that was moved, blue one that was only clicked.
				act.el.Background = active ? Brushes.Green : Brushes.Blue;

				if (release != tq_release.regular) {
					// frm_wrg1.delta names the static field because this local shadows it. start -
					// delta is the element's top-left at press, so a cancelled drag returns there.
					var delta = start - frm_wrg1.delta;
					act.el.Margin = new Thickness(delta.X, delta.Y, 0, 0);
					release = tq_release.cancelled;
				}

				// The final refresh makes attached lines follow; after a regular release it also
				// runs merging and snapping.
				act.refresh(this);
			}
			act          = null;
			active       = false;
		}

		private void wnd_PreviewMouseUp(object sender, MouseButtonEventArgs e) {
			// Only when nothing is being dragged, a release over a line selects the dot at the
			// start of the first segment hit.
			if (act == null) {
				catch_lines(e.GetPosition(grd_line), (l, p) => {
					dot_is_selected = false;
					last_el = p;
					return true;
				});
			}
		}

		private void wnd_PreviewMouseMove(object sender, MouseEventArgs e) {
			// Every mouse move re-evaluates hover marks and redraws all lines.
			mark_lines(e, true);
		}


		#region *** Verlust des Mauszeiger im Designfenster
		void wnd_MouseLeave(object sender, MouseEventArgs e) {
			mark_lines(e, false);
		}

		#endregion
		#region *** Stellt die "Standard"-Aktion des WRG-Designer dar

		/// <summary>
		/// Initial layout of two WT boxes joined by two medium lines into a loop. The line points
		/// coincide with the chosen connection points, for example index 10 on box2 at (330,50)
		/// with height 75 gives (330,115).
		/// </summary>
		void std_setup(){
			var line1 = add_line(tq_line.medium, new Point(280, 60), new Point(330, 60));
			var line2 = add_line(tq_line.medium, new Point(330, 115), new Point(280, 115));

			{
				var box = create_box("WT");
				place_at(box, new Rect(50, 50, wt_width, wt_height));
				add_box(box);
				var box2 = create_box("WT");
				place_at(box2, new Rect(330, 50, wt_width, wt_height));
				add_box(box2);

			line1.box_a = new tr_connect() { connect_index = 11,  box = box };
			line1.box_b = new tr_connect() { connect_index = 9,  box = box2 };
			line2.box_a = new tr_connect() { connect_index = 10, box = box2 };
			line2.box_b = new tr_connect() { connect_index = 12, box = box  };

			}
			
		}
		#endregion
		#region *** Fangen von Linien innerhalb einer Toleranz

		/// <summary>
		/// Tests each segment between consecutive dot centres with is_within_line, using a width of
		/// 2*catch_radius and round caps. A callback returning true ends the search and returns
		/// true; returning false keeps searching, which mark_lines uses to mark every line hit.
		/// </summary>
		bool catch_lines(Point p, Func<to_line, Panel, bool> f) {
			foreach (var line in l_line) {
				Panel lastl = null;
				var lp = new Point();
				foreach (var l in line.l_dot) {
					Point lpc = ts_wpf_tools.Center(l);

					if (lastl != null) {
						if (ts_wpf_tools.is_within_line(p, lp, lpc, 2*catch_radius, PenLineCap.Round)) {
							if (f(line, lastl)) return true;
						}
					}

					lastl = l;
					lp = lpc;
				}
			}

			return false;
		}
		void mark_lines(MouseEventArgs e, bool mark) {
			foreach (var line in l_line) {
				// All marks are cleared first, so leaving the window with mark false removes every
				// highlight.
				line.mark = false;
			}

			if (mark) {
				catch_lines(e.GetPosition(grd_line), (l, p) => {
					l.mark = true;
					return false;
				});
			}

			foreach (var line in l_line) {
				var act = new to_active_dot() { line = line  };
				act.refresh(this);
			}
		}
		#endregion

		// Einfügen eines Zwischenpunktes
		void insert_dot(to_line line, int idx) {
			// Adds a dot at the midpoint of the dots at idx-1 and idx, so idx must be between 1
			// and Count-1. create_point also places and wires the panel; the caller redraws the
			// line.
			line.l_dot.Insert(idx
				, create_point(
					ts_wpf_tools.mean(
						ts_wpf_tools.Center(line.l_dot[idx-1])
						, ts_wpf_tools.Center(line.l_dot[idx])
					)
				)
			);
		}

		#region +++ QOL-Funktionen
		/// <summary>
		/// Falls die Vorbedingungen erfüllt sind, diese als aktives Linienende in <see cref="act"/> eintragen.
		/// </summary>
		/// <param name="q"></param>
		/// <param name="line"></param>
		/// <param name="start"></param>
		static void add_act_conn(Panel q, to_line line, bool start){
			// Static because it writes into the static act, which must already be assigned, as
			// pnl_MouseDown does. A sub-action is added only if this end of the line is attached
			// to q.
			var conn = start ? line.box_a : line.box_b;
			if (conn.box == q) { act.l_sub.Add(
				new to_active_dot() {
					el           = q,
					line         = line,

					f_act        = () => refresh_conn(line, conn.box, start),
				}
			); }
		}

		/// <summary>
		/// Neuzeichnen der Position der zugeordneten Linie
		/// </summary>
		/// <param name="line"></param>
		/// <param name="box"></param>
		/// <param name="start"></param>
		private static void refresh_conn(to_line line, to_box box, bool start) {
			// An out-of-range index or a null entry falls back to the box centre. The point is
			// shifted by the box Margin and by dot_radius so the dot's centre sits on it. Example:
			// index 11 on a 230x75 box at (50,50) gives (230,10), then a Margin of (277,57) and a
			// centre of (280,60).
			var conn = start ? line.box_a : line.box_b;
			Func<to_box, Point?> pos = null;
			var idx = conn.connect_index;
			if (box.l_connect_pos.ContainsIndex(idx)) pos = box.l_connect_pos[idx];
			if (pos == null) pos = self => new Point(self.ActualWidth * 0.5, self.ActualHeight * 0.5);

			if (pos?.Invoke(box) is Point p) {
				line.l_dot[start ? 0 : line.l_dot.Count - 1].Margin = new Thickness(
					p.X + box.Margin.Left - dot_radius, p.Y + box.Margin.Top - dot_radius, 0, 0
				);
			}
		}


		/// <summary>
		/// Platzierung eines Steuerelements mit Ausrichtung an Links/Oben.
		/// </summary>
		/// <param name="self"></param>
		/// <param name="place"></param>
		static void place_at(FrameworkElement self, Rect place) {
			// With left/top alignment, Margin.Left and Margin.Top act as absolute coordinates
			// within the grid, which the rest of the position code relies on.
			self.Margin                          = new Thickness(place.X, place.Y, 0, 0);
			self.HorizontalAlignment             = HorizontalAlignment.Left;
			self.Height                          = place.Height;
			self.VerticalAlignment               = VerticalAlignment.Top;
			self.Width                           = place.Width;
		}
		#endregion

		#region +++ Listenoperationen auf den Systemobjekten
		// Löschen eines Objektes in "l_box"
		void remove_box(to_box el) {
			// Lines attached to the box are detached but keep their dots.
			foreach (var line in l_line) {
				if (line.box_a.box == el) line.box_a.box = null;
				if (line.box_b.box == el) line.box_b.box = null;
			}

			l_box.Remove(el);
			grd_obj.Children.Remove(el);
		}

		// Löschen einer Linie in "l_line", entfernt die Punkte
		void remove_line(to_line line) {
			// Removes the dots, the drawn canvas and the record.
			foreach (var dot in line.l_dot) {
				grd_dot.Children.Remove(dot);
			}
			grd_line.Children.Remove(line.cv);

			l_line.Remove(line);
		}

		/// <summary>
		/// <br>Löschen eines Linienendes, dieser muss bereits aktionsfähig sein.</br>
		/// <br>Der Eintrag in <see cref="to_line.box_a"/>/<see cref="to_line.box_b"/> wird gelöscht.</br>
		/// </summary>
		/// <param name="line"></param>
		/// <param name="el"></param>
		void remove_dot(to_line line, Panel el) {
			// Removing an end dot detaches that end. The line is then redrawn from the remaining
			// dots.
			if (line.l_dot.First() == el) line.box_a.box = null;
			if (line.l_dot.Last () == el) line.box_b.box = null;

			grd_dot.Children.Remove(el);
			line.l_dot.Remove(el);
			new to_active_dot() { line = line }.refresh(this);
		}
		#endregion

		#region +++ Auswahl einer Position
		/// <summary>
		/// Auswahl einer WT-Position in einem modalen Dialog, die Daten werden in die Box übernommen.
		/// </summary>
		/// <param name="box"></param>
		public static void select_pos(to_box_wt box) {
			// Shows a modal tree of process entries listing only positions whose type is "wt5".
			// Double-clicking a position or pressing Übernehmen accepts it. If no position item is
			// selected on OK, the box is left unchanged.
			var frm = new WindowEx() {
				Title                   = "Auswahl einer Position",
				Width                   = 400,
				Height                  = 300,
				PersistentNamePrefix    = "frm_select_pos_wrg",
				LocationPersistent      = true,
				CloseOnEsc              = true,
			};

			var grd = new Grid();
			frm.Content = grd;
			grd.Margin  = new Thickness(5);
			ts_wpf_tools.AddCol_Star(grd);
			ts_wpf_tools.AddRow_Star(grd);
			ts_wpf_tools.AddRow_Auto(grd);

			var tv = new TreeViewEx();
			grd.Children.Add(tv);
			tv.HorizontalAlignment = HorizontalAlignment.Stretch;
			tv.VerticalAlignment   = VerticalAlignment.Stretch;

			foreach (var vorgang in ts_wt_main.l_vorgang_info) {
				var NeuVorgang = new TreeViewItem() { Tag = vorgang, Header = vorgang.sub?.name ?? "?" };
				tv.Items.Add(NeuVorgang);

				foreach (var pos in vorgang.l_position_info) {
					string typ = pos.position.type();
					if (typ == "wt5") {
						var NeuPos = new TreeViewItem() { Tag = pos, Header = pos.position?.name ?? "?" };
						NeuPos.MouseDoubleClick += (s, e) => {
							frm.ModalResult = ModalResult.OK;
							frm.Close();
						};
						NeuVorgang.Items.Add(NeuPos);
					}
				}

				NeuVorgang.IsExpanded = true;
			}

			var pnl_btn = new StackPanel();
			grd.Children.Add(pnl_btn);
			Grid.SetRow(pnl_btn, 1);
			pnl_btn.Margin              = new Thickness(0, 5, 0, 0);
			pnl_btn.Orientation         = Orientation.Horizontal;
			pnl_btn.HorizontalAlignment = HorizontalAlignment.Right;

			pnl_btn.Children.Add(new ButtonEx() { Content = "Übernehmen", ModalResult = ModalResult.OK    , Background = WindowEx.brush_OK     });
			pnl_btn.Children.Add(new Spacer() { MinWidth = 5 });
			pnl_btn.Children.Add(new ButtonEx() { Content = "Zurück"    , ModalResult = ModalResult.Cancel, Background = WindowEx.brush_Cancel });

			switch (frm.ShowModal(null)) {
				case ModalResult.OK: {
					var pos = (tv.SelectedItem as TreeViewItem)?.Tag as to_position_info;
					if (pos != null) {
						var data = new to_wt5_data();
						(pos.i_sub.self as sub_wt5).get_data(ref data);

						// Fresh objects replace earlier data, so a new selection does not mix with
						// old values. They are filled by reference from the geometry and the first
						// operating point l_betrp[0].
						box.WT_dim = new to_tw_dim1.WT_Daten();
						box.RB_dim = new to_tw_dim1.Randbedingungen();
						sub_wt5.extract_tw_dim(data.geo, data.l_betrp[0], ref box.WT_dim, ref box.RB_dim, data.geo.RR, data.geo.lam_teil, data.geo.Kreise, null);
						// eine Nachrechnung lässt den Medienaustritt offen, eine Auslegung den Mediendurchsatz: die Werte der Position
						box.RB_dim.theta_KA = box.RB_dim.theta_KA ?? data.l_betrp[0].med_temp_aus;
						box.RB_dim.m_dot_K  = box.RB_dim.m_dot_K  ?? data.l_betrp[0].med_masstrom;

						box.lbl_title.Text = pos.position.name;
						box.lbl_typ  .Text = data.geo.wt_typ_string().Replace(" / ", " ");
					}
				} break;
				default: break;
			}
		}
		#endregion

		#region ++ Öffentliche Funktionen
		/// <summary>
		/// Creates one dot per point, with each point being the dot centre, registers the line and
		/// draws it. Ends are not attached; callers set box_a and box_b.
		/// </summary>
		public to_line add_line(tq_line line_type, params Point [] l_point) {
			List<Panel> l = new List<Panel>();

			foreach (var point in l_point) {
				l.Add(create_point(point));
			}

			var line = new to_line() { line_type = line_type, l_dot = l };

			l_line.Add(line);

			var l_act = new to_active_dot() { line = line };
			l_act.refresh(this);

			return line;
		}

		public void add_box(to_box box){
			// The order in l_box decides the ids given on save and the search order for hits and
			// snapping.
			add_panel(grd_obj, box);
			l_box.Add(box);
		}

		public void add_panel(Grid grd, Panel pnl) {
			wire_panel(pnl);
			grd.Children.Add(pnl);
		}

		/// <summary>
		/// Sucht einen Verbindungspunkt einer Box in der Nähe von <paramref name="p"/> und meldet ihn an <paramref name="act"/>.
		/// </summary>
		/// <param name="p"></param>
		/// <param name="act"></param>
		/// <returns></returns>
		public bool step_connect(Point p, Func<to_box, int, bool> act) {
			// Boxes are scanned in l_box order and points in index order. The absolute point is
			// the relative point plus the box Margin, and it matches when the squared distance is
			// below 9 (under 3 px). idx also advances for null entries, so it always equals the
			// l_connect_pos index.
			foreach (var box in l_box) {
				int idx = 0;
				foreach (var posF in box.l_connect_pos) {
					if (posF?.Invoke(box) is Point pp) {
						Point pc = pp + new Vector(box.Margin.Left, box.Margin.Top);
						if (ts_wpf_tools.distance2(pc, p) < catch_radius2) {
							if (act(box, idx)) return true;
						}
					}
					idx++;
				}
			}

			return false;
		}

		#endregion

		#region ++ Erstellen von changierenden Elementen
		void wire_panel(Panel pnl){
			// All wired panels share these handlers and the static drag state.
			pnl.MouseDown += pnl_MouseDown;
			pnl.MouseMove += pnl_MouseMove;
			pnl.MouseUp += pnl_MouseUp;
			pnl.LostMouseCapture += pnl_LostMouseCapture;
		}

		public Panel create_point(Point p) {
			var res = new GridEx() {
				Background = Brushes.AliceBlue ,
				GridLinesVisibility = GridEx.GridLinesVisibilityEnum.All
			};

			// A 6x6 panel centred on p, added to grd_dot and wired, so every dot can be dragged on
			// its own.
			place_at(res, new Rect(p.X - dot_radius, p.Y - dot_radius, 2.0 * dot_radius, 2.0 * dot_radius));

			add_panel(grd_dot, res);

			return res;
		}
		#endregion

		#region ++ Context-Actions
		/// <summary>
		/// New boxes always appear at (50,50); the WT variant uses the default WT size.
		/// </summary>
		void mnue_new_box_Click(object sender, RoutedEventArgs e) { var box = create_box("framed"); place_at(box, new Rect(50, 50, 100, 100)); add_box(box); }
		void mnue_new_wt_Click(object sender, RoutedEventArgs e) { var box = create_box("WT"    ); place_at(box, new Rect(50, 50, wt_width, wt_height)); add_box(box); }

		void mnue_new_med_conn_Click(object sender, RoutedEventArgs e) {/// Linie für "Medium"
			// New lines are unattached and always start at (20,20) to (80,20).
			add_line(tq_line.medium, new Point(20, 20), new Point(80, 20));
		}
		void mnue_new_luft_conn_Click(object sender, RoutedEventArgs e) { /// Linie für "Luft"
			add_line(tq_line.luft, new Point(20, 20), new Point(80, 20));
		}

		void mnue_new_dot_Click(object sender, RoutedEventArgs e) {
			// Hier muss die derzeit selektierte Linie gefunden werden
			foreach (var line in l_line) {
				int idx = 0;
				// If last_el is not the last dot, a midpoint is inserted after it. If a dot was
				// pressed and it is not the first, a midpoint is also inserted before it. Example:
				// A, B, C with B pressed gives A, ab, B, bc, C. After a segment click only that
				// segment gains a midpoint.
				foreach (var dot in line.l_dot) {
					if (dot == last_el) {
						if (idx < line.l_dot.Count-1) insert_dot(line, idx+1);
						if (dot_is_selected) {
							// bei vorgewähltem Ende den aktuellen Punkt duplizieren
							if (idx > 0)           insert_dot(line, idx  );
						}

						new to_active_dot() { line = line }.refresh(this);
						return;
					}
					idx ++;
				}
			}
		}

		void mnue_del_Click(object sender, RoutedEventArgs e) {
			// Boxes are checked before dots. The method returns after the first match because the
			// lists have just been changed.
			if (last_el == null) {
				return;
			}

			// last_el kann auch ein Ende einer Linie oder ein Eckpunkt sein ...
			foreach (var box in l_box) {
				if (box == last_el) {
					last_el = null;

					remove_box(box);
					return;
				}
			}

			foreach (var line in l_line) {
				foreach (var el in line.l_dot) {
					if (el == last_el) {
						// A two-dot line cannot lose a dot, so the whole line is removed.
						if (line.l_dot.Count <= 2) {
							remove_line(line);
						} else {
							// After a click on the first segment, last_el is the first dot.
							// Removing it would detach box_a, so the next dot is removed instead.
							if (!dot_is_selected && el == line.l_dot[0]) {
								remove_dot(line, line.l_dot[1]);
							} else {
								remove_dot(line, el);
							}
						}
						last_el = null;
						return;
					}
				}

			}
		}
		void mnue_del_line_Click(object sender, RoutedEventArgs e) {
			if (last_el == null) {
				return;
			}

			// Removes the whole line that owns last_el, whether the dot was pressed or hit through
			// a segment click.
			foreach (var line in l_line) {
				foreach (var el in line.l_dot) {
					if (el == last_el) {
						remove_line(line);
						last_el = null;
						return;
					}
				}
			}
		}

		void mnue_invert_line_Click(object sender, RoutedEventArgs e) {
			if (last_el == null) {
				return;
			}

			foreach (var line in l_line) {
				foreach (var el in line.l_dot) {
					if (el == last_el) {
						// Reversing the dots and swapping the ends keeps the first dot tied to
						// box_a; the arrow now points the other way.
						line.l_dot.Reverse();
						ns_tools.ts_tools.swap(ref line.box_a, ref line.box_b);
						new to_active_dot(){line = line}.refresh(this);
						return;
					}
				}

			}
		}


		/// <summary>
		/// Aufruf eines modalen Dialoges für die selektierte Box bzw für dessen Verbindung
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void mnue_box_prop_Click(object sender, RoutedEventArgs e) {
			// Boxes get priority; otherwise the line owning last_el is edited.
			if (last_el == null) {
				return;
			}

			foreach (var box in l_box) {
				if (box == last_el) {
					box.edit();
					return;
				}
			}

			foreach (var line in l_line) {
				foreach (var el in line.l_dot) {
					if (el == last_el) {
						line.edit();
						return;
					}
				}
			}

		}

		/// <summary>
		/// Always removes the first entry, since removing inside a foreach would break the
		/// enumeration. Lines go first, so no line end still points at a removed box.
		/// </summary>
		void mnue_clear_Click(object sender, RoutedEventArgs e) {
			while (!l_line.IsNullOrEmpty()) remove_line(l_line.First());
			while (!l_box .IsNullOrEmpty()) remove_box (l_box .First());
		}

		#region *** Neu, Laden, Speichern
		void mnue_save_Click(object sender, RoutedEventArgs e) {

			// The window dictionary is turned into indented JSON text with fastJSON.
			var res = as_dict();

			var save = fastJSON.JSON.ToNiceJSON(res);

		}

		void mnue_load_Click(object sender, RoutedEventArgs e) {

			// Parses a layout held in this string constant. extract_dict adds its boxes and lines
			// to what is already shown without clearing it.
			const string load = "{   \"l_box\" : [      {         \"type\" : \"demo\",         \"id\" : 1,         \"X\" : 625,         \"Y\" : 115,         \"W\" : 100,         \"H\" : 100      },      {         \"type\" : \"demo\",         \"id\" : 2,         \"X\" : 629,         \"Y\" : 282,         \"W\" : 100,         \"H\" : 100      },      {         \"type\" : \"framed\",         \"id\" : 3,         \"X\" : 284,         \"Y\" : 286,         \"W\" : 100,         \"H\" : 100      }   ],   \"l_line\" : [      {         \"l_dot\" : [            {               \"X\" : 624,               \"Y\" : 203            },            {               \"X\" : 598,               \"Y\" : 204            },            {               \"X\" : 599,               \"Y\" : 292            },            {               \"X\" : 629,               \"Y\" : 292            }         ],         \"box_a\" : {            \"id\" : 1,            \"conn_idx\" : 9         },         \"box_b\" : {            \"id\" : 2,            \"conn_idx\" : 8         }      },      {         \"l_dot\" : [            {               \"X\" : 99,               \"Y\" : 85            },            {               \"X\" : 140.5,               \"Y\" : 84            },            {               \"X\" : 141,               \"Y\" : 56            },            {               \"X\" : 97,               \"Y\" : 58            },            {               \"X\" : 96.5,               \"Y\" : 40.5            },            {               \"X\" : 139,               \"Y\" : 39            }         ]      },      {         \"l_dot\" : [            {               \"X\" : 384,               \"Y\" : 336            },            {               \"X\" : 629,               \"Y\" : 335            }         ],         \"box_a\" : {            \"id\" : 3,            \"conn_idx\" : 3         },         \"box_b\" : {            \"id\" : 2,            \"conn_idx\" : 2         }      }   ]}";
			var res = JSON.Parse(load) as Dictionary<string, object>;
			extract_dict(res);

		}
		#endregion
		#endregion


		#region ** Verbindungsfindung

		/// <summary>
		/// Graph node for one to_box_wt, holding its medium and air predecessor and successor.
		/// processed marks nodes already assigned to a medium loop.
		/// </summary>
		class to_wt_connect{
			public to_box_wt    box;
			public to_wt_connect med_prev;
			public to_wt_connect med_next;
			public to_wt_connect luft_prev;
			public to_wt_connect luft_next;

			public bool processed;

			public override string ToString() {
				return box?.lbl_title?.Text ?? "???";
			}

			public void refresh(){
				// Shows inlet and outlet temperatures in °C with up to two decimals. Each label is
				// updated through call_async.
				ts_tools.call_async(box.lbl_med , () => box.lbl_med.Text  = "Medium: " + ts_tools.format_print(Dim_tools.as_celsius(box.RB_dim.theta_KE), "0.##") + " => " + ts_tools.format_print(Dim_tools.as_celsius(box.RB_dim.theta_KA), "0.##") + " °C");
				ts_tools.call_async(box.lbl_luft, () => box.lbl_luft.Text = "Luft: "   + ts_tools.format_print(Dim_tools.as_celsius(box.RB_dim.theta_LE), "0.##") + " => " + ts_tools.format_print(Dim_tools.as_celsius(box.RB_dim.theta_LA), "0.##") + " °C");
			}
		}
		#endregion
		
		#region ** Rechnung


		const string en_s_med_dot_K = "Mediendurchsatz:";

		void btn_calc_Click(object sender, RoutedEventArgs e) {
			try {
				List<to_wt_connect> l_wt  = get_l_connect();
				var   l_sub      = new List<List<to_wt_connect>>();

				// Resets the flags so each calculation splits the loops afresh.
				foreach (var n in l_wt) n.processed = false;

				// Zergliederung in Subnetze entlang der Medium-Verbindungen
				for(;;){
					// Starts a new loop at the first unassigned node and follows med_next until it
					// returns to the start. get_l_connect ensures every node has exactly one
					// medium predecessor and one medium successor, so the medium links form
					// disjoint cycles and each walk closes. Example: A→B→A gives the loop [A, B].
					to_wt_connect start = null;
					foreach (var n in l_wt) if (!n.processed) {start = n; break;}

					if (start == null) break;

					// Ablauf (Medium vorwärts)

					var l_chain = new List<to_wt_connect>();
					var item    = start;

					for (;;) {
						item.processed = true;
						l_chain.Add(item);

						item = item.med_next;
						if (item == start) break;
					}

					l_sub.Add(l_chain);
				}

				foreach (var net in l_sub) {

					// At most 100 passes per loop. The loop stops early once the summed squared
					// change of outlet temperatures falls below (0.01 K)².
					for (int iiii = 0; iiii < 100; iiii++) {
						var s_m_dot_K = en_s_med_dot_K;

						var sum_t_KE     = 0*Dim.K;
						var sum_delta_t2 = 0*Dim.K2;

						var m_dot_K_rz  = 0*(Dim.K/Dim.W);

						foreach (var r in net) {
							var box = r.box;
							var RB  = box.RB_dim;

							// Eintritt aus dem vorhergehenden WT übernehmen
							RB.theta_KE = r.med_prev.box.RB_dim.theta_KA;
							// Air inlet values are copied only when an air predecessor exists;
							// otherwise the box keeps its own air inlet conditions.
							if (r.luft_prev != null) {
								RB.theta_LE = r.luft_prev.box.RB_dim.theta_LA;
								RB.phi_LE   = r.luft_prev.box.RB_dim.phi_LA;
								RB.x_LE     = r.luft_prev.box.RB_dim.x_LA;
							}

							var t_KA_alt       = RB.theta_KA; // die Nachrechnung überschreibt den Austritt in RB
							box.WT_dim = to_tw_dim1.WT_Nachrechnung(box.WT_dim, RB);

							// Which end of RR holds the medium outlet depends on the Gegenstrom
							// flag.
							var t_KA           = box.WT_dim.Gegenstrom ? box.WT_dim.RR.First().Value.t_K2 : box.WT_dim.RR.Last().Value.t_K2;
							sum_delta_t2      += Dim_tools.pow2(t_KA - t_KA_alt);

							RB.theta_KA        = t_KA;
							RB.theta_LA        = box.WT_dim.RR.Last().Value.t_L2;
							RB.x_LA            = box.WT_dim.RR.Last().Value.x_L2;
							// invert_fn finds the F in [0,1] for which Abs_Feuchte at the outlet
							// temperature equals x_LA.
							RB.phi_LA          = ts_tools.invert_fn((double F) => sub_wt4.Abs_Feuchte(RB.p_ges, RB.theta_LA, F), RB.x_LA, 0, 1);

							// Heat flow divided by the medium temperature change gives each box's
							// heat-capacity flow; the reciprocals are summed. Example: 2000 and
							// 4000 W/K give 0.00075, and delta_v = 2/0.00075 ≈ 2667 W/K.
							var delta_t2       = Dim_tools.abs(box.WT_dim.Q_dot_ges / (RB.theta_KE - RB.theta_KA));
							m_dot_K_rz        += 1 / delta_t2;

							sum_t_KE          += RB.theta_KE;

							r.refresh();
						}

						// The mean inlet temperature of the loop is used to look up cp.
						sum_t_KE           /= net.Count; // mittlere Eintrittstemperatur

						var    b           = net.First().box;

						// Only the first box's med_fix decides whether the loop's mass flow is
						// recomputed.
						if (!b.RB_dim.med_fix) {

							var cp        = to_tw_dim1.Wärmekapazität_K(b.RB_dim.med, b.RB_dim.Konz, sum_t_KE);
							var     delta_v = net.Count/m_dot_K_rz; // mittlerer Wärmekapazitätsstrom (harmonisch) der WTs im Kreis
							var     m_dot_K = delta_v/cp;

							// Begrenzung anhand des Mediums, auf den jeder WT angewiesen ist
							var      mm_dot_K_min = 0*Dim.kg/Dim.s;
							var      mm_dot_K_max = 9e+99*Dim.kg/Dim.s;

							// Liste über alle Boxen in diesem Durchlauf
							foreach (var r in net) {
								var box = r.box;
							
								// Limitierung auf min/max Geschwindigkeit des Mediums
								var mm_med_geschw    = ts_wt_main.wt_calc_options.mm_med_geschw;
								var area             = Math.PI/4*Dim_tools.pow2(box.WT_dim.d_i)*box.WT_dim.Kreise_K;
								var M_min            = mm_med_geschw.min*area;
								var M_max            = mm_med_geschw.max*area;
							
								var rho              = to_tw_dim1.Dichte_K(box.RB_dim.med, box.RB_dim.Konz, box.RB_dim.theta_KE);
								var      mm_dot_K_min_now = M_min*rho;
								var      mm_dot_K_max_now = M_max*rho;

								mm_dot_K_min         = Dim_tools.max(mm_dot_K_min, mm_dot_K_min_now);
								mm_dot_K_max         = Dim_tools.min(mm_dot_K_max, mm_dot_K_max_now);
							}

							m_dot_K              = Dim_tools.min(Dim_tools.max(m_dot_K, mm_dot_K_min), mm_dot_K_max);

							// Ausgabe unter allen zusammengefassten WTs
							foreach (var r in net) {
								var box                  = r.box;
								// Every box in the loop gets the same mass flow; volume flow uses
								// each box's own inlet density.
								box.RB_dim.m_dot_K       = m_dot_K;
								box.RB_dim.V_dot_K       = m_dot_K / to_tw_dim1.Dichte_K(box.RB_dim.med, box.RB_dim.Konz, box.RB_dim.theta_KE);
							}
						}

						// Ausgabe in vereinigte Anzeige
						var d1 = b.RB_dim;
						// s_m_dot_K restarts from the label text each pass, so the label shows
						// only the latest value, and later loops overwrite it.
						s_m_dot_K          = s_m_dot_K + " " + Dim_tools.xformat_dim(d1.m_dot_K, Dim.kg / Dim.s, "kg/s", "0.##");
						ts_tools.call_async(lbl_med, () => lbl_med.Text = s_m_dot_K);

						if ( sum_delta_t2 < Dim_tools.pow2(0.01*Dim.K) ) break;
					}
				}

				ts_tools.nop();
			} catch(Exception ex) {
				ts_ui_tools.exception_box(ex);
			}
		}

		List<to_wt_connect> get_l_connect() {
			// Every box must be a configured to_box_wt. Every line must join two distinct boxes.
			// Each box may have at most one outgoing and one incoming link per line type. Finally
			// every box needs both medium links, while air links stay optional. Violations throw
			// with a message for the caller to show.
			List<to_wt_connect> l_wt = new List<to_wt_connect>();
			foreach (var e in l_box) {
				if (e is to_box_wt box) {
					if (box.WT_dim == null || box.RB_dim == null) throw new Exception("Box ist nicht konfiguriert");
					l_wt.Add(new to_wt_connect() { box = box });
				} else throw new Exception("Falscher Box-Typ");
			}

			foreach (var line in l_line) {
				if (line.box_a.box == null || line.box_b.box == null) throw new Exception("Verbindung mit offenem Ende");

				var wt_a = l_wt.FirstOrDefault(b => b.box == line.box_a.box);
				if (wt_a == null) throw new Exception("Angeschlossene Box nicht gefunden");

				var wt_b = l_wt.FirstOrDefault(b => b.box == line.box_b.box);
				if (wt_b == null) throw new Exception("Angeschlossene Box nicht gefunden");

				if (wt_a == wt_b) throw new Exception("Box ist mit sich selbst angeschlossen");

				switch (line.line_type) {
					case tq_line.medium: {
						if (wt_a.med_next != null) throw new Exception("Box ist mehrfach angeschlossen (Medium)");
						if (wt_b.med_prev != null) throw new Exception("Box ist mehrfach angeschlossen (Medium)");

						wt_a.med_next = wt_b;
						wt_b.med_prev = wt_a;
					} break;
					case tq_line.luft: {
						if (wt_a.luft_next != null) throw new Exception("Box ist mehrfach angeschlossen (Luft)");
						if (wt_b.luft_prev != null) throw new Exception("Box ist mehrfach angeschlossen (Luft)");

						wt_a.luft_next = wt_b;
						wt_b.luft_prev = wt_a;
					} break;
					default: throw new Exception("Unbekannter Verbindungstyp");
				}
			}

			foreach (var wt in l_wt) {
				if (wt.med_prev == null || wt.med_next== null) throw new Exception("Box ist nicht angeschlossen (Medium)");
			}

			return l_wt;
		}
		#endregion

		#region ** Datenübernahme
		/// <summary>
		/// Serialisierung auf Folge von Basistypen
		/// </summary>
		/// <returns></returns>
		public Dictionary<string, object> as_dict() {
			var res = new Dictionary<string, object>();

			var l_box = new List<Dictionary<string, object>> ();

			// Ids are renumbered 1..n in l_box order before boxes are written, and lines are
			// written afterwards so tr_connect.as_dict sees the new ids.
			int idx = 1;
			foreach (var box in this.l_box) {
				box.id = idx;
				idx++;
				l_box.Add(box.as_dict());
			}
			ts_tools.set_dict(res, en_l_box, l_box);

			var l_line = new List<Dictionary<string, object>>();
			
			foreach (var line in this.l_line) {
				l_line.Add(line.as_dict());
			}
			ts_tools.set_dict(res, en_l_line, l_line);

			return res;
		}

		const string en_l_box  = "l_box";
		const string en_l_line = "l_line";

		public void extract_dict(Dictionary<string, object> res) {
			// Boxes are created first to fill id_dict, then lines resolve their ids against it.
			// With duplicate ids the later box wins.
			var id_dict = new Dictionary<int, to_box>();

			List<Dictionary<string, object>> l_box = new List<Dictionary<string, object>> ();
			ts_tools.try_get_dict(res, en_l_box, ref l_box);
			foreach (var box in l_box) {
				if (box.ContainsKey("type")) {
					string type = "";
					if (ts_tools.try_get_dict(box, "type", ref type)) {
						var Neu = create_box(type);
						// A null from create_box (empty type) breaks into an attached debugger and
						// skips the entry.
						if (Neu == null) { Debugger.Break(); continue; }
						Neu.extract_dict(box);
						add_box(Neu);
						id_dict[Neu.id] = Neu;
					}
				}
			}

			List<Dictionary<string, object>> l_line = new List<Dictionary<string, object>>();
			ts_tools.try_get_dict(res, en_l_line, ref l_line);
			foreach (var line in l_line) {
				var Neu = new to_line();
				Neu.extract_dict(line);

				// Dots are built from the loaded centre points, after which l_pos is cleared. Ends
				// with an id of 0 or below stay detached.
				Neu.l_dot = new List<Panel>();
				foreach (var l in Neu.l_pos) {
					Neu.l_dot.Add(create_point(l));
				}
				Neu.l_pos = null;

				if (Neu.box_a.id > 0) Neu.box_a.box = ts_tools.GetValueOrNull(id_dict, Neu.box_a.id);
				if (Neu.box_b.id > 0) Neu.box_b.box = ts_tools.GetValueOrNull(id_dict, Neu.box_b.id);

				this.l_line.Add(Neu);
				// The loaded line is drawn immediately. Loaded box ids are kept until the next
				// save renumbers them.
				new to_active_dot(){line = Neu}.refresh(this);
			}
		}
		#endregion
		#endregion
	}
}
