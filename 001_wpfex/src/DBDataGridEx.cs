/*
 * Shows the records of one database table in a grid and lets the user edit, delete and search them
 * as they type. assign_dbt turns the table description into column headers, each with a
 * value-to-text function picked by field type. It then creates the reader that feeds the base
 * grid, and set_filter later narrows that reader with an SQL condition. Typed characters,
 * Backspace, Escape, Ctrl+F and an attached TextBox all change search_string. Its setter either
 * builds a contains-filter on the sort column or restores the plain filter, then restarts the
 * proxy cache. Double-click opens the caller's editor; saves, inserts and deletes set dirty.
 */
using Microsoft.Win32;
using ns_wpf_ex.Properties;
using ns_tools;
using ns_wpf_ex;
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;
using System.Reflection;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace ns_wpf_ex
    {
    public class DBDataGridEx:VDataGridEx
        {
        public const string rcs_info="$URL: https://203.0.113.21:3793/svn/repo/trunk/wpf_ex/DBDataGridEx.cs $$Revision: 3535 $$Date: 2021-10-18 11:28:53 +0200 (Mo, 18 Okt 2021) $$Author: mmuster $$Id: DBDataGridEx.cs 3535 2021-10-18 09:28:53Z mmuster $";

        /// <summary>
        /// Current search text; always written through the search_string property so that the
        /// change check and notification run.
        /// </summary>
        protected string _search_string="";

        /// <summary>
        /// Optional list of field names that picks and orders the columns; when null or empty,
        /// assign_dbt uses every field of the table.
        /// </summary>
        public List<string> l_columns { get; set; }

        /// <summary>
        /// Editor callback: receives the record and true for an existing row, false for a new one.
        /// ModalResult.Yes leads to an update and Save to an insert.
        /// </summary>
        public Func<to_db_,bool,ModalResult> f_edit_item = null;
        /// <summary>
        /// Confirmation callback for deletion; while it is null, allow_del never deletes. query_del
        /// below has the matching signature.
        /// </summary>
        public Func<VDataGridEx,to_db_,bool> f_query_del = null;
        public Action<string> f_signal_search_string = null;

        /// <summary>
        /// Typed reference to the reader that is also handed to the base grid's database, kept so
        /// its filter can be changed.
        /// </summary>
        private to_db_reader<to_db_> my_database;

        /// <summary>
        /// Per-field text converters, keyed by field name. An entry added before assign_dbt is
        /// kept, because add_field only fills missing keys.
        /// </summary>
        public Dictionary<string,Func<object,string>> lf_obj2s=new Dictionary<string,Func<object,string>>();

        public to_db_prop c_dbt { get; protected set; }
        public OdbcConnection connection { get; protected set; }
        /// <summary>
        /// Set by edits, inserts and deletes and never cleared here, so callers can tell that the
        /// table changed.
        /// </summary>
        public bool dirty=false;

        /// <summary>
        /// The caller's filter is kept apart from the search condition so that clearing the search
        /// can fall back to it alone.
        /// </summary>
        private string public_filter="";
        private string search_filter="";
        /// <summary>
        /// Custom headers from add_user_field, keyed by field name; add_field looks here first, so
        /// entries must exist before assign_dbt.
        /// </summary>
        public Dictionary<string,to_db_grid_header> l_user_field=new Dictionary<string,to_db_grid_header>();

        public static int max_cell_string_len=30;

        //--------------------------------------
        public DBDataGridEx()
            {
            // Points the base grid's delete hook at allow_del, so deletion runs through the
            // confirmation callback below.
            f_allow_del=allow_del;
            }

        //-----------------------
        public void assign_dbt(OdbcConnection connection,to_db_prop c_dbt)
            {
            this.c_dbt=c_dbt;
            this.connection=connection;
            // Replaces earlier headers, so calling it again rebuilds the columns from scratch.
            l_header=new List<to_db_grid_header>();
            if (l_columns!=null && l_columns.Count>0)
                {
                foreach (string field_name in l_columns)
                    {
                    add_field(c_dbt,field_name);
                    }
                }
            else
                {
                foreach (string field_name in c_dbt.a_field)
                    {
                    add_field(c_dbt,field_name);
                    }
                }

            my_database=new to_db_reader<to_db_>(connection,c_dbt);
            // Starts unfiltered; set_filter is the only place that narrows the reader afterwards.
            my_database.filter="";
            database=my_database;
            }

        //-----------------------
        public void set_filter(string filter,string _search_filter="")
            {
            public_filter=filter;
            search_filter=_search_filter;
            // Both parts are joined with sql_and, so a search only narrows the caller's filter.
            // Either part may be empty.
            my_database.filter=ts_db_tools.sql_and(filter,_search_filter);
            }
        //-----------------------
        public void set_sort(string col_name)
            {
            int index=0;
            foreach (DataGridColumn col in Columns)
                {
                if (col is DataGridTextColumnEx)
                    {
                    DataGridTextColumnEx txt_col=col as DataGridTextColumnEx;
                    if (txt_col.Tag as string==col_name)
                        {
                        SortColumn(this,index);
                        break;
                        }
                    }

                // The index counts every column, not only text columns, so it stays equal to the
                // position in Columns that SortColumn expects.
                index=index+1;
                }
            }

        //--------------------------------------------------------------------------------------
        public static void SortColumn(DataGrid dataGrid, int columnIndex)
            {
            // DataGrid has no public sort-by-column call, so its non-public PerformSort is looked
            // up by reflection. If the lookup fails, the method returns without sorting.
            MethodInfo m = typeof(DataGrid).GetMethod("PerformSort", BindingFlags.Instance | BindingFlags.NonPublic);
            if (m==null)
                return;
            m.Invoke(dataGrid,new object[] { dataGrid.Columns[columnIndex] });
            }

        //-----------------------
        public static bool query_del(VDataGridEx grd,to_db_ item)
            {
            // Asks in German whether to delete the entry named by standard_name; only a Yes answer
            // returns true.
            return ts_ui_tools.msg_box("Eintrag '"+item.standard_name+"' löschen?","Frage","Oc")==ModalResult.Yes;
            }

        //-----------------------
        public bool allow_del(VDataGridEx grd,tle_db_cache le)
            {
            if (f_query_del==null)
                return false;
            to_db_prop prop=this.c_dbt;
            if (prop==null)
                return false;
            to_db_ item=le.obj as to_db_;
            if (item!=null)
                if (f_query_del(this,item))
                    {
                    prop.delete_rec(this.connection,item.id);
                    dirty=true;
                    return true;
                    }

            return false;
            }

        //--------------------
        public void edit_selected()
            {
            object o=SelectedItem;
            // A selection that is not a tle_db_cache gives null, which makes edit_record create a
            // new record.
            tle_db_cache le=o as tle_db_cache;
            edit_record(le);
            }

        //-----------------------
        public void edit_record(tle_db_cache le=null)
            {
            if (f_edit_item==null)
                return;

            to_db_prop prop=this.c_dbt;
            if (prop==null)
                return;

            to_db_ item=null;
            bool is_old=true;
            if (le!=null)
                {
                item=le.obj as to_db_;
                if (item!=null)
                    {
                    // Reloads by id so the editor sees the current database state and stores it
                    // back into the row. If the reload returns null, the code falls through to a
                    // new record.
                    item=prop.get_rec(connection,item.id);
                    if (item!=null)
                        le.obj=item;
                    }
                }

            if (item==null)
                {
                item=prop.create_dbt_object();
                is_old=false;
                }

            ModalResult dr=f_edit_item(item,is_old);
            bool is_changed=false;
            // Only Yes (update) and Save (insert) write to the database; any other result leaves
            // it unchanged.
            switch (dr)
                {
                case ModalResult.Yes:
                    item.update(connection);
                    is_changed=true;
                    break;
                case ModalResult.Save:
                    item.insert(connection);
                    is_changed=true;
                    break;
                }

            if (is_changed)
                scroll(tq_scroll_mode.start,true);

            // OR keeps a dirty flag from earlier changes even when this edit was cancelled.
            dirty|=is_changed;
            }

        //--------------------
        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
            {
            base.OnPreviewMouseDoubleClick(e);
            if (!e.Handled)
                {
                // Marked handled before editing so that later handlers do not act on the same
                // double-click.
                e.Handled=true;

                edit_selected();
                }
            }

        //-----------------------
        private static string cvt_string(object obj)
            {
            if (obj==null)
                return "";

            return obj.ToString();
            }

        //-----------------------
        public static Func<Dim,double> as_dim(string tgt_dim)
            {
            switch (tgt_dim)
                {
                case "":
                    return (Dim x) => (x is null) ? 0d : Dim_tools.dim2r(x);

                case "%":
                    return (Dim x) => (x is null) ? 0d : Dim_tools.dim2r(x*100d);

                case "°C":
                    return (Dim x) => (x is null) ? 0d : Dim_tools.as_celsius(x);

                case "°F":
                    return (Dim x) => (x is null) ? 0d : Dim_tools.as_fahrenheit(x);

                default:
                    Dim tgt=to_calc.s2rx(tgt_dim);
                    return (Dim x) => (x is null) ? 0d : Dim_tools.dim2r(x/tgt);
                }
            }

        //-----------------------
        private void add_field(to_db_prop c_dbt,string fd)
            {
            if (l_user_field.ContainsKey(fd))
                {
                l_header.Add(l_user_field[fd]);
                return;
                }

            if (c_dbt.get_fd_is_function(fd))
                return;

            HorizontalAlignment align=HorizontalAlignment.Left;

            Func<object,string> f_obj2s=cvt_string;
            bool ellipsis=false;
            string head_name=c_dbt.get_fd_head(fd).no_hotkeys();

            string format=c_dbt.get_fd_format(fd);
            // An empty format becomes "G", the general numeric format.
            if (format=="")
                format="G";

            if (c_dbt.get_fd_is_bool(fd))
                {
                string f=c_dbt.get_print_bool(fd,false);
                string t=c_dbt.get_print_bool(fd,true);
                // The true and false texts are fetched once here, so the converter does no lookup
                // per cell.
                f_obj2s=(x) => ((bool)x) ? t : f;
                align=HorizontalAlignment.Center;
                }
            else if (c_dbt.get_fd_is_real(fd))
                {
                string dim=c_dbt.get_fd_dim(fd);
                switch (dim)
                    {
                    case "":
                    case "float":
                    case "double":
                        f_obj2s=(x) => ts_tools.format_print_number(x,format);
                        break;

                    default:
                        // A unit other than float or double is shown in the header, and the stored
                        // double is converted to a Dim in that unit.
                        head_name=head_name+" ["+dim.pretty_dimension()+"]";
                        var f_as_dim=as_dim(dim);

                        f_obj2s=(x) => (f_as_dim((Dim)(double)x)).format_print(format);
                        break;
                    }

                align=HorizontalAlignment.Right;
                }
            else if (c_dbt.get_fd_is_integer(fd))
                {
                if (c_dbt.exists_fd(fd,"enum"))
                    {
                    var to_enum=c_dbt.as_enum(fd);

                    f_obj2s=(x) =>
                        {
                        int valu=(int)(x as IConvertible).as_signed();
                        // Known enum values show their name; unknown ones show the number. For
                        // example, 3 with no entry for 3 displays as 3.
                        return (to_enum.ContainsKey(valu)) ? to_enum[valu] : valu.format();
                        };
                    }
                else
                    {
                    f_obj2s=(x) => ts_tools.format_print_number(x,format);
                    align=HorizontalAlignment.Right;
                    }
                }
            else if (c_dbt.get_fd_is_dim(fd))
                {
                string dim=c_dbt.get_fd_dim(fd);
                head_name=head_name+" ["+dim.pretty_dimension()+"]";

                var f_as_dim=as_dim(dim);

                f_obj2s=(x) => (f_as_dim((Dim)x)).format_print(format);
                align=HorizontalAlignment.Right;
                }
            else if (c_dbt.get_fd_is_string(fd))
                {
                string style=c_dbt.get_fd_style(fd);
                if (style==""
                    || style=="string_select"
                    || c_dbt.get_fd_calculated(fd))
                    {
                    f_obj2s=cvt_string;

                    ellipsis=true;
                    }
                else if (style=="id_list")
                    {
                    f_obj2s=cvt_string;
                    ellipsis=true;
                    }
                else
                    {
                    // String fields with any other style get no column.
                    return;
                    }
                }

            if (!this.lf_obj2s.ContainsKey(fd))
                this.lf_obj2s[fd]=f_obj2s;

            var cvt=new to_value_converter();
            // The header's parameter comes from lf_obj2s, so a converter preset there replaces the
            // one chosen above.
            l_header.Add(new to_db_grid_header() { head=head_name,name=fd,converter=cvt,parameter=lf_obj2s[fd],align=align,ellipsis=ellipsis});
            }

        //------------------
        public void add_user_field(string fd,string head,Func<object,string> f_cvt,HorizontalAlignment align=HorizontalAlignment.Left,bool ellipsis=false)
            {
            var cvt=new to_value_converter();
            var hd=new to_db_grid_header() { head=head,name="",converter=cvt,parameter=f_cvt,align=align,ellipsis=ellipsis};

            this.l_user_field.Add(fd,hd);
            }

        //-----------------------
        public string search_string
            {
            get=>_search_string;

            set
                {
                // The equality check ends the loop that f_signal_search_string starts by writing
                // into a linked TextBox, whose TextChanged sets the same value again.
                if (_search_string!=value)
                    {
                    _search_string=value;
                    if (f_signal_search_string!=null)
                        f_signal_search_string(_search_string);

                    if (!string.IsNullOrEmpty(_search_string))
                        internal_search(_search_string);
                    else
                        {
                        // An empty search drops the search condition. It then rebuilds the view
                        // from the first row, or from the last row when the proxy shows rows in
                        // reverse.
                        set_filter(public_filter,"");
                        proxy.clear_cache();
                        proxy.display_idx=proxy.reverse ? (proxy.nr_rows-1) : 0;
                        proxy.start_engine(new tle_db_cache(),false);
                        }
                    }
                }
            }
        //------------------
        public void attach_search_edit(TextBox edt)
            {
            edt.TextChanged+=edt_search_TextChanged;
            // Links both ways: typing in the box sets search_string, and changes made in the grid
            // are written back into the box.
            this.f_signal_search_string=(string txt) =>
                {
                edt.Text=txt;
                };
            }

        //--------------------
        private void edt_search_TextChanged(object sender,TextChangedEventArgs e)
            {
            var s=(TextBox)sender;
            search_string=s.Text;
            }

        //--------------------
        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
            {
            // Characters typed while the grid has focus extend the search text and are marked
            // handled before the base handler runs.
            search_string+=e.Text;
            e.Handled=true;

            base.OnPreviewTextInput(e);
            }

        //--------------------
        protected override void OnPreviewKeyDown(KeyEventArgs e)
            {
            base.OnPreviewKeyDown(e);

            // Only exact modifier states match, so for example Ctrl+Shift+F does nothing here.
            switch (Keyboard.Modifiers)
                {
                case ModifierKeys.None:
                    switch (e.Key)
                        {
                        case Key.Escape:
                            // Escape clears the search but leaves the key unhandled, so other
                            // handlers still see it.
                            search_string="";
                            break;

                        case Key.Back:
                            if (search_string!="")
                                {
                                // Backspace removes the last character and is only consumed while
                                // there is search text to shorten.
                                search_string=search_string.substring(0,search_string.Length-1);

                                e.Handled=true;
                                }
                            break;
                        }
                    break;

                case ModifierKeys.Control:
                    switch (e.Key)
                        {
                        case Key.F:
                            search_string="";

                            e.Handled=true;
                            break;
                        }
                    break;
                }
            }
        //-------------------------------------
        protected void internal_search(string s)
            {
            // Starts from the caller's filter alone. A search only applies when a sort column is
            // set and its field type is "string"; otherwise only this reset takes effect.
            set_filter(public_filter,"");

            tle_db_cache current=new tle_db_cache();
            if (!string.IsNullOrWhiteSpace(sort_tag))
                {
                if (c_dbt.get_fd_type_name(sort_tag)=="string")
                    {
                    bool match_by_begline;
                    if (match_by_begline=true)
                        {
                        // Each non-blank space-separated word becomes a contains-condition on the
                        // sort column, and all are ANDed. For example, "ab cd" matches rows whose
                        // column contains both "ab" and "cd".
                        string[] words=s.split(" ");
                        string[] set_and=
                              (from string sub in words
                               where !sub.IsNullOrWhiteSpace()
                               select ts_db_tools.sql_contains(("self."+sort_tag),sub)
                               ).ToArray();

                        string filter=set_and.sql_and();

                        set_filter(public_filter,filter);
                        proxy.clear_cache();
                        proxy.display_idx=proxy.reverse ? (proxy.nr_rows-1) : 0;
                        proxy.start_engine(current,false);
                        // Points the grid at the proxy's display list if it is not showing the
                        // proxy.
                        if (this.ItemsSource!=proxy)
                            this.ItemsSource=proxy.l_display;
                        }
                    }
                }
            }
        }
    }
