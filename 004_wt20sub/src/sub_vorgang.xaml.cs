/*
 * A WPF user control for editing one "vorgang": its name, customer project and customer name, plus
 * a TreeView of positions whose items carry a to_position_base in their Tag. set_data clones the
 * incoming object into the working copy and rebuilds the tree. get_data does the reverse: it
 * clones the working copy, copies the text boxes into it and reads the tree back. Saving runs
 * through ts_wt_main.signal_save and inserts or updates against ts_matdb.connection. Positions
 * opened for editing are tracked in vorgang_info.l_position_info, so activation, window titles and
 * drag-and-drop moves can be checked against open editor windows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using OxyPlot;
using ns_clarion;
using ns_tools;
using ns_wpf_db;
using WpfDragAndDropSmorgasbord.DragDropFramework;
using WpfDragAndDropSmorgasbord.DragDropFrameworkData;
using ns_mat_classes;
using ns_wpf_ex;
using Microsoft.Win32;
using fastJSON;
using Path = System.IO.Path;
using join = System.IO.Path;
using HorizontalAlignment = System.Windows.HorizontalAlignment;

namespace ns_wt20
   {
   /// <summary>
   /// Interaktionslogik für sub_vorgang.xaml
   /// </summary>
   public partial class sub_vorgang : UserControl, ti_transfer_data<to_vorgang> , ti_subcontrol , ns_wpf_ex.ti_radio_scope
      {
      /// <summary>
      /// Each of these three properties falls back to 0 or an empty string when no vorgang is
      /// loaded or it has no customer.
      /// </summary>
      public int id { get { return vorgang?.id ?? 0; } }
      public int KDNR { get { return vorgang?.kunde_obj?.KDNR ?? 0; } }
      public string name { get { return vorgang?.name ?? ""; } }
      /// <summary>
      /// Assembles a fresh snapshot through get_data and reports its dirty flag, so the value
      /// reflects the current text boxes and tree and not just the stored working copy.
      /// </summary>
      public bool dirty { get { to_vorgang d = ts_tools.create_object<to_vorgang>();get_data( ref d );return d.dirty ; } }

      /// <summary>
      /// The working copy, replaced by a clone on every set_data and on every get_data into it from
      /// do_vorgang_save.
      /// </summary>
      public to_vorgang vorgang = null;
      /// <summary>
      /// The baseline for the diff button: taken on the first set_data and retaken after each
      /// successful save, so it stays null until data has been set.
      /// </summary>
      to_vorgang vorgang_bak = null;
      /// <summary>
      /// Holds the dock layout and the list of open position windows; rename, edit and move
      /// handling dereference it, so it must be assigned before the tree is used.
      /// </summary>
      public to_vorgang_info vorgang_info = null;

      public sub_vorgang
         (
         )
         {
         InitializeComponent();

         // In the designer the tree callbacks and drag-and-drop managers are not wired, so only
         // the XAML is shown.
         if ( System.ComponentModel.DesignerProperties.GetIsInDesignMode( this ) )
            return;
         

         trv.allow_del_selected = true;
         trv.allow_rename_selected = true;

         // Inline rename starts from the position's own name, not from the header text.
         trv.f_rename_text = ( t , i ) => ( (to_position_base)i.Tag ).name;
         trv.f_rename_done = trv_rename_text;
         trv.f_query_del_selected = trv_query_del_selected;
         trv.f_edit_selected = edit_position;
         trv.f_clone_item = ts_position.clone_tvi;

         // The provider and the consumer share the "Positionen" format, so drops accept tree items
         // dragged from other position trees, while files arrive through the separate file
         // consumer below.
         trv.DataFormat = "Positionen";
         var file_drop_consumer = new FileDropConsumer( new string[] { "FileDrop" , "FileNameW" } )
            {
            f_create_file_drop_tvi = this.create_file_drop_tvi
            };
         var trv_data_provider = new TreeViewDataProvider<ItemsControl , TreeViewItem>( "Positionen" );
         var trv_data_consumer = new TreeViewDataConsumer<ItemsControl , TreeViewItem>( new string[] { "Positionen" } )
            {
            f_clone_item = ts_position.clone_tvi,
            f_move_item = do_move_item,
            };
            var s1 = new DragManager( trv , trv_data_provider );
         var s2 = new DropManager( trv , trv_data_consumer , file_drop_consumer );

         // Applies the menu and button visibility settings once on construction; callers can run
         // update again after the settings change.
         update();
         }

      public void update()
         {
         mnu.Visibility = ts_wt_main.settings.show_menu ? Visibility.Visible : Visibility.Collapsed;
         btn.Visibility = ts_wt_main.settings.show_btn ? Visibility.Visible : Visibility.Collapsed;
         }

      /// <summary>
      /// Turns a dropped file into a file position and a tree item filled from it; the caller
      /// places the returned item.
      /// </summary>
      public TreeViewItem create_file_drop_tvi( string filename )
         {
         to_position_file posf = new to_position_file();
         posf.init( filename);
         TreeViewItem tvi = new TreeViewItem();
         posf.fill_tvi( tvi );
         return tvi;
         }

      /// <summary>
      /// Moving within the same control is always allowed. Moving to another control is refused
      /// while the position is open in an editor window, so that window's position stays inside
      /// this vorgang.
      /// </summary>
      public bool do_move_item( ItemsControl src , ItemsControl tgt , TreeViewItem item , bool drop )
         {
         if ( src == tgt )
            return true;

         to_position_info windowed_position = find_open_position( item );
         if ( windowed_position != null )
            return false;

         return true;
         }

      public bool trv_query_del_selected( TreeView t , TreeViewItem i )
         {
         // Returns true only when the user confirms with OK; any other answer keeps the item.
         return ts_ui_tools.msg_box( "Position '" + i.Header.ToString() + "' löschen?" , "Sicherheitsabfrage" , "Oc?" ) == ModalResult._1_OK;
         }

      /// <summary>
      /// Renames the position model first and refreshes the tree item from it, then retitles every
      /// open window showing this position.
      /// </summary>
      public void trv_rename_text( TreeView t , TreeViewItem i , string s )
         {
         to_position_base t_old = (to_position_base)i.Tag;
         t_old.name = s;
         t_old.fill_tvi( i );

         var new_title = pos_title( t_old );

         // fixup windows?
         foreach ( var p in vorgang_info.l_position_info )
            {
            var pos = p.position ;
            if ( pos == t_old)
               {
               p.layout.Title = new_title;
               }
            }
         }

      /// <summary>
      /// For example, name "Halle 3" and position "WT 1" give "Halle 3: WT 1"; the unsaved text of
      /// the name box is used, not the stored vorgang name.
      /// </summary>
      public string pos_title( to_position_base p )
         {
         return edt_name.Text + ": " + p.name;
         }
      /// <summary>
      /// Matches by comparing each open window's position with the item's Tag and returns the first
      /// hit, or null when the position is not open.
      /// </summary>
      public to_position_info find_open_position( TreeViewItem item )
         {
         to_position_base pos = item.Tag as to_position_base;

         foreach ( var p in vorgang_info.l_position_info )
            {
            var ppos = p.position;
            if ( ppos == pos )
               {
               return p;
               }
            }
         return null;
         }
      /// <summary>
      /// An already open position only gets its window activated; otherwise the position receives
      /// this vorgang_info before edit so the new window can register itself there.
      /// </summary>
      public void edit_position( TreeView tree , TreeViewItem item )
         {
         var o = find_open_position( item );
         if ( o != null )
            {
            o.layout.IsActive = true;
            ts_wt_main.focus_changed();
            return;
            }

         to_position_base pos = item.Tag as to_position_base;

         pos.vorgang_info = vorgang_info;
         pos.edit( pos_title( pos ) );
         ts_wt_main.focus_changed();
         }

      /// <summary>
      /// Depth-first, parent before children. Entries that are not TreeViewItems are skipped
      /// together with anything below them.
      /// </summary>
      public static void step_trv_items( ItemCollection c , Action< TreeViewItem > f )
         {
         foreach ( var o in c )
            {
            TreeViewItem item = o as TreeViewItem;
            if ( item != null )
               {
               f( item );
               step_trv_items( item.Items , f );
               }
            }
         }
      public static void step_trv( TreeView trv , Action<TreeViewItem> f )
         {
         step_trv_items( trv.Items , f );
         }


      /// <summary>
      /// Besides the header, retitles windows through the position's own vorgang_info, which
      /// edit_position sets. The title name comes from get_data, which takes it from the name box,
      /// so it matches pos_title.
      /// </summary>
      public void refresh_pos_title( to_position_base p )
         {
         step_trv( trv , item =>
            {
            to_position_base pos = (to_position_base)item.Tag;
            if ( pos == p )
               {
               item.Header = pos.name;

               foreach ( var vi in pos.vorgang_info.l_position_info )
                  {
                  if ( vi.position == pos )
                     {
                     object i = vi.i_sub.self;
                     to_vorgang v = ts_tools.create_object<to_vorgang>();
                     this.get_data( ref v );
                     vi.layout.Title = v.name +": " + pos.name;
                     }
                  }
               }
            } );
         }
      /// <summary>
      /// Refills every item from its position, so headers and icons follow changed position data.
      /// </summary>
      public void fixup_trv_bmp()
         {
         step_trv( trv , item =>
            {
            to_position_base pos = (to_position_base)item.Tag;
            pos.fill_tvi( item );
            } );
         }

      /// <summary>
      /// The walk does not stop early, so if a position appears under several items the last one in
      /// depth-first order is returned; null when absent.
      /// </summary>
      public TreeViewItem find_trv( to_position_base p )
         {
         TreeViewItem it = null;

         step_trv( trv , item =>
            {
            if ( item.Tag == p )
               it = item;
            } );
         return it;
         }


      /// <summary>
      /// Moves o's item to just before n's item in n's parent list. Unlinking first keeps the index
      /// right: [o, a, n] becomes [a, n], n is at 1, and inserting there gives [a, o, n]. Nothing
      /// happens unless both items are found.
      /// </summary>
      public void fixup_trv_pos( to_position_base o , to_position_base n )
         {
         var item_o = find_trv( o );
         var item_n = find_trv( n );
         if ( item_o != null && item_n != null )
            {
            // remove item_o
            trv.unlink_tvi( item_o );

            // insert item_o at position of item_n
            var l = trv.owning_collection( item_n );
            l.Insert( l.IndexOf( item_n ) , item_o );

            item_n.IsSelected = true;
            item_n.BringIntoView();
            }
         }
      /// <summary>
      /// Without a target the tree decides placement through add_to_tgt; with a target the item is
      /// appended as its last child.
      /// </summary>
      public void add_pos( to_position_base f , TreeViewItem tgt = null )
         {
         TreeViewItem item = new TreeViewItem();
         f.fill_tvi( item );
         if ( tgt == null )
            trv.add_to_tgt( item , true );
         else 
            tgt.Items.Add( item );
         }

      /// <summary>
      /// Starts inline rename on the tree's selected item right after adding.
      /// </summary>
      public void add_pos_rename( to_position_base f )
         {
         add_pos( f );
         trv.rename_selected();
         }

      private void mnue_new_meta( object sender , RoutedEventArgs e )
         {
         // The shared static counter is bumped before use, so each new position of any kind gets
         // the next number: with the counter at 4, this one is named "5".
         ts_position.static_id++;
         to_position_meta p = new to_position_meta();
         p.init( ts_position.static_id.ToString() );
         add_pos_rename( p );
         }

      /// <summary>
      /// Cancelling the dialog adds nothing; each chosen file becomes a file position without
      /// rename.
      /// </summary>
      private void mnue_new_file( object sender , RoutedEventArgs e )
         {
         OpenFileDialog ofd = new OpenFileDialog();
         if ( ofd.ShowDialog().GetValueOrDefault() )
            {
            foreach ( var f in ofd.FileNames )
               {
               to_position_file p = new to_position_file();
               p.init( f );
               add_pos( p );
               }
            }
         }

      private void mnue_new_wt( object sender , RoutedEventArgs e )
         {
         ts_position.static_id++;
         to_position_wt p = new to_position_wt();
         p.init( "Wärmetauscher " + ts_position.static_id.ToString() );
         add_pos_rename( p );
         }

      private void mnue_new_wt2( object sender , RoutedEventArgs e )
         {
         ts_position.static_id++;
         to_position_wt2 p = new to_position_wt2();
         p.init( "Wärmetauscher (TW double) " + ts_position.static_id.ToString() );
         add_pos_rename( p );
         }

      private void mnue_new_wt3( object sender , RoutedEventArgs e )
         {
         ts_position.static_id++;
         to_position_wt3 p = new to_position_wt3();
         p.init( "Wärmetauscher (TW dim) " + ts_position.static_id.ToString() );
         add_pos_rename( p );
         }

      private void mnue_new_wt4( object sender , RoutedEventArgs e )
         {
         ts_position.static_id++;
         to_position_wt4 p = new to_position_wt4();
         p.init( "Luftkühler Wasser/Sole " + ts_position.static_id.ToString() );
         add_pos_rename( p );
         }

      private void mnue_new_wt4_result( object sender , RoutedEventArgs e )
         {
         ts_position.static_id++;
         to_position_wt4_result p = new to_position_wt4_result();
         p.init( "Luftkühler Wasser/Sole (Ergebnisse)" + ts_position.static_id.ToString() );
         add_pos_rename( p );
         }

      private void mnue_new_wt5( object sender , RoutedEventArgs e )
         {
         ts_position.static_id++;
         to_position_wt5 p = new to_position_wt5();
         // The installation kind is set before init. It is the device kind when the customer's
         // GERAETE value is non-zero and the enum default otherwise, including when no customer is
         // loaded.
         p.wt5_data.geo.q_einbau = ( vorgang?.kunde_obj?.GERAETE ?? 0 ) != 0 ? tq_einbau.geraet : default( tq_einbau );
         p.init( "WT Wasser/Sole " + ts_position.static_id.ToString() );
         add_pos_rename( p );
         }

      private void mnue_new_wrg( object sender , RoutedEventArgs e )
         {
         ts_position.static_id++;
         to_position_wrg p = new to_position_wrg();
         p.init( "Wärmerückgewinnung " + ts_position.static_id.ToString() );
         add_pos_rename( p );
         }
      private void mnue_new_ta( object sender , RoutedEventArgs e )
         {
         ts_position.static_id++;
         to_position_ta p = new to_position_ta();
         p.init( "Tropfenabscheider " + ts_position.static_id.ToString() );
         add_pos_rename( p );
         }
      private void mnue_new_misc( object sender , RoutedEventArgs e )
         {
         ts_position.static_id++;
         to_position_misc p = new to_position_misc();
         p.init( "Sonstiges " + ts_position.static_id.ToString() );
         add_pos_rename( p );
         }


      private void mnue_vorgang_new( object sender , RoutedEventArgs e )
         {
         ts_wt_main.show_vorgang_new();
         }
      /// <summary>
      /// The copy is collected through signal_save, then shown in a new control. Resetting id to 0
      /// makes its first save take the insert path instead of overwriting the source record.
      /// </summary>
      private void mnue_vorgang_copy( object sender , RoutedEventArgs e )
         {
         to_vorgang org = ts_tools.create_object<to_vorgang>();
         ts_wt_main.signal_save( () => this.get_data( ref org ) );

         sub_vorgang o = ts_wt_main.show_vorgang( ts_tools.create_object<to_vorgang>() );
         org.id = 0;
         o.set_data( org );
         }
      public void mnue_vorgang_save( object sender , RoutedEventArgs e )
         {
         ts_wt_main.signal_save( () => do_vorgang_save() );
         }


      /// <summary>
      /// Collects the edits into the working copy first. id 0 means a new record and is inserted;
      /// otherwise an update is tried, and if that throws the record is inserted as a new entry
      /// after a message.
      /// </summary>
      void do_vorgang_save()
         {
         this.get_data( ref vorgang );

         try
            {
            if ( vorgang.id == 0 )
               {
               vorgang.insert( ts_matdb.connection );
               }
            else
               {
               //catch exception
               try
                  {
                  vorgang.update( ts_matdb.connection );
                  }
               catch ( Exception z )
                  {
                  ts_ui_tools.exception_box( z , "Aktualisierung fehlgeschlagen, deshalb Neueintrag" );
                  vorgang.insert( ts_matdb.connection );
                  }
               }
            }
         catch ( Exception z )
            {
            ts_ui_tools.exception_box( z , "Neueintrag fehlgeschlagen" );
            return;
            }


         // The baseline is retaken only after a successful write, so the diff button then compares
         // against the saved state.
         vorgang.dirty = false;
         vorgang_bak = vorgang.clone() ;
         vorgang_bak.dirty = false;
         ts_wt_main.refresh_vorgang( vorgang );
         }

      /// <summary>
      /// The edits are collected even when the prompt is cancelled. Only OK renames the vorgang,
      /// updates the name box and inserts it as a new record inside a second signal_save.
      /// </summary>
      void mnue_vorgang_save_new( object sender , RoutedEventArgs e )
         {
         ts_wt_main.signal_save( () => this.get_data( ref vorgang ) );
         string new_name = vorgang.name;
         if ( ts_wpf_tools.prompt( ref new_name , "Vorgang sichern unter" , "Neuer Name" , false , null ) == ModalResult._1_OK )
            {
            vorgang.name = new_name;
            edt_name.Text = new_name;

            ts_wt_main.signal_save( () =>
               {
               vorgang.insert( ts_matdb.connection );
               vorgang.dirty = false;
               vorgang_bak = vorgang.clone() ;
               vorgang_bak.dirty = false;
               ts_wt_main.refresh_vorgang( vorgang );
               } );
            }
         }

      void mnue_vorgang_print( object sender , RoutedEventArgs e )
         {
         // Printing needs vorgang_info; without it the command does nothing.
         var vi = vorgang_info;
         if ( vi != null )
            ts_wt_main.do_preprint( vi );

         }

      private void mnue_login( object sender , RoutedEventArgs e )
         {
         frm_login.change_sabe( true );
         ts_wt_main.set_login_filter();
         }

      private void mnue_hx_diagram( object sender , RoutedEventArgs e )
         {
         create_hx_diagram();
         }

      private void mnue_test_contour( object sender , RoutedEventArgs e )
         {
         new frm_contour().ShowModal();
         }
      /// <summary>
      /// Builds a free-standing window with a logo row and a docking manager, then creates six
      /// docked panels of different kinds through ts_wt_main.create_sub.
      /// </summary>
      private void mnue_test( object sender , RoutedEventArgs e )
         {
         WindowEx w = new WindowEx();
         w.Width = 800;
         w.Height = 400;

         w.PersistentNamePrefix = "dock";
         w.LocationPersistent = true;

         var grid_top = new Grid();
         ts_wpf_tools.AddCol_Star( grid_top );
         ts_wpf_tools.AddRow_Auto( grid_top );
         ts_wpf_tools.AddRow_Star( grid_top );
         w.Content = grid_top;

         var img = ns_tools.ts_ui_tools.Bitmap2Image( ns_wt20.Properties.Resources.belredex_schriftzug );
         img.MaxHeight = 30;
         img.HorizontalAlignment = HorizontalAlignment.Right;
         grid_top.Children.Add( img );


         var grid = new Grid();
         grid_top.Children.Add( grid );
         Grid.SetRow( grid , 1 );
         Xceed.Wpf.AvalonDock.DockingManager manager = new Xceed.Wpf.AvalonDock.DockingManager();
         // NaN height lets the docking manager size itself from its container.
         manager.Height = Double.NaN;
         grid.Children.Add( manager );


         var l_root = new Xceed.Wpf.AvalonDock.Layout.LayoutRoot();
         manager.Layout = l_root;
         var r_root_panel = new Xceed.Wpf.AvalonDock.Layout.LayoutPanel();
         l_root.RootPanel = r_root_panel ;
         var anchorable_pane = new Xceed.Wpf.AvalonDock.Layout.LayoutAnchorablePane();
         r_root_panel.Children.Add( anchorable_pane );

         for ( int i = 0 ; i < 6 ; i++ )
            {
            object o;
            switch ( i )
               {
               case 0:
                  var db = new frm_contour();
                  // The form's content is detached before closing, because a WPF element can have
                  // only one parent and is reused here as panel content.
                  o = db.Content;
                  db.Content = null;
                  db.Close();
                  break;

               case 1:
                  o = new sub_vorgang_select();
                  break;

               case 2:
                  o = ts_tools.create_object< sub_vorgang >();
                  break;

               default:
                  var ogrid = new Grid();
                  o = ogrid;
                  ogrid.Children.Add( new ButtonEx() { Content = "LAP " + i.ToString() } );
                  break;
               }

            var l = ts_wt_main.create_sub( "" , "" , o , ts_wt_main.settings.sub_as_float , tq_dock.right );
            l.Title = "bla";
            }

         w.Show();
         }
      

      private void mnue_pos_rename( object sender , RoutedEventArgs e )
         {
         trv.rename_selected();
         }
      private void mnue_pos_edit( object sender , RoutedEventArgs e )
         {
         var item = trv.SelectedItem as TreeViewItem;
         if ( item == null )
            return;
         edit_position( trv , item );
         }

      /// <summary>
      /// Serialises the selected position as indented JSON to the clipboard. No selection, no
      /// dictionary or empty JSON each stop silently, and only the clipboard result is reported.
      /// </summary>
      private void mnue_pos_export( object sender , RoutedEventArgs e )
         {
         var item = trv.SelectedItem as TreeViewItem;
         to_position_base pos = item?.Tag as to_position_base ;
         if ( pos == null )
            return;

         var dict = pos.as_dict();
         if ( dict == null )
            return;

         var json = JSON.ToNiceJSON( dict );
         if ( string.IsNullOrEmpty( json ) )
            return;

         if ( ts_ui_tools.set_clipboard_text( json ) )
            ts_ui_tools.msg_box( "Die Position wurde als JSON in der Zwischenablage abgelegt." , "" , "O*" );
         else
            ts_ui_tools.msg_box( "Fehler mit Zwischenablage" );
         }

      private void mnue_pos_del( object sender , RoutedEventArgs e )
         {
         trv.del_selected();
         }

      private void mnue_pos_copy( object sender , RoutedEventArgs e )
         {
         trv.copy2clip();
         }

      private void mnue_pos_paste( object sender , RoutedEventArgs e )
         {
         trv.paste_clip();
         }

      private void mnue_force_printvar( object sender , RoutedEventArgs e )
         {
         // Builds a print document for the current vorgang_info with all four options switched on.
         to_print_doc doc = new to_print_doc( vorgang_info , new to_print_opt() { prices = true , discount = true , techno = true , wrg_schema = true } , true );
         }
      private void mnue_show_printvar( object sender , RoutedEventArgs e )
         {
         // Lists every known print text variable, one per line.
         var l = ts_wt_main.textvars.as_list();
         var s = string.Join( "\r\n" , l );
         ts_ui_tools.msg_box( s , "Druckvariablen" , "O*" );
         }

      private void mnue_show_invalid_printvar( object sender , RoutedEventArgs e )
         {
         // Lists the print variables recorded as not found, one per line.
         var l = ts_wt_main.textvars.l_not_found.ToList();
         var s = string.Join( "\r\n" , l );
         ts_ui_tools.msg_box( s , "Nicht zugewiesene Druckvariablen" , "O*" );
         }

      /// <summary>
      /// The dialog edits a snapshot. Only OK writes it back through set_data, which rebuilds the
      /// tree and replaces the working copy but keeps the existing baseline.
      /// </summary>
      private void btn_edit_Click( object sender , RoutedEventArgs e )
         {
         frm_vorgang_details frm = new frm_vorgang_details();
         to_vorgang d = ts_tools.create_object<to_vorgang>();
         ts_wt_main.signal_save( () => this.get_data( ref d ) );
         frm.Title = "Vorgang " + d.name;
         frm.set_data( d );
         frm.ShowModal();
         if ( frm.ModalResult == ModalResult._1_OK )
            {
            frm.get_data( ref d );
            this.set_data( d );
            }
         }

      private void edt_name_TextChanged( object sender , TextChangedEventArgs e )
         {
         refresh_title();
         }

      /// <summary>
      /// A blank or whitespace name gives the dock title "Vorgang"; without a layout nothing
      /// changes.
      /// </summary>
      void refresh_title()
         {
         if ( vorgang_info?.layout != null )
            {
            var the_name = edt_name?.Text;
            vorgang_info.layout.Title = string.IsNullOrWhiteSpace( the_name ) ? "Vorgang" : the_name;
            }
         }

      /// <summary>
      /// Opens a plot of absolute humidity in g/kg over temperature from -18 to 40 °C. Pressure is
      /// held at standard pressure (lo equals hi), and relative humidity runs from 0 to 100 % in 11
      /// steps.
      /// </summary>
      public void create_hx_diagram
         (
         )
         {
         to_fn_graph_desc d = new to_fn_graph_desc();
         d.title = "HX_Diagramm";
         d.res_dim = "g/kg";
         d.fn = ts_mat_functions.f_absfeuchte;

         d.l_par = new List<to_fn_par_desc>()
                    {
                    new to_fn_par_desc( "°C"  ) { name = "Temperatur" , lo = -18 , hi = 40 } ,
                    new to_fn_par_desc( "hPa" ) { name = "Druck" , lo  = Dim_tools.dim2r( ts_tools.standard_druck/ Dim.hPa ) , hi  = Dim_tools.dim2r( ts_tools.standard_druck/ Dim.hPa ) , single = true },
                    new to_fn_par_desc( "%"   ) { name = "rel. Feuchte" , lo = 0 , hi = 100 , steps = 11 , visible = false },
                    };
         to_fn_drawer drawer = new to_fn_drawer();
         drawer.show_refresh = true;
         drawer.show_select = true;
         drawer.do_swap = true;

         drawer.f_plot_extra = ( plot , model ) =>
            {
            };

         drawer.create_plot_dialog( d );
         }
      /// <summary>
      /// Returns positions in depth-first order, parents before children, without the nesting.
      /// </summary>
      public static List<to_vorgang_position_> get_tree_flat( ItemCollection l_tv )
         {
         List<to_vorgang_position_> l_res = new List<to_vorgang_position_>();
         add_tree_flat( l_res , l_tv );
         return l_res;
         }

      /// <summary>
      /// Every entry must be a TreeViewItem whose Tag is a position, since both hard casts throw
      /// otherwise; a null collection adds nothing.
      /// </summary>
      public static void add_tree_flat( List<to_vorgang_position_> l_res , ItemCollection l_tv )
         {
         if ( l_tv != null )
            foreach ( var o in l_tv )
               {
               var tvi = (TreeViewItem)o;
               var p = (to_position_base)tvi.Tag;

               l_res.Add( p );

               add_tree_flat( l_res , tvi.Items );
               }
         }
      /// <summary>
      /// Mirrors the tree's nesting and keeps both the item and its position. The positions are the
      /// Tag objects themselves, so the result shares them with the tree.
      /// </summary>
      public static List<tle_pos_tree> get_tree( ItemCollection l_tv )
         {
         List<tle_pos_tree> l_res = new List<tle_pos_tree>();
         if ( l_tv != null )
            foreach ( var o in l_tv )
               {
               var tvi = (TreeViewItem)o;
               var p = (to_position_base)tvi.Tag;
               tle_pos_tree pt = new tle_pos_tree();
               pt.item = tvi;
               pt.pos = p;
               pt.l_kids = get_tree( tvi.Items );

               l_res.Add( pt );
               }
         return l_res;
         }

      /// <summary>
      /// Inverse of get_tree: creates fresh items filled from each position and appends them in
      /// list order, recursing into the children.
      /// </summary>
      public void put_tree( ItemCollection l_tv , List<tle_pos_tree> l )
         {
         if ( l != null )
            foreach ( var pt in l )
               {
               var tvi = new TreeViewItem();

               var p = pt.pos as to_position_base;
               p.fill_tvi( tvi );
               l_tv.Add( tvi );

               put_tree( tvi.Items , pt.l_kids );
               }
         }
      /// <summary>
      /// With a loaded vorgang the caller's object is replaced by a clone of the working copy, so
      /// its previous content is dropped. Without one the caller's object is filled in place. The
      /// customer field is never read back from the form.
      /// </summary>
      public void get_data( ref to_vorgang data )
         {
         if ( vorgang != null )
            {
            data = vorgang.Clone() as to_vorgang ;
            }

         data.name = edt_name.Text;
         data.kundenprojekt = edt_proj.Text;

         var l = get_tree( trv.Items );
         data.pos_tree = l;
         }

      public void set_data( to_vorgang data )
         {
         // Only the first call loads lazy data and sets the baseline; later calls change the
         // working copy and the form but not the diff baseline.
         if ( vorgang_bak == null )
            {
            data.load_lazy();
            vorgang_bak = data.Clone() as to_vorgang;
            }

         vorgang = data.Clone() as to_vorgang;

         edt_name.Text = data.name;
         edt_proj.Text = data.kundenprojekt;
         edt_kunde.Text = data.kunde_obj?.NAME ?? "";

         var l_tv = data.pos_tree;

         // The tree is cleared before rebuilding, so set_data always replaces the positions and
         // never merges them.
         trv.Items.Clear();
         put_tree( trv.Items , l_tv );
         }

      /// <summary>
      /// Exercises long-text storage: "0 1 … 999 " is 3890 characters and is written under "0". The
      /// loop then appends the same numbers again, so "1" gets 7780 characters; "0" is read back
      /// and deleted.
      /// </summary>
      private void btn_test_Click( object sender , RoutedEventArgs e )
         {
         var p = to_test_fragment.static_prop;
         p.create_dbt( ts_matdb.connection );
         string s = "";
         for ( int i = 0 ; i < 1000 ; i++ )
            s += i.ToString() + " ";

         p.write_long( ts_matdb.connection , 42 , "0" , s );

         for ( int i = 0 ; i < 1000 ; i++ )
            s += i.ToString() + " ";

         p.write_long( ts_matdb.connection , 42 , "1" , s );

         var s2 = p.read_long( ts_matdb.connection , 42 , "0" );


         p.delete_long( ts_matdb.connection , 42 , "0" );
         }
      #region ti_subcontrol Members
      public Control self
         {
         get { return this; }
         }

      /// <summary>
      /// Activity handling is delegated to the standard handler in ts_wt_main.
      /// </summary>
      public void set_activity_state( tq_activity_state state )
         {
         ts_wt_main.set_std_activity_state( this , state );
         }

      #endregion

      private void btn_save_as_Click( object sender , RoutedEventArgs e )
         {
         mnue_vorgang_save_new( sender, e );
         }

      private void btn_save_Click( object sender , RoutedEventArgs e )
         {
         mnue_vorgang_save( sender , e );
         }

      /// <summary>
      /// Lists the key-wise differences between the baseline and a fresh snapshot, sorted. It needs
      /// set_data to have run once so the baseline exists.
      /// </summary>
      private void btn_diff_Click( object sender , RoutedEventArgs e )
         {
         var d1 = vorgang_bak.as_dict();

         to_vorgang vo = ts_tools.create_object<to_vorgang>();
         get_data( ref vo );
         var d2 = vo.as_dict();

         var l_diff = ts_wt_main.diff_dict( "" , d1 , d2 );
         l_diff.Sort();

         ts_ui_tools.msg_box( string.Join( "\r\n" , l_diff ) );
         }

      /// <summary>
      /// Shows the current state, with unsaved edits, as a dictionary view.
      /// </summary>
      private void btn_contents_Click( object sender , RoutedEventArgs e )
         {
         to_vorgang vo = ts_tools.create_object<to_vorgang>();
         get_data( ref vo );
         var d = vo.as_dict();
         ts_wt_main.show_json( d ); 
         }

      /// <summary>
      /// Focus my components if the main window focus changes
      /// </summary>
      public void focus_me
         (
         object sender ,
         RoutedEventArgs e
         )
         {
         // Focus is only moved when no child already has keyboard focus, so a focused field keeps
         // it.
         if ( !IsKeyboardFocusWithin )
            ts_wpf_tools.focus_first_within( this ); ;
         }

      /// <summary>
      /// Adds a cloned copy of the selected position for editing; the original item and position
      /// stay unchanged.
      /// </summary>
      private void mnue_pos_clone_edit( object sender , RoutedEventArgs e )
         {
         var tvi = trv.SelectedItem as TreeViewItem;
         if ( tvi == null )
            return;

         TreeViewItem tvi_clone = new TreeViewItem();
         var pos = (to_position_base)tvi.Tag;
         var pos_clone = pos.clone_for_edit();
         pos_clone.fill_tvi( tvi_clone );

         trv.add_to_tgt( tvi_clone , false );
         }
      }
   }
