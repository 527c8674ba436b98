/*
 * Works out which derived targets must be recomputed when given source names change, and runs
 * their actions in dependency order. Each rule is parsed from text "[-]tgt:src,src,..." into a
 * to_calc_var, and to_calc_dep keys the rules by target. calc collects every target reachable from
 * the changed names, then runs each collected target once its collected sources have run. Only
 * targets without a leading minus are signalled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ns_tools {

	public class to_calc_var {
		public const string rcs_info = "$URL: https://svn.example/svn/repo/trunk/tools/calc_dep.cs $" +
			"$Revision: 3509 $" +
			"$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $" +
			"$Author: jdoe $" +
			"$Id: calc_dep.cs 3509 2021-10-11 07:59:15Z jdoe $";
		public bool active;
		public Action act;
		public string tgt;
		public HashSet<string> l_src;

		//**********************************************************************************
		public to_calc_var(string s, Action _act) {
			act = _act;
			var l_s = ts_tools.split(s, ":");

			if(l_s.Length != 2) { throw new Exception("to_calc_var: Syntax mismatch, must be [-]tgt:src,src,..."); }

			var tgt = l_s[0].Trim();
			active = !tgt.StartsWith("-");
			this.tgt = ts_tools.strip_start(tgt, "-").Trim();
			if(ts_tools.IsNullOrWhiteSpace(this.tgt)) { throw new Exception("to_calc_var: Target is missing"); }
			l_src = new HashSet<string>();
			l_s = ts_tools.split(l_s[1], ",");
			foreach(var x in l_s) {
				var xx = x.Trim();
				if(!ts_tools.IsNullOrWhiteSpace(xx)) { l_src.Add(xx); }
			}
		}
	}

	public class to_calc_dep {
		public Dictionary<string, to_calc_var> l_var = new Dictionary<string, to_calc_var>();

		//**********************************************************************************
		public void Add(string s, Action _act) {
			var var = new to_calc_var(s, _act);
			// Dictionary.Add throws on a second rule for the same target.
			l_var.Add(var.tgt, var);
		}

		//**********************************************************************************
		public void calc(string src, Action<string> f_signal = null) {
			var l_needed = new HashSet<string>();

			// "*" treats every source named by any rule as changed.
			if(src == "*") {
				var l_src = new HashSet<string>();
				foreach(var v in l_var) {
					foreach(var x in v.Value.l_src) {
						l_src.Add(x);
					}
				}
				src = string.Join(",", l_src);
			}

			var l_s = ts_tools.split(src, ",");

			if(ts_tools.IsNullOrEmpty(l_s)) { return; }

			foreach(var x in l_s) {
				var xx = x.Trim();
				if(!ts_tools.IsNullOrWhiteSpace(xx)) {
					l_needed.Add(xx);
				}
			}

			// Targets that are themselves in the changed set are excluded from the candidates.
			List<to_calc_var> l_calc = (
				from v in l_var
				where !l_needed.Contains(v.Key)
				select v.Value
			).ToList();

			var l_used = new HashSet<string>();

			var l_pend = new HashSet<string>(l_needed);
			// find first calc candidate
			var cand_key = l_needed.First();
			l_needed.Remove(cand_key);
			l_pend.Remove(cand_key);

			// Each pass marks every remaining rule that reads the current key as used. It then
			// picks a used target not yet processed, or else the next starting name. For rules
			// "b:a" and "c:b" with src "a", the passes mark b, then c.
			while(!ts_tools.IsNullOrEmpty(l_calc)) { // next iteration
				// more to calc
				l_needed.Add(cand_key);
				var l_next = new List<to_calc_var>();
				foreach(var c in l_calc) {
					if(c.l_src.Contains(cand_key)) { // can be used
						l_used.Add(c.tgt);
					} else {
						l_next.Add(c); // use later
					}
				}
				// search candidates
				cand_key = "";
				foreach(var used in l_used) {
					if(!l_needed.Contains(used)) {
						cand_key = used;
						break;
					}
				}
				if(cand_key == "" && l_pend.Count > 0) {
					cand_key = l_pend.First();
					l_pend.Remove(cand_key);
				}
				if(cand_key == "") { break; }
				l_calc = l_next;
			}

			ts_tools.nop();
			var l_done = new HashSet<string>();
			var repeat = false;
			// Rounds repeat until none runs a target; a target waits while any of its sources is a
			// used target not yet run, so b runs before c, and targets in a cycle never run.
			do {
				repeat = false;
				foreach(var used in l_used) {
					if(!l_done.Contains(used)) {
						var v = l_var[used];
						if(ts_tools.IsNullOrEmpty(v.l_src.Intersect(l_used.Except(l_done)))) {//all requirements done
							repeat = true;
							l_done.Add(used);
							v.act();
							if(v.active && f_signal != null) {
								f_signal(used);
							}
						}
					}
				}
			} while(repeat);
			ts_tools.nop();
		}

	}

}
