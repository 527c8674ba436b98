/*
 * Keeps a fixed-height window of rows (l_display) over records read page by page from a database,
 * while records already read are kept in a linked cache (l_item) whose entries carry prev and next
 * links. A display slot is either a cached entry with an owner, which the code follows through
 * those links, or a placeholder holding o_unknown for not yet loaded and o_absent for beyond the
 * data. scroll, refresh and refresh1 rebuild the window from cached links; where a gap remains
 * they point display_idx at it and start a to_dl_proxy_engine thread, which reads up to pending
 * records and reports each through signal_record, filling the slot at display_idx and appending to
 * l_item. The proxy's fields are shared with that thread and guarded by locking the proxy object.
 * Also here are a radio button that can pass focus to a target and a numeric up-down that converts
 * between raw and dimensioned values and can tint out-of-range input.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup.Localizer;
using System.Xml.Serialization;
using ns_tools;
using static ns_tools.dimensions;
using ns_wpf_ex;
using static ns_tools.ts_tools;

namespace ns_wpf_ex
{
        public class to_dl_proxy
        {
            /// <summary>
            /// Source of records; the engine calls its read method with a start object, a count, a
            /// direction, a per-record callback and the greater flag.
            /// </summary>
            public ti_read_dlist database;

            /// <summary>
            /// Marker objects put into placeholder entries: o_unknown for a row still to be loaded,
            /// o_absent for a row past the start or end of the data.
            /// </summary>
            public object o_unknown, o_absent;

            public Action<string> f_log;

            /// <summary>
            /// The engine passes this entry's obj as the start of its read; when the entry is null,
            /// the start object is null.
            /// </summary>
            public tle_db_cache start_element;                                    // object or null

            int _nr_rows = 0;
            /// <summary>
            /// Appends f_filler results or removes from the end until Count equals count; e.g. 3
            /// items with count 5 gain two fillers, with count 1 lose the last two.
            /// </summary>
            public static void set_length<T>(Collection<T> l, int count, Func<T> f_filler)
            {
                while (l.Count() < count)
                {
                    l.Add(f_filler());
                }
                while (l.Count() > count)
                {
                    l.RemoveAt(l.Count() - 1);
                }
            }
            /// <summary>
            /// Replaces every element with a fresh f_filler call, keeping the count, so each slot
            /// gets the result of its own call.
            /// </summary>
            public static void replace_all<T>(Collection<T> l, Func<T> f_filler)
            {
                for (int i = 0; i < l.Count(); i++)
                {
                    l[i] = f_filler();
                }
            }

            /// <summary>
            /// Number of visible rows; setting it resizes l_display under the proxy lock.
            /// </summary>
            public int nr_rows
            {
                get
                {
                    return _nr_rows;
                }
                set
                {
                    lock (this)
                    {
                        // delta is old minus new: negative grows the window, positive shrinks it.
                        int delta = _nr_rows - value;
                        if (delta < 0)
                        {
                            // Growing appends o_unknown placeholders after the existing rows.
                            set_length(l_display, value, new_unknown);
                        }
                        else if (delta > 0)
                        {
                            // Shrinking: if the first row is a placeholder (no owner), rows move
                            // up by delta so the bottom rows survive, e.g. 10 to 7 copies rows
                            // 3..9 to 0..6; otherwise the bottom rows are cut off. Reading
                            // l_display[0] needs a non-empty display.
                            var lr = (tle_db_cache)l_display[0];
                            if (lr.owner == null)
                            {
                                for (int i = 0; i < value; i++)
                                {
                                    l_display[i] = l_display[i + delta];
                                }
                            }
                            set_length(l_display, value, new_unknown);
                        }
                        _nr_rows = value;
                    }
                }
            }
            /// <summary>
            /// Lower bound for how many records one engine run requests; see start_engine.
            /// </summary>
            public int batch_size = 20;
            /// <summary>
            /// Every slot this class writes is a tle_db_cache, which get_display casts back to.
            /// </summary>
            public DispatchingObservableCollection<object> l_display = new();

            /// <summary>
            /// Records read so far in reading order; signal_record adds at the front in reverse
            /// mode and at the back otherwise.
            /// </summary>
            public tl_dlist<tle_db_cache> l_item = new();

            /// <summary>
            /// Next display slot the engine fills; signal_record moves it one step per record,
            /// downward in reverse mode. Outside 0..Count-1, records go to l_item only.
            /// </summary>
            public int display_idx = 0;

            /// <summary>
            /// Records the running engine still expects to deliver; compared with the number of
            /// open slots to decide whether a new engine is needed.
            /// </summary>
            public int pending = 0;

            /// <summary>
            /// True while reading backwards: records arrive in descending order and fill the
            /// display from the bottom up.
            /// </summary>
            public bool reverse = false;

            public to_dl_proxy_engine engine = null;

            /// <summary>
            /// Record whether the first or last record of the data has been reached; they decide
            /// whether a missing prev or next means a boundary (o_absent) or unloaded data
            /// (o_unknown).
            /// </summary>
            public bool start_reached = false;
            public bool end_reached = false;

            public void shutdown()
            {
                clear_cache();
            }

            /// <summary>
            /// Replaces engine without aborting the old one; every caller in this class aborts it
            /// first. The read count is the larger of row count and batch_size, e.g. 8 rows with
            /// batch 20 request 20 records, the surplus reaching only l_item.
            /// </summary>
            public void start_engine(tle_db_cache start, bool greater = true)
            {
                start_element = start;

                pending = max(nr_rows, batch_size);

                engine = new()
                {
                    master = this,
                    greater = greater,
                }; // a new engine is created on each scroll operation !!!

                engine.run();
            }

            #region helper

            public void log(string s)
            {
                f_log?.Invoke(s);
            }

            /// <summary>
            /// Returns a new placeholder object on each call, so each slot filled with it holds its
            /// own instance.
            /// </summary>
            public tle_db_cache new_unknown()
            {
                return new() { obj = o_unknown };
            }

            public tle_db_cache get_display(int idx)
            {
                return (tle_db_cache)l_display[idx];
            }
            #endregion

            /// <summary>
            /// Stops the engine, turns every row into an o_unknown placeholder without changing the
            /// row count, empties l_item and resets direction, boundary flags and pending.
            /// </summary>
            public void clear_cache()
            {
                if (engine != null)
                {
                    engine.abort();
                    engine = null;
                }

                replace_all(l_display, new_unknown);

                l_item.Clear();

                reverse = false;
                start_reached = false;
                end_reached = false;
                pending = 0;
            }
            // undefined behaviour if pointing to a cache boundary

            protected object get_src(bool last)                                          // undefined behaviour if internal pointer on cache boundaries
            {
                // With no rows there is nothing to return; otherwise the first or last row is
                // returned as is.
                if (l_display.Count == 0)
                {
                    return null;
                }
                return l_display[last ? l_display.Count - 1 : 0];
            }

            /// <summary>
            /// Moves the window by delta rows, reusing cached links and starting a reload only for
            /// slots no cached entry can fill. Positive delta moves rows toward index 0 and fills
            /// the bottom from next links; negative delta moves them toward the end and fills the
            /// top from prev links. |delta| is capped at nr_rows - 1, e.g. 12 with 10 rows becomes
            /// 9.
            /// </summary>
            public void scroll(int delta)                                               // scrolling up positive delta?
            {
                log("+ scroll " + format(delta));
                try
                {
                    bool reload = false;

                    int start_index = -1;

                    tle_db_cache src;    // "src" mit delta versetzt im display-cache zur Wiederherstellung (delta <-> -delta)

                    lock (this)
                    {
                        int abs_delta = Math.Abs(delta);

                        if (!(abs_delta < nr_rows))
                        {
                            abs_delta = nr_rows - 1;
                        }
                        // A zero delta, or a window of one row or none, leaves nothing to move.
                        if (!(abs_delta > 0))
                        {
                            return;
                        }

                        // from where abs_delta back in display cache => src

                        var e = false;

                        // Checks whether any row holds a linked entry; without one there is
                        // nothing to navigate from.
                        for (int i = 0; i < nr_rows; i++)
                        {
                            if (get_display(i).owner != null)
                            {
                                e = true;
                                break;
                            }
                        }



                        if (!e)
                        {
                            // display cache empty - refresh with up or down - ignore delta
                            // sollte eigentlich nicht eintreten ...
                            log("+ scroll: empty");
                            // A positive delta passes true as refresh's reverse argument.
                            refresh(delta > 0);
                            return;
                        }

                        int pend = 0;

                        if (delta > 0)
                        {
                            var b = false;
                            // Keeps a linked entry in the part that stays visible: if none sits at
                            // index abs_delta or later, abs_delta shrinks until that row is
                            // linked, e.g. 10 rows, delta 6, links only in rows 0..3 give
                            // abs_delta 3.
                            for (int i = abs_delta; i < nr_rows; i++)
                            {
                                if (get_display(i).owner != null)
                                {
                                    b = true;
                                    break;
                                }
                            }

                            if (!b)
                            {
                                while (get_display(abs_delta).owner == null)
                                {
                                    abs_delta--;
                                }
                            }

                            log("  scroll: abs_delta=" + format(abs_delta));

                            // shift display
                            for (int i = 0; i < nr_rows - abs_delta; i++)
                            {
                                // Rows from abs_delta on move up to the top; the last abs_delta
                                // slots keep their old entries until overwritten below.
                                l_display[i] = l_display[i + abs_delta];
                            }

                            // reference for dl_cache in source direction
                            src = null;

                            // search last pointer entry in new display cache
                            for (int i = nr_rows - abs_delta - 1; i >= 0; i--)
                            {
                                // Scans up from the bottom of the moved part for the last linked
                                // row; the chain continues from its next link at the slot after
                                // it.
                                var c = get_display(i);
                                if (c.owner != null)
                                {
                                    src = c;
                                    start_index = i + 1;      // dort wird der neue eintrag eingesetzt

                                    break;
                                }
                            }

                            if (src == null)
                            {
                                // Throws when the moved part holds no linked row.
                                throw new Exception("TCH");   // every display cache has at least one pointer
                            }

                            // refresh display cache from there upwards
                            if (start_index == nr_rows)
                            {
                                // The last linked row is already the bottom row, so nothing needs
                                // filling.
                                start_index = -1;  // wird durch den Wegfall des ersten nicht verdeckten irrelevant
                            }
                            else
                            {
                                tle_db_cache next;
                                // src advances to next after each filled slot, so when the chain
                                // ends src is the last cached entry and becomes the engine's start
                                // point.
                                for (; start_index < nr_rows; start_index++, src = next)
                                {
                                    next = (tle_db_cache)src.next;    // may be null nach dem letzten eintrag im cache
                                    if (next == null)
                                    {
                                        int i = start_index;
                                        // At the known end the remaining slots become o_absent and
                                        // no reload follows; otherwise they become o_unknown, each
                                        // counted in pend, and start_index stays at the first of
                                        // them so a reload fills from there.
                                        if (end_reached)
                                        {
                                            log("  end found @ " + format(i));
                                            while (i < nr_rows)
                                            {
                                                l_display[i] = new tle_db_cache() { obj = o_absent };
                                                i++;    // next list idx
                                            }
                                            start_index = -1;  // end of list reached
                                        }
                                        else
                                        {
                                            // wird später materialisiert !!! display cache anpassen
                                            log("  refresh needed @ " + format(i));
                                            while (i < nr_rows)
                                            {
                                                l_display[i] = new_unknown();
                                                pend++;

                                                i++;
                                            }
                                        }
                                        break;                  // end of list reached
                                    }
                                    l_display[start_index] = next;
                                }
                                // Every slot was filled from the chain, so no reload is needed.
                                if (start_index == nr_rows)
                                {
                                    start_index = -1;  // Sonderfall letzter eintrag in list erreicht - aber nicht in cache
                                }
                            }
                        }
                        else
                        {
                            var c = false;
                            // Mirror of the positive case: keeps a linked entry within rows
                            // 0..nr_rows-abs_delta-1, the rows that stay in view after the shift.
                            for (int i = nr_rows - abs_delta - 1; i >= 0; i--)
                            {
                                if (get_display(i).owner != null)
                                {
                                    c = true;
                                    break;
                                }
                            }

                            if (!c)
                            {
                                while (get_display(nr_rows - abs_delta - 1).owner == null)
                                {
                                    abs_delta--;
                                }
                            }

                            log("  scroll: abs_delta=" + format(abs_delta));

                            // shift display (A)
                            for (int i = nr_rows - abs_delta - 1; i >= 0; i--)
                            {
                                // Copies from the bottom upward so that no row is overwritten
                                // before it has been moved.
                                l_display[i + abs_delta] = l_display[i];
                            }

                            // reference for dl_cache
                            src = null;

                            // The first linked row at or after abs_delta becomes src; the chain
                            // continues from its prev link at the slot above it, and start_index
                            // -1 means that row is already at the top.
                            for (int i = abs_delta; i < nr_rows; i++)
                            {
                                var d = get_display(i);
                                if (d.owner != null)
                                {
                                    src = d;
                                    start_index = i - 1;
                                    break;
                                }
                            }
                            if (src == null)
                            {
                                throw new Exception("TCH");
                            }
                            if (start_index != -1)
                            {
                                tle_db_cache prev;
                                for (; start_index >= 0; start_index--, src = prev)
                                {
                                    prev = (tle_db_cache)src.prev;    // may be null
                                    if (prev == null)
                                    {
                                        int i = start_index;
                                        // At the known start the top slots become o_absent;
                                        // otherwise they become o_unknown, counted in pend, with
                                        // start_index left at the slot next to the cached part,
                                        // where a reverse reload writes first.
                                        if (start_reached)
                                        {
                                            log("  end found @ " + format(i));
                                            while (i >= 0)
                                            {
                                                l_display[i] = new tle_db_cache() { obj = o_absent };
                                                i--;
                                            }
                                            start_index = -1;  // wird durch den Wegfall des ersten nicht verdeckten irrelevant
                                        }
                                        else
                                        {
                                            // materialisiert bevor display cache angezeigt wird
                                            log("  refresh needed @ " + format(i));
                                            while (i >= 0)
                                            {
                                                l_display[i] = new_unknown();
                                                pend++;

                                                i--;
                                            }
                                        }
                                        break;
                                    }
                                    l_display[start_index] = prev;
                                }
                            }
                        }
                        // A non-negative start_index marks the first slot still to be loaded.
                        if (start_index >= 0)
                        {
                            // start reload
                            display_idx = start_index;

                            // A new engine is needed when none runs, when the open slots outnumber
                            // the records it still expects, or when its direction differs from the
                            // scroll's (reverse XOR delta < 0).
                            if (engine == null || pend > pending || (reverse ^ delta < 0))
                            {
                                if (engine != null)
                                {
                                    log("  scroll: request abort engine");
                                    // Inside the lock the engine is only asked to stop; abort,
                                    // which ends it, follows after the lock is released.
                                    engine.request_abort();
                                }
                                reload = true;
                            }
                        }
                    }

                    if (reload)
                    {
                        if (engine != null)
                        {
                            log("  scroll: abort engine");
                            engine.abort();
                            engine = null;
                        }
                        // Negative delta reads backwards from src, positive delta forward from it.
                        reverse = delta < 0;
                        log("  scroll: reload " + format(start_index));
                        start_engine(src);
                    }
                }
                finally
                {
                    log("- scroll");
                }
            }


            /// <summary>
            /// refresh all data
            /// </summary>
            public void refresh(bool reverse)
            {
                log("+ refresh");
                try
                {
                    if (nr_rows == 0)
                    {
                        return;
                    }
                    // Reloads from the database unless l_item already holds the boundary the fill
                    // starts from: reverse fills from the last record and needs end_reached,
                    // forward fills from the first and needs start_reached. An empty l_item always
                    // reloads.
                    if (l_item.Count() == 0 || (reverse && end_reached == false) || (reverse == false && start_reached == false))
                    {
                        if (engine != null)
                        {
                            engine.abort();
                            engine = null;
                        }

                        lock (this)
                        {
                            clear_cache();

                            this.reverse = reverse;

                            // A full reload writes from the bottom row in reverse mode and from
                            // the top otherwise; start_engine(null) gives the engine no start
                            // object.
                            display_idx = reverse ? nr_rows - 1 : 0;
                            log("  refresh: reload " + format(display_idx));

                            start_engine(null);
                        }
                    }
                    else
                    {
                        // try to load from cache
                        tle_db_cache src;
                        // Local index that shadows the field; it is copied to this.display_idx
                        // only when a reload is scheduled.
                        int display_idx = -1;
                        int pend = 0;
                        bool restart = false;

                        log("  refresh: from cache");

                        lock (this)
                        {
                            // status: the opposite boundary is known too, so slots the cache
                            // cannot fill are o_absent and no reload is needed.
                            var status = (reverse && start_reached) || (reverse == false && end_reached);

                            var filler = status ? o_absent : o_unknown;

                            replace_all(l_display, () => new tle_db_cache() { obj = filler });

                            if (reverse)
                            {
                                // Walks prev links from the entry step_backward returns, filling
                                // from the bottom row up; e.g. 5 rows and 3 linked entries fill
                                // rows 4, 3, 2, leave rows 1 and 0 as fillers, and give pend 2 and
                                // display_idx 1.
                                object p = l_item.step_backward(x => true);
                                src = p as tle_db_cache;
                                for (int i = nr_rows - 1; i >= 0; i--)
                                {
                                    if (p == null)
                                    {
                                        pend++;
                                        if (display_idx == -1)
                                        {
                                            display_idx = i;  // first nonraw entry
                                        }
                                    }
                                    else
                                    {
                                        src = (tle_db_cache)p;
                                        l_display[i] = p;
                                        p = ((tle_db_cache)p).prev;
                                    }
                                }
                            }
                            else
                            {
                                // Mirror for forward mode: next links from the entry step_forward
                                // returns, filling from row 0 down.
                                object n = l_item.step_forward(x => true);
                                src = n as tle_db_cache;
                                for (int i = 0; i < nr_rows; i++)
                                {
                                    if (n == null)
                                    {
                                        pend++;
                                        if (display_idx == -1)
                                        {
                                            display_idx = i;  // first nonraw entry
                                        }
                                    }
                                    else
                                    {
                                        src = (tle_db_cache)n;
                                        l_display[i] = n;
                                        n = ((tle_db_cache)n).next;
                                    }
                                }
                            }

                            log("  refresh: start_index=" + format(display_idx));

                            log("  refresh: pending=" + format(pending));

                            // A reload is scheduled only for unfilled rows of data not known to
                            // end; the same keep-or-restart test as in scroll applies, with src,
                            // the last entry filled, as start.
                            if (status == false && display_idx >= 0)
                            {
                                this.display_idx = display_idx;

                                if (engine == null || pend > pending || (this.reverse ^ reverse))
                                {
                                    if (engine != null)
                                    {
                                        log("  scroll: request abort engine");
                                        engine.request_abort();
                                    }
                                    restart = true;
                                }
                            }
                        }

                        if (restart)
                        {
                            if (engine != null)
                            {
                                log("  scroll: abort engine");
                                engine.abort();
                                engine = null;
                            }
                            this.reverse = reverse;
                            log("  scroll: reload " + format(display_idx));
                            start_engine(src);
                        }
                    }
                    // Runs after either path: a reverse refresh sets end_reached, a forward one
                    // start_reached, since the fill began at that boundary.
                    if (reverse)
                    {
                        end_reached = true;
                    }
                    else
                    {
                        start_reached = true;
                    }
                }
                finally
                {
                    log("- refresh");
                }
            }

            // refresh with item as top index

            protected void refresh1(tle_db_cache current, bool reverse, bool keep_current = false)
            {
                log("+ refresh");
                try
                {
                    // Rebuilds the window next to current in the given direction, from cache where
                    // links exist and by a reload otherwise. Returns without change when there are
                    // no rows, when current is not active, or when current already sits at the
                    // known boundary in that direction.
                    lock (this)
                    {
                        if (nr_rows == 0)
                        {
                            return;
                        }
                        var c = current;

                        if (c != null)
                        {
                            if (c.state != tq_db_state.active)
                            {
                                return;
                            }
                            if (reverse && start_reached && c.prev == null)
                            {
                                return;
                            }
                            if (reverse == false && end_reached && c.next == null)
                            {
                                return;
                            }
                        }

                        if (engine != null)
                        {
                            engine.abort();
                            engine = null;
                        }

                        // Without current, a known boundary in the fill direction supplies the
                        // starting entry from l_item and it is shown itself; otherwise the cache
                        // is cleared and everything is reloaded.
                        if (c == null)
                        {
                            keep_current = false;

                            if (reverse && start_reached)
                            {
                                List<tle_db_cache> l = l_item.read(null, 1, true); // read last entry
                                if (l.Count > 0)
                                {
                                    c = l[0]; keep_current = true;
                                }
                            }
                            else if (reverse == false && end_reached)
                            {
                                List<tle_db_cache> l = l_item.read(null, 1, false); // read first entry
                                if (l.Count > 0)
                                {
                                    c = l[0]; keep_current = true;
                                }
                            }
                            else
                            {
                                clear_cache();
                            }
                        }

                        this.reverse = reverse;

                        // With keep_current the start entry takes the first slot and the loop
                        // fills one row fewer.
                        int start_shift = keep_current ? 1 : 0;

                        bool need_refresh = false;

                        display_idx = reverse ? nr_rows - 1 : 0;

                        // Each slot gets its own new placeholder, so the later writes by index
                        // replace distinct objects.
                        l_display.Clear();
                        for (int i = 0; i < nr_rows; i++)
                        {
                            l_display.Add(new tle_db_cache() { obj = o_unknown });   // DataContext Object must be unique allways ?!?!
                        }

                        if (keep_current)
                        {
                            l_display[display_idx] = c;
                            display_idx += this.reverse ? -1 : 1;
                        }

                        // Without keep_current the window begins at current's neighbour, not at
                        // current itself.
                        if (c != null)
                            c = (tle_db_cache)(reverse ? c.prev : c.next);      // set next position

                        for (int i = start_shift; i < nr_rows; i++)
                        {
                            if (c == null)
                            {
                                // At a known boundary missing neighbours become o_absent;
                                // otherwise filling stops and display_idx stays at the first
                                // unfilled slot for the engine.
                                if ((reverse && start_reached) || (reverse == false && end_reached))
                                {
                                    l_display[display_idx] = new tle_db_cache() { obj = o_absent };
                                }
                                else
                                {
                                    need_refresh = true;
                                    break;
                                }
                            }
                            else
                            {
                                l_display[display_idx] = c;
                                c = (tle_db_cache)(reverse ? c.prev : c.next);
                            }
                            display_idx += this.reverse ? -1 : 1;
                        }

                        if (need_refresh)
                        {
                            if (reverse && start_reached)
                            {
                                return;
                            }
                            else if (reverse == false && end_reached)
                            {
                                return;
                            }

                            // The reload starts from current (null after clear_cache), while
                            // writing begins at display_idx.
                            start_engine(current);
                        }
                    }
                }
                finally
                {
                    log("- refresh");
                }
            }


            /// <summary>
            /// Called by the engine under the proxy lock for each record read, and by signal_eof
            /// with o_absent. An in-range display_idx turns that placeholder into the record in
            /// place; the index then moves one step in the reading direction. Active records also
            /// go into l_item, at the front in reverse mode and at the back otherwise, as a new
            /// entry when the index had left the window. Each call lowers pending by one.
            /// </summary>
            public void signal_record(object obj, bool active, tq_db_state state)
            {
                // A row count out of step with nr_rows only reaches the nop call; processing
                // continues.
                if (l_display.Count != nr_rows)
                {
                    nop();
                }
                tle_db_cache lr = null;
                if (display_idx >= 0 && display_idx < l_display.Count)
                {
                    lr = (tle_db_cache)l_display[display_idx];
                    lr.state = state;
                    lr.obj = obj;
                }

                display_idx += reverse ? -1 : 1;

                if (active)
                {
                    if (lr == null)
                    {
                        lr = new();
                        lr.state = state;
                        lr.obj = obj;
                    }
                    if (reverse)
                    {
                        l_item.add_before(null, lr);
                    }
                    else
                    {
                        l_item.add_after(null, lr);
                    }
                }

                pending--;
            }

            /// <summary>
            /// Marks every slot from display_idx on as o_absent (calls past the window only step
            /// the index), records the boundary in the reading direction and clears pending. The
            /// engine calls it under the proxy lock.
            /// </summary>
            public void signal_eof()
            {
                log("EOF");

                for (int i = 0; i < l_display.Count; i++)
                {
                    signal_record(o_absent, false, tq_db_state.absent);
                }

                if (reverse)
                {
                    start_reached = true;
                }
                else
                {
                    end_reached = true;
                }

                pending = 0;
            }

            /// <summary>
            /// Logs the exception and clears pending, so the next scroll or refresh that finds open
            /// slots starts a new engine.
            /// </summary>
            public void signal_exception(Exception ex)
            {
                log("Exception " + ex.ToString());
                pending = 0;
            }

        }   // class to_dl_proxy

        /// <summary>
        /// Thread body that performs one read for its master proxy; start_engine creates a new
        /// instance for each run.
        /// </summary>
        public class to_dl_proxy_engine : to_thread_
        {
            public to_dl_proxy master;

            /// <summary>
            /// Passed unchanged to the database read.
            /// </summary>
            public bool greater = true;

            #region - action
            /// <summary>
            /// Reads up to master.pending records from master.start_element in master's direction.
            /// The callback runs under the master lock for each record: it returns true to stop
            /// once an abort is requested and otherwise stores non-null objects through
            /// signal_record. An eof result records the boundary, and any exception goes to
            /// signal_exception, both under the same lock.
            /// </summary>
            public override void action()                       // may be called with empty object from scroll !!!
            {
                if (abort_requested)
                {
                    return;
                }
                try
                {
                    var r = master.database.read(master.start_element?.obj, master.pending, master.reverse, (obj) =>
                                                    {
                                                        lock (master)
                                                        {
                                                            if (abort_requested)
                                                            {
                                                                return true;           // dialog abort
                                                            }

                                                            if (obj != null)
                                                            {
                                                                master.signal_record(obj, active: true, state: tq_db_state.active);
                                                            }
                                                            return false;
                                                        }
                                                    },
                                                    greater);

                    if (r == tq_read_result.eof)
                    {
                        lock (master)
                        {
                            master.signal_eof();
                        }
                    }
                }
                catch (Exception ex)
                {
                    lock (master)
                    {
                        master.signal_exception(ex);
                    }
                }
            }
            #endregion
        }   // class to_dl_proxy_engine

}

namespace ns_wpf_ex
{
    /// <summary>
    /// Radio button that can pass focus to a target element after a click and remembers its last
    /// checked state.
    /// </summary>
    public class RadioButtonEx : RadioButton, ti_RadioButtonEx
    {
        public const string rcs_info = "$URL: https://svn.example/svn/repo_cs/trunk/wpf_ex/RadioButtonEx.cs $$Revision: 3604 $$Date: 2021-11-18 16:04:06 +0100 (Do, 18 Nov 2021) $$Author: dev $$Id: RadioButtonEx.cs 3604 2021-11-18 15:04:06Z dev $";

        /// <summary>
        /// Holds IsChecked as it stood after the last check or uncheck; null until then.
        /// </summary>
        public bool? was_checked;

        public bool TransferFocus = true;

        public RadioButtonEx() : base()
        {
            IsTabStop = false;  // getroffen werden soll die Gruppe - nicht einzelne Controls, sonst ist danach Tab irgendwo auf derselben Höhe
        }

        public static readonly DependencyProperty TargetProperty = DependencyProperty.Register("Target", typeof(UIElement), typeof(RadioButtonEx), new PropertyMetadata(null));

        [TypeConverter(typeof(System.Windows.Markup.NameReferenceConverter))]
        public UIElement Target
        {
            get { return (UIElement)GetValue(TargetProperty); }
            set { SetValue(TargetProperty, value); }
        }

        /// <summary>
        /// Focus moves only when a Target is set, TransferFocus is true and this button has focus
        /// after the base click handling.
        /// </summary>
        protected override void OnClick()
        {
            base.OnClick();
            if (Target != null)
            {
                if (TransferFocus)
                {
                    if (this.IsFocused)
                    {
                        Target.Focus();
                    }
                }
            }
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            was_checked = IsChecked;
        }

        protected override void OnUnchecked(RoutedEventArgs e)
        {
            base.OnUnchecked(e);
            was_checked = IsChecked;
        }

        #region interface ti_RadioButtonEx

        /// <summary>
        /// The explicit interface members forward to the inherited properties and the Click event;
        /// IsEnabled can only be set through the interface.
        /// </summary>
        bool ti_RadioButtonEx.IsFocused => IsFocused;

        bool? ti_RadioButtonEx.IsChecked { get => IsChecked; set => IsChecked = value; }

        bool ti_RadioButtonEx.IsEnabled { set => IsEnabled = value; }

        string ti_RadioButtonEx.GroupName { get => GroupName; set => GroupName = value; }
        object ti_RadioButtonEx.Tag { get => Tag; set => Tag = value; }

        event RoutedEventHandler ti_RadioButtonEx.Click { add => Click += value; remove => Click -= value; }
        #endregion
    }  // class RadioButtonEx

}  // namespace ns_wpf_ex

namespace ns_wpf_ex
{
    // supports dimension handling

    public class DimUpDown : DoubleUpDownEx
    {
        public const string rcs_info = "$URL: https://svn.example/svn/repo_cs/trunk/wpf_ex/DimUpDown.cs $$Revision: 3539 $$Date: 2021-10-20 20:48:52 +0200 (Mi, 20 Okt 2021) $$Author: dev $$Id: DimUpDown.cs 3539 2021-10-20 18:48:52Z dev $";

        #region handling default dimensions by name framework function

        /// <summary>
        /// Accepts an empty dimension, a default dimension starting with '*', and any name while
        /// l_dim is empty; otherwise only names already in l_dim.
        /// </summary>
        public override bool dim_ok()
        {
            if (Dimension == "")
            {
                return true;
            }
            else
            if (Dimension.StartsWith("*"))         // default dimension
            {
                return true;
            }
            else
            if (l_dim.IsNullOrEmpty())
            {
                return true;        // no check possible
            }
            else
            if (l_dim.ContainsKey(Dimension) == false)
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Resolves a dimension name: a leading '-' is stripped first, blank names give null, '*'
        /// names give dim_one, and an empty l_dim gives null. A name missing from a non-empty l_dim
        /// is created from the name itself via s2rx and added, so later lookups and dim_ok accept
        /// it.
        /// </summary>
        public static to_dimension get_dim(string dim)
        {
            if (dim.StartsWith("-"))
            {
                dim = dim.substring(1);       // Negate flag removed
            }

            if (dim.IsNullOrWhiteSpace())
            {
                return null;
            }
            else
            if (dim.StartsWith("*"))
            {
                return dim_one;               // the most convenient value if nothing else can be done
            }
            else
            if (l_dim.Count == 0)
            {
                return null;
            }
            else
            {
                if (l_dim.ContainsKey(dim) == false)
                {
                    l_dim.Add(dim, to_dimension.create(dim, dim.s2rx()));     // dimension now exists
                }
                return l_dim[dim];
            }
        }

        /// <summary>
        /// DimensionOverride, when not null, takes precedence over Dimension, here and in
        /// double2dim.
        /// </summary>
        public to_dimension get_dim() => get_dim(DimensionOverride ?? Dimension);
        #endregion

        #region Dim
        static readonly Type my_type = typeof(DimUpDown);

        public static readonly DependencyProperty ValueDimProperty = DependencyProperty.Register(nameof(ValueDim), typeof(Dim), my_type, new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, ValueDimPropertyChangedCallBack));

        /// <summary>
        /// Guards against re-entry: setting Value runs OnValueChanged, which writes ValueDim and
        /// ValueScaledEx back; while set, their callbacks do not convert again.
        /// </summary>
        bool changing = false;
        private static void ValueDimPropertyChangedCallBack(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var s = (DimUpDown)source;

            if (s.changing == false)
            {
                s.changing = true;
                // dim2double maps the dimensioned value back to the raw Value; null gives 0.
                s.Value = s.dim2double((Dim)e.NewValue);
                s.changing = false;
            }
        }

        public static readonly DependencyProperty ValueScaledExProperty = DependencyProperty.Register(nameof(ValueScaledEx), typeof(double?), my_type, new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, ValueScaledExPropertyChangedCallBack));

        private static void ValueScaledExPropertyChangedCallBack(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            var s = (DimUpDown)source;

            if (!s.changing)
            {
                s.changing = true;
                var v = (double?)e.NewValue;
                // The scaled double is cast to Dim before conversion; null gives a raw value of 0.
                s.Value = s.dim2double(v.HasValue ? (Dim)v.Value : null);
                s.changing = false;
            }
        }

        public Dim ValueDim
        {
            // The getter derives from Value instead of reading the dependency property; a null
            // Value reads as ZeroDim.
            get { return double2dim(Value) ?? ZeroDim; }
            set { SetValue(ValueDimProperty, value); }
        }

        public double? ValueScaledEx
        {
            // Null when Value is null; otherwise the dimensioned value as a plain double.
            get { return double2dim(Value)?.dim2r(); }
            set { SetValue(ValueScaledExProperty, value); }
        }

        public double ValueScaled
        {
            get { return ValueScaledEx ?? ZeroScaled; }
            set { ValueScaledEx = value; }
        }

        /// <summary>
        /// Keeps ValueDim in step with each new Value; when ValueDim.dim_eq(0) holds, ValueScaledEx
        /// or ValueScaled is written too, null for a null Value.
        /// </summary>
        protected override void OnValueChanged(double? oldValue, double? newValue)
        {
            var v = double2dim(newValue);

            SetCurrentValue(ValueDimProperty, v ?? ZeroDim);  // keeps a one-way binding (a local value would replace it)

            if (ValueDim.dim_eq(0))
            {
                if (v == null)
                {
                    ValueScaledEx = null;
                }
                else
                {
                    ValueScaled = v.dim2r();
                }
            }

            base.OnValueChanged(oldValue, newValue);
        }

        /// <summary>
        /// Raw to dimensioned: val * factor + offset, e.g. factor 1000 and offset 0 turn 2.5 into
        /// 2500; without a resolvable dimension the value passes through unchanged, and null stays
        /// null.
        /// </summary>
        public static Dim double2dim(double? val, string dimension)
        {
            if (val == null)
            {
                return null;
            }
            else
            {
                var d = get_dim(dimension);
                if (d == null)
                {
                    return (double)val;
                }
                else
                {
                    return (double)val * d.factor + d.offset;
                }
            }
        }

        public Dim double2dim(double? val) => double2dim(val, DimensionOverride ?? Dimension);

        /// <summary>
        /// Inverse of double2dim: (value - offset) / factor, e.g. 2500 back to 2.5 with factor
        /// 1000; null maps to 0 rather than null.
        /// </summary>
        public double dim2double(Dim value)
        {
            if (value == null)
            {
                return 0;
            }
            else
            {
                var d = get_dim();
                if (d == null)
                {
                    return value.dim2r();
                }
                else
                {
                    return ((value - d.offset) / d.factor).dim2r();
                }
            }
        }

        /// <summary>
        /// Minimum and Maximum stay in raw units; these properties convert on each access.
        /// </summary>
        public Dim MinDim
        {
            get { return double2dim(Minimum); }
            set { Minimum = dim2double(value); }
        }

        public Dim MaxDim
        {
            get { return double2dim(Maximum); }
            set { Maximum = dim2double(value); }
        }

        /// <summary>
        /// always 0, if dimensions are used - Offset
        /// </summary>
        public Dim ZeroDim => double2dim(0);

        /// <summary>
        /// always 0 - scaled
        /// </summary>
        public double ZeroScaled => double2dim(0).dim2r();

        #endregion

        #region out of range

        bool _visualize_out_of_range, marked;
        object background_unmarked;

        /// <summary>
        /// a typed number outside Minimum..Maximum is shown on a red ground (until it is clipped when taken over)
        /// </summary>
        public bool visualize_out_of_range
        {
            get { return _visualize_out_of_range; }
            set
            {
                _visualize_out_of_range = value;
                mark_range();
            }
        }

        /// <summary>
        /// Re-evaluates the marking on every text change.
        /// </summary>
        protected override void OnTextChanged(string oldValue, string newValue)
        {
            base.OnTextChanged(oldValue, newValue);
            mark_range();
        }

        /// <summary>
        /// Acts only when the marked state flips, so the background is saved once per marking. Text
        /// is parsed with the control's CultureInfo; unparsable text, or visualize_out_of_range
        /// switched off, counts as in range, and a missing Minimum or Maximum leaves that side
        /// open.
        /// </summary>
        void mark_range()
        {
            bool out_of_range = visualize_out_of_range
                && double.TryParse(Text, System.Globalization.NumberStyles.Any, CultureInfo, out double v)
                && (v < (Minimum ?? double.NegativeInfinity) || v > (Maximum ?? double.PositiveInfinity));
            if (out_of_range == marked)
            {
                return;
            }
            marked = out_of_range;
            if (out_of_range)
            {
                // ReadLocalValue yields UnsetValue when no local background was set; unmarking
                // then clears the property instead of setting a value.
                background_unmarked = ReadLocalValue(BackgroundProperty);
                Background = System.Windows.Media.Brushes.LightPink;
            }
            else if (background_unmarked == DependencyProperty.UnsetValue)
            {
                ClearValue(BackgroundProperty);
            }
            else
            {
                SetValue(BackgroundProperty, background_unmarked);
            }
        }

        #endregion
    }  // class DimUpDown
}  // namespace ns_wpf_ex
