/*
 * Sets every static field that ts_tools declares, in one static constructor that runs once before
 * the class is first used. It fills numbered error objects, number formats, the crypt descriptors,
 * physical constants built from Dim units, RCS keyword markers, control character names and a
 * table of remainder cases. Several assignments read fields set earlier in the same body, so the
 * order of statements matters. get_culture is a separate lookup with a fallback name.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace ns_tools {
	/// <summary> the values of the static fields that tools.cs declares </summary>
	public static partial class ts_tools {
		static ts_tools() {
			int nr = 0;
			// Each call returns the next number, so the codes follow the order of the statements
			// below: e_calc_atom gets 1, e_calc_br_cl 2, and so on up to e_break with 33.
			// Inserting or moving an entry renumbers every later one.
			tn_exception next() { return new tn_exception(++nr); }
			e_no_error = new tn_exception(0);
			e_calc_atom = next(); e_calc_br_cl = next(); e_calc_br_op = next(); e_calc_ill_nr = next(); e_calc_ill_sym = next();
			e_calc_no_eof = next(); e_calc_ill_base = next(); e_calc_ill_digit = next(); e_calc_comma = next(); e_calc_double_base = next();
			e_calc_err = next(); e_invalid_numeric_format = next(); e_range_check_error = next(); e_floating_point_overflow = next();
			e_floating_point_underflow = next(); e_invalid_floating_point_operation = next(); e_abstract = next();
			e_collection_index_out_of_range = next(); e_assert = next(); e_user_break = next(); e_nyi = next(); e_tch = next(); e_cuc = next();
			e_error = next(); e_cancel = next(); e_par_unknown = next(); e_par_illegal = next(); e_par_missing = next(); e_par_duplicate = next();
			e_not_running = next(); e_aborted = next(); e_interrupt = next(); e_break = next();

			fmt_num_print = create_fmt_num(",", ".");
			fmt_num_input = create_fmt_num(",", ".");
			fmt_num_xfer = create_fmt_num(".", "");
			fmt_num_log = create_fmt_num(".", "");
			thousands_separator_print = ".";

			crypt_none = new to_crypt("", null, "");
			// Both ciphers are given as factories, so each call of the lambda builds a new
			// algorithm object; only the key size and, for Rijndael, the block size are fixed
			// here.
			crypt_Rijndael = new to_crypt("#crypt_rijndael#", () => new RijndaelManaged { BlockSize = 256, KeySize = 256 }, "WT20 " + rcs_info_files);
			crypt_AES = new to_crypt("#crypt_aes#", () => new AesManaged { KeySize = 256 }, "WT20 " + rcs_info_files);
			// crypt_crypt refers to the same object as crypt_AES, not to a copy, while
			// crypt_default stays the entry without encryption.
			crypt_crypt = crypt_AES;
			crypt_default = crypt_none;
			register_crypt();

			// Each constant carries its unit through Dim arithmetic, so calory, for example, is
			// 4.1868 times Dim.J rather than a bare double.
			gaskonst = 8.314462618 * Dim.J / (Dim.mol * Dim.K);
			calory = 4.1868 * Dim.J;
			mmHg = 133.322387415 * Dim.Pa;
			standard_druck = 101325 * Dim.Pa;
			standard_beschl = 9.80665 * Dim.m / (Dim.s * Dim.s);
			avogadro_constant = 6.02214076e23 / Dim.mol;
			boltzmann_constant = 1.380649e-23 * Dim.J / Dim.K;
			elektron_ladung = 1.602176634e-19 * Dim.A * Dim.s;
			gravitation_constant = 6.67430e-11 * Dim.m3 / (Dim.kg * Dim.s * Dim.s);
			atom_masse = 1.66053906660e-27 * Dim.kg;
			elektron_masse = 9.1093837015e-31 * Dim.kg;
			muon_masse = 1.883531627e-28 * Dim.kg;
			neutron_masse = 1.67492749804e-27 * Dim.kg;
			pion_masse = 2.48806e-28 * Dim.kg;
			pion0_masse = 2.40610e-28 * Dim.kg;
			proton_masse = 1.67262192369e-27 * Dim.kg;
			planck_quantum = 6.62607015e-34 * Dim.J * Dim.s;
			rydberg_energy = 2.1798723611035e-18 * Dim.J;
			speed_light = 299792458 * Dim.m / Dim.s;
			vacuum_permeability = 1.25663706212e-6 * Dim.kg * Dim.m / (Dim.s * Dim.s * Dim.A * Dim.A);
			luft_molmasse = 28.9647 * Dim.g / Dim.mol;
			// This line must follow both gaskonst and luft_molmasse; if it were moved above them,
			// it would divide fields that are not yet set.
			luft_gaskonst = gaskonst / luft_molmasse;
			wasser_tripelpunkt_temp = 273.16 * Dim.K;
			wasser_tripelpunkt_druck = 611.657 * Dim.Pa;
			wasser_kritpunkt_temp = 647.096 * Dim.K;
			wasser_kritpunkt_druck = 22.064 * Dim.MPa;
			wasser_kritpunkt_dichte = 322 * Dim.kg / Dim.m3;
			wasser_molmasse = 18.01528 * Dim.g / Dim.mol;
			// This line has the same order rule as luft_gaskonst: it needs gaskonst and
			// wasser_molmasse to be assigned first.
			wasser_gaskonst = gaskonst / wasser_molmasse;
			british_thermal_unit = 1055.05585 * Dim.J;

			rcs_c_url = "$URL";
			rcs_c_revision = "$Revision";
			rcs_c_date = "$Date";
			rcs_c_author = "$Author";
			rcs_c_id = "$Id";

			control_char_names = new[] {
				"NUL", "SOH", "STX", "ETX", "EOT", "ENQ", "ACK", "BEL", "BS", "HT", "LF", "VT", "FF", "CR", "SO", "SI",
				"DLE", "DC1", "DC2", "DC3", "DC4", "NAK", "SYN", "ETB", "CAN", "EM", "SUB", "ESC", "FS", "GS", "RS", "US",
			};
			// Each row's five numbers agree with dividend, divisor, truncated quotient, C#
			// remainder, and a modulus that takes the divisor's sign. For example, -7 and 3 give
			// -2, -1 and 2, and 7 and -3 give -2, 1 and -2.
			a_test_rem_mod = new[] {
				new tr_rem_mod(7, 3, 2, 1, 1), new tr_rem_mod(-7, 3, -2, -1, 2), new tr_rem_mod(7, -3, -2, 1, -2),
				new tr_rem_mod(-7, -3, 2, -1, -1), new tr_rem_mod(6, 3, 2, 0, 0), new tr_rem_mod(-6, 3, -2, 0, 0),
			};
			o_random = new Random();
			global_object_id = 0;
		}

		/// <summary> the culture of that name, else the fallback (Mono lacks the German phone book order "de-DE_phoneb") </summary>
		public static System.Globalization.CultureInfo get_culture(string name, string fallback) {
			// Only CultureNotFoundException is caught; if the fallback name is also unknown, that
			// exception reaches the caller.
			try {
				return System.Globalization.CultureInfo.GetCultureInfo(name);
			} catch (System.Globalization.CultureNotFoundException) {
				return System.Globalization.CultureInfo.GetCultureInfo(fallback);
			}
		}
	}
}
