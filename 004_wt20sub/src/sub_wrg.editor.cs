/*
 * Editing logic for the sub_wrg control. It edits the list of operating points, loads standard
 * points into the current one, and lets the user build a schema in design mode by selecting,
 * dragging with snapping, scaling, copying, pasting and deleting elements. In simulation mode it
 * accepts input on elements, and it also supplies menus that insert variable references into text
 * boxes and edits the background image settings. The mouse handlers share act, last_el, hover,
 * start, delta, release and active. A drag runs as: the window preview clears the selection,
 * element_MouseDown grabs the element, element_MouseMove moves it, mouse-up or Escape releases
 * capture, and element_LostMouseCapture finishes it or restores the start position.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.Sql;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Media;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Data;
using System.Data.SqlClient;
using System.Linq.Expressions;
using fastJSON;
using ns_clarion;
using System.CodeDom.Compiler;
using System.Xml.Serialization;
using System.Windows.Resources;
using ns_wpf_ex;
using System.Windows.Documents;
using ns_tools;
using SVGImage.SVG;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System.Diagnostics.Contracts;
using WpfMath.Controls;
using WpfMath;
using System.ServiceModel;
using MPFitLib;
using ns_wt20;

namespace ns_wt20
{
    public partial class sub_wrg : UserControl, ti_transfer_data<to_wrg_schema>, ti_transfer_data<to_wrg_data>, ti_subcontrol, ti_radio_scope, ti_position
    {
        /// <summary>
        /// Opens the modal list editor on the current set's operating points, passing the list by
        /// ref. On OK it applies the selected point again, found by name because the editor may
        /// replace, rename or reorder entries.
        /// </summary>
        private void change_betrp (Object sender, RoutedEventArgs e)
        { if (current_betrp_set != null)
          { string current_name = "";
            // Remembers the name of the point currently applied, found by reference. If that point
            // is not in the list, the name stays empty.
            foreach (var f in current_betrp_set.l_wrg_betrp)
                if (f == current_betrp)
                    current_name = f.name;
            // The setup lambda wires rename and clone callbacks and a context menu into the form
            // before it is shown.
            if (ts_wpf_tools.edit<frm_betrp<to_wrg_betrp, Dictionary<string, to_expand_dict>>, List<to_wrg_betrp>>(null, ref current_betrp_set.l_wrg_betrp, frm =>
                { frm.context = get_vars_ex();
                  frm.Title   = "Betriebspunkte";
                  // Returning false tells the form the rename was cancelled and the name stays
                  // unchanged.
                  frm.f_rename = tag =>
                  { to_wrg_betrp p = (to_wrg_betrp)tag;
                    string new_name = p.name;
                    if (ts_wpf_tools.prompt(ref new_name, "Neuer Name", "", false, null) != ModalResult.OK)
                        return false;
                    p.name = new_name;
                    return true;
                  };
                  // Cloning needs the variable context from get_vars_ex so the copy can be built.
                  // A cancelled name prompt returns null and no copy is added.
                  frm.f_clone = tag =>
                  { to_wrg_betrp src = (to_wrg_betrp)tag;
                    string new_name = src.name;
                    if (ts_wpf_tools.prompt(ref new_name, "Neuer Name", "", false, null) != ModalResult.OK)
                        return null;
                    to_wrg_betrp copy = ts_tools.clone<to_wrg_betrp, Dictionary<string, to_expand_dict>>(src, frm.context);
                    copy.name = new_name;
                    return copy;
                  };
                  ContextMenu ctx = new ContextMenu();
                  { MenuItem mnu = new MenuItem
                    { Header = "Export des Betriebspunktes => Clipboard (JSON)"
                    };
                    // Exports the values of the selected list entry, not of current_betrp, as
                    // indented JSON built with the form's context.
                    mnu.Click += (s1, e1) =>
                    { to_wrg_betrp betrp = (frm.lbx_betrp.SelectedItem as ListBoxItem)?.Tag as to_wrg_betrp;
                      if (betrp != null)
                          ts_ui_tools.set_clipboard_text(JSON.ToNiceJSON(betrp.l_value_as_dict(frm.context)));
                    };
                    ctx.Items.Add(mnu);
                  }
                  { MenuItem mnu = new MenuItem
                    { Header = "Import des Betriebspunktes vom Clipboard (JSON)"
                    };
                    // Reads clipboard text as a JSON object into the selected entry. Text that is
                    // not a JSON object is ignored, and parse or extract errors are shown in a
                    // box.
                    mnu.Click += (s1, e1) =>
                    { to_wrg_betrp betrp = (frm.lbx_betrp.SelectedItem as ListBoxItem)?.Tag as to_wrg_betrp;
                      if (betrp != null)
                          try
                          { var values = JSON.Parse(Clipboard.GetText()) as Dictionary<string, object>;
                            if (values != null)
                                betrp.extract_l_value(values, frm.context);
                          }
                          catch (Exception ex)
                          { ts_ui_tools.exception_box(ex, "");
                          }
                    };
                    ctx.Items.Add(mnu);
                  }
                  { MenuItemEx mnu = new MenuItemEx
                    { Header = "Variablenliste"
                    };
                    // Shows the value list of the selected entry. When nothing is selected,
                    // show_l_value receives null.
                    mnu.Click += (s1, e1) => show_l_value(((frm.lbx_betrp.SelectedItem as ListBoxItem)?.Tag as to_wrg_betrp)?.l_value);
                    ctx.Items.Add(mnu);
                  }
                  frm.lbx_betrp.ContextMenu = ctx;
                }) == ModalResult.OK)
            { current_betrp = ts_tools.IsNullOrEmpty<to_wrg_betrp>(current_betrp_set.l_wrg_betrp) ? null : current_betrp_set.l_wrg_betrp[0];
              if (current_betrp != null)
              { foreach (var b in current_betrp_set.l_wrg_betrp)
                    if (current_name == b.name)
                    { current_betrp = b;
                      break;
                    }
                // Pushes the chosen point's values and comment into the UI only when the list
                // still has an entry. refresh_betrp runs after any OK, even for an empty list.
                set_betrp(current_betrp.l_value);
                edt_betrp_comment.Text = current_betrp.comment;
              }
              refresh_betrp();
            }
          }
        }
        /// <summary>
        /// Offers the standard operating points kept in the global string "wrg-std 1" as a JSON
        /// object of name to value dictionary. The chosen one is merged into current_betrp.
        /// </summary>
        private void load_btrp_std (Object sender, RoutedEventArgs e)
        { if (current_betrp != null)
              try
              { var d_std = JSON.Parse(ts_wt_main.get_global_string("wrg-std 1", "")) as Dictionary<string, object>;
                if (!ts_tools.IsNullOrEmpty<string, object>(d_std))
                { var l_std = d_std.Select(kv => new to_key_value<string, object> { Key = kv.Key, Value = kv.Value });
                  var sel = frm_select.select(l_std, frm =>
                  { frm.add_column("Name", "Key", "", null, null);
                    // The two temperature columns bind by path into each row's value dictionary,
                    // so rows without those keys show empty cells.
                    frm.add_column("Eintritt Zuluft [°C]", "Value[ZTLE.temp]", "", null, null);
                    frm.add_column("Eintritt Abluft [°C]", "Value[ATLE.temp]", "", null, null);
                    frm.preselect_index = 0;
                  });
                  // A cancelled selection gives a null sel, so nothing is extracted. display_all
                  // still runs after that.
                  var values = sel?.Value as Dictionary<string, object>;
                  if (values != null)
                  { current_betrp.extract_l_value(values, get_vars_ex());
                    set_betrp(current_betrp.l_value);
                    edt_betrp_comment.Text = current_betrp.comment;
                  }
                }
                display_all();
              }
              catch (Exception ex)
              { ts_ui_tools.exception_box(ex, "");
              }
        }
         #region
        /// <summary>
        /// Stores a snapshot of the element for pasting: a fresh object of the same runtime type
        /// with its control created, into which copy_from transfers the element's state. Later
        /// edits to el go through el, not element_clip.
        /// </summary>
        private void copy_to_clip (to_element_ el)
        { if (el != null) {
              element_clip     = ts_tools.create_object<to_element_>(el.GetType());
              element_clip.create_control();
              ts_tools.copy_from(element_clip, el);
              Console.Beep(500,50);
          }
        }
        /// <summary>
        /// Inserts a new object built from the clipboard element, not the clipboard element itself,
        /// so every paste adds a separate element. A null clipboard does nothing.
        /// </summary>
        private void ins_from_clip (to_element_ el)
        { if (el != null) {
              to_element_ new_el = ts_tools.create_object<to_element_>(el.GetType());
              new_el.create_control();
              ts_tools.copy_from(new_el, el);
              head.frm.insert_element(new_el, null);
              Console.Beep(400,50);
              // Clears earlier hover or selection marks so that only the pasted element shows the
              // green mark.
              grd_deco.Children.Clear();
              mark_element(new_el, Brushes.Green);
          }
        }
        /// <summary>
        /// Removes the element from the canvas and from l_element, then clears every link from
        /// other elements that pointed to it as a source, so no element keeps a reference to the
        /// removed one.
        /// </summary>
        public void remove_el (to_element_ tgt_el)
        { grd_obj.Children.Remove(tgt_el.grd);
          l_element.Remove(tgt_el);
          foreach (var el in l_element)
          { if (el.src_med_spec == tgt_el)
                el.src_med_spec =  null;
            if (el.src_xluft == tgt_el)
                el.src_xluft =  null;
            if (el.src_xmed == tgt_el)
                el.src_xmed =  null;
            if (el.src_luft_masstrom == tgt_el)
                el.src_luft_masstrom =  null;
            if (el.src_med_masstrom == tgt_el)
                el.src_med_masstrom =  null;
          }
          // Drops the selection because it may be the element just removed.
          last_el = null;
        }
        private void wnd_PreviewKeyDown (Object sender, KeyEventArgs e)
        {
         switch (e.Key)
         {
          case Key.Escape: 
               // Releasing capture during a drag fires element_LostMouseCapture with release not
               // regular, which moves the element back to where the drag started.
               act?.ReleaseMouseCapture();
               e.Handled = true;
               break;
          case Key.Delete:
               // Delete and copy act only when the selected element (last_el) is also the one
               // under the pointer (hover). The key is marked handled in design mode even when
               // nothing is deleted.
               if (head.editmode == tq_wrg_mode.design)
               { if ((last_el != null) && (last_el == hover))
                        remove_el (last_el);
                 e.Handled = true;
               }
               break;
          // No modifier is checked, so C copies with or without Ctrl held.
          case Key.C:
               if (head.editmode == tq_wrg_mode.design)
               { if ((last_el != null) && (last_el == hover))
                        copy_to_clip (hover);
                 e.Handled = true;
               }
               break;
          case Key.V:
               if (head.editmode == tq_wrg_mode.design)
               { ins_from_clip (element_clip);
                 e.Handled = true;
               }
               break;
          // Shift+Insert pastes and Ctrl+Insert copies. Other modifier combinations leave the key
          // unhandled.
          case Key.Insert:
               if (Keyboard.Modifiers == ModifierKeys.Shift)
               {  ins_from_clip (element_clip);
                  e.Handled = true;
               }
               else if (Keyboard.Modifiers == ModifierKeys.Control)
                    if (head.editmode == tq_wrg_mode.design)
                    { if ((last_el != null) && (last_el == hover))
                              copy_to_clip (hover);
                      e.Handled = true;
                    }
               break;
         }
        }
        /// <summary>
        /// Shift plus the wheel, with the pointer inside this control and in design mode, scales
        /// the selected element. With no element selected it scales the background image instead.
        /// </summary>
        private void wnd_PreviewMouseWheel (Object sender, MouseWheelEventArgs args)
        { Point location = args.GetPosition(this);
          Rect rectangle = new Rect(new Point(), RenderSize);
          if (rectangle.Contains(location))
              if (Keyboard.Modifiers == ModifierKeys.Shift)
               { if (head.editmode == tq_wrg_mode.design)
                 { double scale = WindowEx.wheel2scale_factor(args);
                   if (last_el != null)
                   { last_el.scale *= scale;
                     last_el.set_scale();
                     last_el.grd.Width = last_el.grd.ActualWidth * scale;
                     last_el.grd.Height = last_el.grd.ActualHeight * scale;
                   }
                   else if (img != null)
                        { schema_bak.svg_scale = schema_bak.svg_scale * scale;
                          set_img();
                        }
                   args.Handled = true;
                 }
              }
        }
        /// <summary>
        /// The tunneling preview runs before element_MouseDown, so any click first clears the
        /// selection. A click on empty space therefore deselects, while a left click on an element
        /// selects it again.
        /// </summary>
        private void wnd_PreviewMouseDown (Object sender, MouseButtonEventArgs e)
        { last_el = null;
        }
        /// <summary>
        /// Clears the hover mark on every move. element_MouseMove sets it again while the pointer
        /// is over an element, so the mark disappears once the pointer leaves all elements.
        /// </summary>
        private void wnd_PreviewMouseMove (Object sender, MouseEventArgs e)
        { if (hover != null)
          { grd_deco.Children.Clear();
            hover = null;
          }
        }
        /// <summary>
        /// A right click on the background opens the image settings in design mode and a
        /// variable-list menu in simulation mode. Other modes ignore it.
        /// </summary>
        private void wnd_MouseDown (Object sender, MouseButtonEventArgs e)
        { if (e.ChangedButton == MouseButton.Right)
               switch (head.editmode)
               {
                case tq_wrg_mode.design:
                     edit_image();
                     break;
                case tq_wrg_mode.simulate:
                     ContextMenu ctx = new ContextMenu();
                     { MenuItemEx mnu = new MenuItemEx
                       { Header = "Variablenliste (aus Oberfläche)"
                       };
                       mnu.Click += var_schema_ui_click;
                       ctx.Items.Add(mnu);
                     }
                     { MenuItemEx mnu = new MenuItemEx
                       { Header = "Variablenliste Betriebspunktliste"
                       };
                       mnu.Click += var_betrp_set_click;
                       ctx.Items.Add(mnu);
                     }
                     { MenuItemEx mnu = new MenuItemEx
                       { Header = "Variablenliste Betriebspunkt"
                       };
                       mnu.Click += var_betrp_click;
                       ctx.Items.Add(mnu);
                     }
                     ctx.IsOpen = true;
                     break;
               }
        }
        /// <summary>
        /// Focuses the image so keyboard shortcuts reach this control. In design mode a right click
        /// edits the element and any other button starts a drag. In simulation mode clicks show
        /// info or take run-time input, and only when an operating point is active.
        /// </summary>
        private void element_MouseDown(Object sender, MouseButtonEventArgs e, to_element_ element)
        { if (img != null)
               img.Focus();
          if (head.editmode == tq_wrg_mode.design)
          { e.Handled = true;
            if (act == null)
                if  (e.ChangedButton == MouseButton.Right) 
                    while (true)
                    { mark_element (element, null);
                      element.edit_display ();
                      grd_deco.Children.Clear();
                      try { element.display1(); }
                      catch (Exception e1)
                      { ts_ui_tools.exception_box(e1, "");
                        continue;
                      }
                      break;
                    }
                else
                { act = element.grd;
                  last_el = element;
                  // Removing and adding the grid again puts it last in its parent's children, so
                  // it draws above the other elements while it is dragged.
                  Grid drag_owner = act.Parent as Grid;
                  drag_owner.Children.Remove(act);
                  drag_owner.Children.Add(act);
                  // delta is the grab offset inside the element and start is the pointer position
                  // in the parent, for example (20,10) and (150,80). These are later used to
                  // compute the new position or to restore the old one.
                  delta   = e.GetPosition(act);
                  start   = e.GetPosition(drag_owner);
                  act.CaptureMouse ();
                  // Stays vanished unless a left mouse-up sets it to regular. Any other loss of
                  // capture then counts as a cancelled drag.
                  release = tq_mouse_release.vanished;
                }
          }
          else
          { if (current_betrp != null)
              if (e.ChangedButton == MouseButton.Right) 
                { mark_element (element, null);
                  element.show_info();
                  grd_deco.Children.Clear();
                }
                else
                if (element.has_run_edit && !element.inhibit_run_edit)
                    while (true)
                       { mark_element (element, null);
                         element.edit_input ();
                         grd_deco.Children.Clear();
                         try { element.first_step ();
                               display_all ();
                               if (current_betrp_set != null)
                               { var context = get_vars(true, tq_expand_level.betrp_set);
                                 if (current_betrp_set != null)
                                     current_betrp_set.l_value = get_betrp (context);
                               }
                         }
                         catch (Exception e1)
                         { ts_ui_tools.exception_box(e1, "");
                           continue;
                         }
                         break;
                       }
          }
        }
        /// <summary>
        /// Without a drag, moving onto another element puts a light gray mark on it. In simulation
        /// mode only elements that accept run-time input get the mark, but hover is still set.
        /// </summary>
        private void element_MouseMove(Object sender, MouseEventArgs e, to_element_ element)
        { if  (act == null)
               if (hover != element)
               { grd_deco.Children.Clear();
                 if ((head.editmode != tq_wrg_mode.simulate) | (element.has_run_edit && !element.inhibit_run_edit))
                     mark_element (element, Brushes.LightGray);
                 hover = element;
               }
          if (head.editmode == tq_wrg_mode.design)
          { if (act != null)
            { GridEx i1 = element.grd;
              Point abs = e.GetPosition(grd_obj);
              // The drag starts moving the element only after the pointer has travelled more than
              // about 5.5 px from start, since the squared distance must exceed 30. A simple click
              // therefore does not shift the element.
              if ((abs-start).LengthSquared > 30)
                   active = true;
              if (active)
              { double x_rel = abs.X - delta.X;
                double y_rel = abs.Y - delta.Y;
                if (element_raster != 0)
                { x_rel = Math.Round(x_rel/element_raster)*element_raster;
                  y_rel = Math.Round(y_rel/element_raster)*element_raster;
                }
                // Clamps the position so at least min_element_visible pixels of the element stay
                // inside grd_obj on every side. The range runs from min_element_visible minus the
                // element's size to the parent size minus min_element_visible.
                i1.Margin   =  new Thickness (x_rel.put_in_range(min_element_visible-i1.ActualWidth, grd_obj.ActualWidth-min_element_visible), 
                                              y_rel.put_in_range(min_element_visible-i1.ActualHeight,grd_obj.ActualHeight-min_element_visible), 0,0);
              }
            }
          }
        }
        /// <summary>
        /// Only a left mouse-up during a drag counts as a regular release. Releasing capture then
        /// fires element_LostMouseCapture.
        /// </summary>
        private void element_MouseUp (Object sender, MouseButtonEventArgs e, to_element_ element) 
        { if (act != null)
              if (e.ChangedButton == MouseButton.Left)
              { release = tq_mouse_release.regular;
                act.ReleaseMouseCapture ();
                e.Handled = true;
              }
        }
        /// <summary>
        /// Ends every drag. If the release was not regular, the element returns to start minus the
        /// grab offset, its original corner: (150,80) minus (20,10) gives margin (130,70). The
        /// static grab offset is named sub_wrg.delta because a local variable hides it.
        /// </summary>
        private void element_LostMouseCapture (Object sender, MouseEventArgs e, to_element_ element)
        { if (act != null)
            if ((release != tq_mouse_release.regular))
            {  Vector delta = start - sub_wrg.delta;
               act.Margin = new Thickness(delta.X, delta.Y, 0, 0);               
               release    = tq_mouse_release.cancelled;
            }
          act    = null;
          active = false;
        }
        #endregion
        #region "textbox variable creation"
        /// <summary>
        /// Builds the "insert variable" submenu. It has one submenu per element, sorted by name,
        /// and one entry per variable, sorted by key. Each entry inserts a %id.key% placeholder
        /// into the given text box.
        /// </summary>
        public void supply_menu_schema (ti_textbox i_text, ItemsControl ctx)
        {  MenuItemEx mnu = new MenuItemEx 
               { Header = "Variable einfügen"
               };
            ctx.Items.Add (mnu);
            foreach (var el in l_element.as_sorted_list((a,b) => string.Compare(a.name, b.name)))
            { to_expand_dict d = el.get_vars ();
              // Elements without variables get no submenu.
              if (!(d.d_var == null || d.d_var.Count == 0))
              { MenuItemEx mi0 = new MenuItemEx ()
                { Header = (el.name + " (" + el.id + ")").no_hotkeys()
                };
                foreach (var kVp in d.d_var.as_sorted_list((a,b) => string.Compare(a.Key, b.Key)))
                { MenuItem mi1 = new MenuItem 
                    { Header = (kVp.Value.description + " (" + el.id + "." + kVp.Key + ")").no_hotkeys()
                    , Tag    = new to_text_op
                         { i_textbox = i_text
                         , str       = "%" + el.id + "." + kVp.Key + (kVp.Value.format + kVp.Value.dim == "" ? "" : "[" + kVp.Value.format + "," + kVp.Value.dim + "]") + "%"
                         }
                    };
                  mi1.Click += to_text_op.mnue_ins_text;
                  mi0.Items.Add(mi1);
                }
                if (mi0.Items.Count > 0)
                    mnu.Items.Add (mi0);
              }
            }
        }
        /// <summary>
        /// Same layout as supply_menu_schema, but it lists only variables with get_dim set and
        /// inserts a function-style reference such as %E1.t().
        /// </summary>
        public void supply_menu_var_fn (ti_textbox i_text, ItemsControl ctx)
        {  MenuItemEx mnu = new MenuItemEx 
               { Header = "Variablenzugriff einfügen (Funktion)"
               };
            ctx.Items.Add (mnu);
            foreach (var el in l_element.as_sorted_list((a,b) => string.Compare(a.name, b.name)))
            { to_expand_dict d = el.get_vars ();
              if (!(d.d_var == null || d.d_var.Count == 0))
              { MenuItemEx mi0 = new MenuItemEx 
                    { Header = (el.name + " (" + el.id + ")").no_hotkeys()
                    };
                foreach (var kVp in d.d_var.as_sorted_list((a,b) => string.Compare(a.Key, b.Key)))
                    if (kVp.Value.get_dim != null) 
                    { MenuItem mi1 = new MenuItem 
                          { Header = (kVp.Value.description + " (" + el.id + "." + kVp.Key + ")").no_hotkeys()
                          };
                      mi1.Tag   = new to_text_op
                      { i_textbox = i_text
                      , str       = "%" + el.id + "." + kVp.Key + "()"
                      };
                      mi1.Click += to_text_op.mnue_ins_text;
                      mi0.Items.Add(mi1);
                    }
                if (mi0.Items.Count > 0)
                    mnu.Items.Add (mi0);
              }
            }
        }
        /// <summary>
        /// Same filtering as supply_menu_var_fn, but it inserts the bare reference id.key with no
        /// percent signs.
        /// </summary>
        public void supply_menu_var (ti_textbox i_text, ItemsControl ctx)
        {  MenuItemEx mnu = new MenuItemEx 
               { Header = "Variablenzugriff einfügen (Name)"
               };
            ctx.Items.Add (mnu);
            foreach (var el in l_element.as_sorted_list((a,b) => string.Compare(a.name, b.name)))
            { to_expand_dict d = el.get_vars ();
              if (!(d.d_var == null || d.d_var.Count == 0))
              { MenuItemEx mi0 =  new MenuItemEx 
                    { Header = (el.name + " (" + el.id + ")").no_hotkeys()
                    };
                foreach (var kVp in d.d_var.as_sorted_list((a,b) => string.Compare(a.Key, b.Key)))
                    if (kVp.Value.get_dim != null) 
                    { MenuItem mi1 = new MenuItem 
                          { Header = (kVp.Value.description + " (" + el.id + "." + kVp.Key + ")").no_hotkeys()
                          , Tag    = new to_text_op
                             { i_textbox = i_text
                             , str       = el.id + "." + kVp.Key
                             }
                          };
                      mi1.Click += to_text_op.mnue_ins_text;
                      mi0.Items.Add(mi1);
                    }
                if (mi0.Items.Count > 0)
                    mnu.Items.Add (mi0);
              }
            }
        }
        #endregion
        /// <summary>
        /// Edits a copy of the schema's image settings so a cancelled dialog leaves schema_bak
        /// unchanged. The image position is read from the image margin, and is 0,0 when no image
        /// exists.
        /// </summary>
        public void edit_image ()
        { to_wrg_image bak = new to_wrg_image 
              { usage  = schema_bak.usage.s2i()
              , name   = schema_bak.name 
              , comment= schema_bak.comment
              , terminate     = schema_bak.terminate
              , raster        = element_raster
              , scale    = schema_bak.svg_scale
              , x        = img?.Margin.Left  ?? 0
              , y        = img?.Margin.Top   ?? 0
              , img_name = schema_bak.img_name
              , svg_content = schema_bak.svg_content
              };
           // The termination text box gets the function-reference menu so it can insert %id.key()
           // references.
           if (ts_wpf_tools.edit<frm_wrg_image, to_wrg_image>(null, ref bak, frm => frm.edt_terminate.f_supply_menu += supply_menu_var_fn) == ModalResult.OK)
           { schema_bak.usage     = bak.usage.ToString();
             element_raster       = bak.raster;
             schema_bak.name      = bak.name;
             schema_bak.comment   = bak.comment;
             schema_bak.terminate = bak.terminate;
             schema_bak.img_name  = bak.img_name;
             schema_bak.svg_x     = bak.x;
             schema_bak.svg_y     = bak.y;
             schema_bak.svg_scale = bak.scale;
             schema_bak.svg_content = bak.svg_content;
             // Saving the settings always marks the schema active.
             schema_bak.active    = true;
             // set_img rebuilds the image first, and the edited position is applied to the new
             // image's margin afterwards.
             set_img ();
             if (img != null)
                 img.Margin     = new Thickness (bak.x, bak.y, 0, 0);
           }
        }
    }
}
