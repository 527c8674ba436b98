/*
 * Holds the shared constants and static fields of the ts_tools partial class, plus small helpers
 * for JSON with dimensioned values, culture-aware case-insensitive string tests, byte swapping and
 * endian-specific byte access. For JSON, add_json_dim stores a Dim as a plain number under a key
 * of the form "name unit". parse_json_dim parses text with fastJSON, then walks the tree through
 * step_json_tree with to_json_dim, which turns each such key back into "name" with a Dim value.
 * Static fields without initializers here, such as the number formats, crypt entries and exception
 * objects, are shared by every caller and get their values from static initialization of the
 * class. The byte readers and writers work on caller-supplied arrays and offsets and do no bounds
 * checks of their own.
 */
using System ;
using System.Collections ;
using System.Collections.Generic ;
using System.Globalization ;
using System.Linq ;

using fastJSON ;

using static fastJSON . JSON ;


using static System . Convert ;
using static System . Math ;




namespace   ns_tools {
public static partial class ts_tools {

/// <summary>
/// Each rcs_info_ member is a const string, so assemblies that reference it embed the value at
/// compile time and only see a new value after they are recompiled.
/// </summary>
public const string rcs_info_json = "$URL: https://svn-host.example:3793/svn/belredex_cs/HWT/trunk/tools/bits.cs $$Revision: 1710 $$Date: 2018-08-15 13:08:39 +0200 (Mi, 15 Aug 2018) $$Author: user_a $$Id: math.cs 1710 2018-08-15 11:08:39Z user_a $" ;
public const string rcs_info_bits = "$URL: https://svn-host.example:3793/svn/belredex_cs/HWT/trunk/tools/bits.cs $$Revision: 1710 $$Date: 2018-08-15 13:08:39 +0200 (Mi, 15 Aug 2018) $$Author: user_a $$Id: math.cs 1710 2018-08-15 11:08:39Z user_a $" ;
public const string rcs_info_containers = "$URL: https://192.168.44.21:3793/svn/belredex_cs/HWT/trunk/tools/containers.cs $$Revision: 3602 $$Date: 2021-11-17 16:00:51 +0100 (Mi, 17 Nov 2021) $$Author: user_b $$Id: containers.cs 3602 2021-11-17 15:00:51Z user_b $" ;
public const string rcs_info_factories = "$URL: https://192.168.44.21:3793/svn/belredex_cs/HWT/trunk/tools/factories.cs $$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $$Author: user_b $$Id: factories.cs 3509 2021-10-11 07:59:15Z user_b $" ;
public const string rcs_info_graphics = "$URL: https://192.168.44.21:3793/svn/belredex_cs/HWT/trunk/tools/graphics.cs $$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $$Author: user_b $$Id: graphics.cs 3509 2021-10-11 07:59:15Z user_b $" ;
public const string rcs_info_params = "$URL: https://192.168.44.21:3793/svn/belredex_cs/HWT/trunk/tools/params.cs $$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $$Author: user_b $$Id: params.cs 3509 2021-10-11 07:59:15Z user_b $" ;
public const string rcs_info_threads = "$URL: https://192.168.44.21:3793/svn/belredex_cs/HWT/trunk/tools/threads.cs $$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $$Author: user_b $$Id: threads.cs 3509 2021-10-11 07:59:15Z user_b $" ;
public const string rcs_info_utf = "$URL: https://192.168.44.21:3793/svn/belredex_cs/HWT/trunk/tools/utf.cs $$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $$Author: user_b $$Id: utf.cs 3509 2021-10-11 07:59:15Z user_b $" ;
public const string rcs_info_convert = "$URL: https://192.168.44.21:3793/svn/belredex_cs/HWT/trunk/tools/convert.cs $$Revision: 3543 $$Date: 2021-10-22 11:14:00 +0200 (Fr, 22 Okt 2021) $$Author: user_b $$Id: convert.cs 3543 2021-10-22 09:14:00Z user_b $" ;
/// <summary>
/// These exception objects are static readonly, so the language allows them to be assigned only by
/// a static initializer or static constructor of ts_tools. After that, every thrower shares the
/// same instance.
/// </summary>
public static readonly tn_exception e_calc_atom ;
public static readonly tn_exception e_calc_br_cl ;
public static readonly tn_exception e_calc_br_op ;
public static readonly tn_exception e_calc_ill_nr ;
public static readonly tn_exception e_calc_ill_sym ;
public static readonly tn_exception e_calc_no_eof ;
public static readonly tn_exception e_calc_ill_base ;
public static readonly tn_exception e_calc_ill_digit ;
public static readonly tn_exception e_calc_comma ;
public static readonly tn_exception e_calc_double_base ;
public static readonly tn_exception e_calc_err ;
/// <summary>
/// These number formats and the separator are plain mutable statics: assigning one replaces it for
/// every caller in the process, not just the current thread.
/// </summary>
public static NumberFormatInfo fmt_num_print ;
public static NumberFormatInfo fmt_num_input ;
public static NumberFormatInfo fmt_num_xfer ;
public static NumberFormatInfo fmt_num_log ;
public static string thousands_separator_print ;
public const string rcs_info_dim_math = "$URL: https://192.168.44.21:3793/svn/belredex_cs/HWT/trunk/tools/dim_math.cs $$Revision: 3569 $$Date: 2021-11-04 14:34:43 +0100 (Do, 04 Nov 2021) $$Author: user_b $$Id: dim_math.cs 3569 2021-11-04 13:34:43Z user_b $" ;
private static tr_rem_mod [] a_test_rem_mod ;
public const string rcs_info_exceptions = "$URL: https://192.168.44.21:3793/svn/belredex_cs/HWT/trunk/tools/exceptions.cs $$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $$Author: user_b $$Id: exceptions.cs 3509 2021-10-11 07:59:15Z user_b $" ;
public static readonly tn_exception e_invalid_numeric_format ;
public static readonly tn_exception e_range_check_error ;
public static readonly tn_exception e_floating_point_overflow ;
public static readonly tn_exception e_floating_point_underflow ;
public static readonly tn_exception e_invalid_floating_point_operation ;
public static readonly tn_exception e_abstract ;
public static readonly tn_exception e_collection_index_out_of_range ;
public static readonly tn_exception e_assert ;
public static readonly tn_exception e_user_break ;
public static readonly tn_exception e_nyi ;
public static readonly tn_exception e_tch ;
public static readonly tn_exception e_cuc ;
public static readonly tn_exception e_error ;
public static readonly tn_exception e_cancel ;
public static readonly tn_exception e_par_unknown ;
public static readonly tn_exception e_par_illegal ;
public static readonly tn_exception e_par_missing ;
public static readonly tn_exception e_par_duplicate ;
public static readonly tn_exception e_no_error ;
public static readonly tn_exception e_not_running ;
public static readonly tn_exception e_aborted ;
public static readonly tn_exception e_interrupt ;
public static readonly tn_exception e_break ;
public const string rcs_info_experiments = "$URL: https://192.168.44.21:3793/svn/belredex_cs/HWT/trunk/tools/experiments.cs $$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $$Author: user_b $$Id: experiments.cs 3509 2021-10-11 07:59:15Z user_b $" ;
public const string rcs_info_files = "$URL: https://192.168.44.21:3793/svn/belredex_cs/HWT/trunk/tools/files.cs $$Revision: 3576 $$Date: 2021-11-08 11:21:32 +0100 (Mo, 08 Nov 2021) $$Author: user_b $$Id: files.cs 3576 2021-11-08 10:21:32Z user_b $" ;
/// <summary>
/// crypt_none, crypt_Rijndael and crypt_AES are fixed after static initialization. crypt_crypt and
/// crypt_default can be reassigned at run time, so code that reads them sees whatever was last
/// stored.
/// </summary>
public static readonly to_crypt crypt_none ;
public static readonly to_crypt crypt_Rijndael ;
public static readonly to_crypt crypt_AES ;
public static to_crypt crypt_crypt ;
public static to_crypt crypt_default ;
private const uint STGM_READ = 0u ;
/// <summary>
/// Registry of to_crypt entries keyed by string; as a Dictionary it rejects duplicate keys on Add,
/// and it has no locking of its own.
/// </summary>
public static Dictionary<string, to_crypt> l_reg_crypt ;
public const string rcs_info_folding = "$URL: https://192.168.44.21:3793/svn/belredex_cs/HWT/trunk/tools/folding.cs $$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $$Author: user_b $$Id: folding.cs 3509 2021-10-11 07:59:15Z user_b $" ;
public const string fold_head1 = "(*@/// " ;
public const string fold_head2 = " *)" ;
public const string fold_foot1 = "(*@\\\\\\" ;
public const string fold_foot2 = "*)" ;
/// <summary>
/// fold_foot is exactly fold_foot1 followed by fold_foot2, so matching either the joined form or
/// the two parts gives the same text.
/// </summary>
public const string fold_foot = "(*@\\\\\\*)" ;
public const string rcs_info_math = "$URL: https://192.168.44.21:3793/svn/belredex_cs/HWT/trunk/tools/math.cs $$Revision: 3569 $$Date: 2021-11-04 14:34:43 +0100 (Do, 04 Nov 2021) $$Author: user_b $$Id: math.cs 3569 2021-11-04 13:34:43Z user_b $" ;
public const double pi = 3.141592653589793 ;
public const double root2_2 = 1.4142135623730951 ;
public const double root2_3 = 1.7320508075688772 ;
public const double root2_5 = 2.23606797749979 ;
public const double root2_7 = 2.6457513110645907 ;
public const double root2_10 = 3.1622776601683795 ;
public const double root2_pi = 1.772453850905516 ;
public const double root2_e = 1.6487212707001282 ;
public const double root3_2 = 1.2599210498948732 ;
public const double root3_3 = 1.4422495703074083 ;
public const double root3_5 = 1.709975946676697 ;
public const double root3_7 = 1.9129311827723892 ;
public const double root3_10 = 2.154434690031884 ;
public const double root3_pi = 1.4645918875615234 ;
public const double root3_e = 1.3956124250860895 ;
public const double root4_2 = 1.189207115002721 ;
public const double root8_2 = 1.0905077326652577 ;
public const double root_12_2 = 1.0594630943592953 ;
public const double root16_2 = 1.0442737824274138 ;
public const double exp_m1 = 0.36787944117144233 ;
public const double exp_1 = 2.718281828459045 ;
public const double exp_pi = 23.14069263277927 ;
public const double ln_2 = 0.6931471805599453 ;
public const double ln_3 = 1.0986122886681098 ;
public const double ln_5 = 1.6094379124341003 ;
public const double ln_7 = 1.9459101490553132 ;
public const double ln_10 = 2.302585092994046 ;
public const double ln_pi = 1.1447298858494002 ;
public const double sin_0 = 0d ;
/// <summary>
/// Each sin_deg_ value for angle x equals the cos_deg_ value for 90 − x, for example sin_deg_15 and
/// cos_deg_75 are both 0.2588…. tan_deg_60 carries the same value as root2_3.
/// </summary>
public const double sin_deg_15 = 0.25881904510252074 ;
public const double sin_deg_30 = 0.5 ;
public const double sin_deg_45 = 0.7071067811865476 ;
public const double sin_deg_60 = 0.8660254037844386 ;
public const double sin_deg_75 = 0.9659258262890683 ;
public const double sin_deg_90 = 1d ;
public const double cos_0 = 1d ;
public const double cos_deg_15 = 0.9659258262890683 ;
public const double cos_deg_30 = 0.8660254037844386 ;
public const double cos_deg_45 = 0.7071067811865476 ;
public const double cos_deg_60 = 0.5 ;
public const double cos_deg_75 = 0.25881904510252074 ;
public const double cos_deg_90 = 0d ;
public const double tan_0 = 0d ;
public const double tan_deg_15 = 0.2679491924311227 ;
public const double tan_deg_30 = 0.5773502691896257 ;
public const double tan_deg_45 = 1d ;
public const double tan_deg_60 = 1.7320508075688772 ;
public const double tan_deg_75 = 3.732050807568877 ;
public const double zeta_0p5 = -1.4603545088095868 ;
public const double zeta_1p5 = 2.612375348685488 ;
public const double zeta_2 = 1.6449340668482264 ;
public const double zeta_2p5 = 1.341487257250917 ;
public const double zeta_3 = 1.2020569031595942 ;
public const double zeta_3p5 = 1.1267338673170566 ;
public const double zeta_4 = 1.0823232337111381 ;
public const double zeta_5 = 1.03692775514337 ;
public const double zeta_6 = 1.0173430619844492 ;
public const double zeta_7 = 1.008349277381923 ;
public const double zeta_8 = 1.0040773561979444 ;
public const double zeta_9 = 1.0020083928260821 ;
public const double zeta_10 = 1.000994575127818 ;
public const double zeta_11 = 1.0004941886041194 ;
public const double zeta_12 = 1.000246086553308 ;
public const double zeta_13 = 1.0001227133475785 ;
public const double zeta_14 = 1.0000612481350588 ;
public const double zeta_15 = 1.000030588236307 ;
public const double zeta_16 = 1.0000152822594086 ;
public const double zeta_17 = 1.0000076371976379 ;
public const double zeta_18 = 1.000003817293265 ;
public const double zeta_19 = 1.0000019082127165 ;
public const double zeta_20 = 1.0000009539620338 ;
public const double zeta_21 = 1.0000004769329869 ;
public const double zeta_22 = 1.0000002384505027 ;
public const double zeta_23 = 1.000000119219926 ;
public const double zeta_24 = 1.000000059608189 ;
public const double zeta_25 = 1.0000000298035034 ;
public const double zeta_m1 = -0.08333333333333333 ;
public const double zeta_m3 = 0.008333333333333333 ;
public const double zeta_m5 = -0.003968253968253968 ;
public const double zeta_m7 = 0.004166666666666667 ;
public const double zeta_m9 = -0.007575757575757576 ;
public const double zeta_m11 = 0.021092796092796094 ;
public const double zeta_m13 = -0.08333333333333333 ;
public const double euler_c = 0.5772156649015329 ;
public const double golden_ratio = 1.618033988749895 ;
public const double silver_ratio = 2.414213562373095 ;
public const double apery_constant = 1.2020569031595942 ;
public const double catalan_constant = 0.915965594177219 ;
public const double feigenbaum_1_constant = 4.66920160910299 ;
public const double feigenbaum_2_constant = 2.5029078750958926 ;
public const double feigenbaum_mu_infinity_constant = 3.569945671870945 ;
public const double gauss_constant = 0.8346268416740732 ;
public const double khinchin_0_constant = 2.6854520010653062 ;
public const double khinchin_m1_constant = 1.7454056624073468 ;
public const double levy_constant = 3.2758229187218113 ;
public const double meissel_mertens_constant = 0.26149721284764277 ;
public const double plastic_constant = 1.324717957244746 ;
public const double sierpinski_constant = 2.5849817595792532 ;
public const double artin_constant = 0.37395581361920227 ;
public const double landau_ramanujan_constant = 0.7642236535892206 ;
public const double twin_prime_constant = 0.6601618158468696 ;
public const double hardy_littlewood_c3_constant = 0.6351663546042712 ;
public const double hardy_littlewood_c4_constant = 0.3074948787583271 ;
public const double log_integral_2 = 1.045163780117493 ;
public const double soldners_constant = 1.451369234883381 ;
public const double bernstein_constant = 0.2801694990238691 ;
public const double dottie_constant = 0.7390851332151607 ;
public const double omega_constant = 0.5671432904097838 ;
public const double golomb_dickman_constant = 0.6243299885435508 ;
/// <summary>
/// Fractional prefixes are doubles because none of them is an integer.
/// </summary>
public const double deci = 0.1 ;
public const double centi = 0.01 ;
public const double milli = 0.001 ;
public const double micro = 1e-06 ;
public const double nano = 1e-09 ;
public const double pico = 1e-12 ;
public const double femto = 1e-15 ;
public const double atto = 1e-18 ;
public const double zepto = 1e-21 ;
public const double yocto = 1e-24 ;
/// <summary>
/// deca through giga fit in int, whose maximum is 2,147,483,647. tera through exa need long, since
/// 10^12 already exceeds the int range.
/// </summary>
public const int deca = 10 ;
public const int hecto = 100 ;
public const int kilo = 1000 ;
public const int mega = 1000000 ;
public const int giga = 1000000000 ;
public const long tera = 1000000000000L ;
public const long peta = 1000000000000000L ;
public const long exa = 1000000000000000000L ;
/// <summary>
/// zetta and larger are doubles because 10^21 exceeds long.MaxValue, which is about 9.22 × 10^18.
/// </summary>
public const double zetta = 1e+21 ;
public const double yotta = 1e+24 ;
public const double hella = 1e+27 ;
/// <summary>
/// Binary prefixes follow the same split: kibi through gibi (2^30) fit in int. tebi (2^40) through
/// exbi (2^60) need long.
/// </summary>
public const int kibi = 1024 ;
public const int mebi = 1048576 ;
public const int gibi = 1073741824 ;
public const long tebi = 1099511627776L ;
public const long pebi = 1125899906842624L ;
public const long exbi = 1152921504606846976L ;
public const int bit_per_byte = 8 ;
public const double percent = 0.01 ;
public const int second_per_minute = 60 ;
public const int minute_per_hour = 60 ;
public const int hour_per_day = 24 ;
/// <summary>
/// 365.2425 is the mean Gregorian year length in days. The per-year constants below are built from
/// it, so they give average values, not the length of any single calendar year.
/// </summary>
public const double day_per_year = 365.2425 ;
/// <summary>
/// The per_ pairs are reciprocals, for example minute_per_second = 1/60 ≈ 0.016667 and day_per_hour
/// = 1/24.
/// </summary>
public const double minute_per_second = 0.016666666666666666 ;
public const double hour_per_minute = 0.016666666666666666 ;
public const double day_per_hour = 0.041666666666666664 ;
public const double year_per_day = 0.002737907006988508 ;
public const int second_per_hour = 3600 ;
public const double hour_per_second = 0.0002777777777777778 ;
public const int second_per_day = 86400 ;
public const double day_per_second = 1.1574074074074073e-05 ;
/// <summary>
/// 86,400 seconds per day × 365.2425 days = 31,556,952 seconds; year_per_second is its reciprocal.
/// </summary>
public const double second_per_year = 3.1556952e+07 ;
public const double year_per_second = 3.168873850681143e-08 ;
public const double mm_per_inch = 25.4 ;
public const int inch_per_foot = 12 ;
public const double inch_per_mm = 0.03937007874015748 ;
public const double foot_per_inch = 0.08333333333333333 ;
public const double inch_per_um = 3.9370078740157485e-05 ;
public const double um_per_inch = 25400d ;
public const double cm_per_inch = 2.54 ;
public const double inch_per_cm = 0.3937007874015748 ;
public const double m_per_inch = 0.0254 ;
public const double inch_per_m = 39.37007874015748 ;
public const double mm_per_foot = 304.79999999999995 ;
public const double foot_per_mm = 0.0032808398950131237 ;
public const double cm_per_foot = 30.479999999999997 ;
public const double foot_per_cm = 0.03280839895013124 ;
public const double m_per_foot = 0.30479999999999996 ;
public const double foot_per_m = 3.280839895013124 ;
/// <summary>
/// degree_per_radian is 180/π ≈ 57.2958 and radian_per_degree is π/180. radian_per_cycle is 2π, and
/// cycle_per_radian is 1/(2π).
/// </summary>
public const double degree_per_radian = 57.29577951308232 ;
public const double radian_per_degree = 0.017453292519943295 ;
public const double gon_per_radian = 63.66197723675813 ;
public const double radian_per_gon = 0.015707963267948967 ;
public const double cycle_per_radian = 0.15915494309189535 ;
public const double radian_per_cycle = 6.283185307179586 ;
public const double brad_per_radian = 40.74366543152521 ;
public const double radian_per_brad = 0.02454369260617026 ;
public const string rcs_info_physics = "$URL: https://192.168.44.21:3793/svn/belredex_cs/HWT/trunk/tools/physics.cs $$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $$Author: user_b $$Id: physics.cs 3509 2021-10-11 07:59:15Z user_b $" ;
/// <summary>
/// Physical constants held as Dim values, so each carries its unit along with its number. Being
/// static readonly, they are fixed once static initialization of ts_tools has run.
/// </summary>
public static readonly Dim gaskonst ;
public static readonly Dim calory ;
public static readonly Dim mmHg ;
public static readonly Dim standard_druck ;
public static readonly Dim standard_beschl ;
public static readonly Dim avogadro_constant ;
public static readonly Dim boltzmann_constant ;
public static readonly Dim elektron_ladung ;
public static readonly Dim gravitation_constant ;
public static readonly Dim atom_masse ;
public static readonly Dim elektron_masse ;
public static readonly Dim muon_masse ;
public static readonly Dim neutron_masse ;
public static readonly Dim pion_masse ;
public static readonly Dim pion0_masse ;
public static readonly Dim proton_masse ;
public static readonly Dim planck_quantum ;
public static readonly Dim rydberg_energy ;
public static readonly Dim speed_light ;
public static readonly Dim vacuum_permeability ;
public static readonly Dim luft_molmasse ;
public static readonly Dim luft_gaskonst ;
public static readonly Dim wasser_tripelpunkt_temp ;
public static readonly Dim wasser_tripelpunkt_druck ;
public static readonly Dim wasser_kritpunkt_temp ;
public static readonly Dim wasser_kritpunkt_druck ;
public static readonly Dim wasser_kritpunkt_dichte ;
public static readonly Dim wasser_molmasse ;
public static readonly Dim wasser_gaskonst ;
public static readonly Dim british_thermal_unit ;
public const string rcs_info_rcs = "$URL: https://192.168.44.21:3793/svn/belredex_cs/HWT/trunk/tools/rcs.cs $$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $$Author: user_b $$Id: rcs.cs 3509 2021-10-11 07:59:15Z user_b $" ;
/// <summary>
/// Read-only strings assigned during static initialization of the class, like the other readonly
/// fields here.
/// </summary>
public static readonly string rcs_c_url ;
public static readonly string rcs_c_revision ;
public static readonly string rcs_c_date ;
public static readonly string rcs_c_author ;
public static readonly string rcs_c_id ;
public const string rcs_info_strings = "$URL: https://192.168.44.21:3793/svn/belredex_cs/HWT/trunk/tools/strings.cs $$Revision: 3539 $$Date: 2021-10-20 20:48:52 +0200 (Mi, 20 Okt 2021) $$Author: user_b $$Id: strings.cs 3539 2021-10-20 18:48:52Z user_b $" ;
public const char c_tab = '\t' ;
public const string s_tab = "\t" ;
public const char c_cr = '\r' ;
public const string s_cr = "\r" ;
public const char c_lf = '\n' ;
public const string s_lf = "\n" ;
public const char c_nbsp = '\u00A0' ;
public const string s_nbsp = "\u00A0" ;
public const char c_thin_space = '\u2006' ;
public const string s_thin_space = "\u2006" ;
public const char c_times = '\u00D7' ;
public const string s_times = "\u00D7" ;
public const char c_unequal = '\u2260' ;
public const string s_unequal = "\u2260" ;
public const string s_crlf = "\r\n" ;
public const char c_diameter = '\u00D8' ;
public const string s_diameter = "\u00D8" ;
public const string s_dot3 = "\u2026" ;
public const string s_arrow_r2 = "\u21D2" ;
public const string s_arrow_l2 = "\u21D0" ;
public const string s_arrow_lr2 = "\u21D4" ;
/// <summary>
/// Fixed array reference; the language makes the field readonly but not the elements, so code
/// holding it can still overwrite entries.
/// </summary>
public static readonly string [] control_char_names ;
private const char ANSI_DOS_QM = '<' ;
private const char ANSI_DOS_STAR = '>' ;
private const char DOS_DOT = '"' ;
private const int MATCHES_ARRAY_SIZE = 16 ;
public const string rcs_info_tools = "$URL: https://192.168.44.21:3793/svn/belredex_cs/HWT/trunk/tools/tools.cs $$Revision: 3585 $$Date: 2021-11-10 17:20:23 +0100 (Mi, 10 Nov 2021) $$Author: user_b $$Id: tools.cs 3585 2021-11-10 16:20:23Z user_b $" ;
/// <summary>
/// The compiler names property accessor methods get_X and set_X. Comparing a method name with these
/// prefixes tells reflection code whether the method is a property getter or setter.
/// </summary>
public const string property_getter_prefix = "get_" ;
public const string property_setter_prefix = "set_" ;
/// <summary>
/// One Random instance shared by every caller. System.Random gives no thread-safety guarantees, so
/// concurrent use needs outside coordination.
/// </summary>
public static Random o_random ;
public static int global_object_id ;
public const string rcs_info_vector = "$URL: https://192.168.44.21:3793/svn/belredex_cs/HWT/trunk/tools/vector.cs $$Revision: 3509 $$Date: 2021-10-11 09:59:15 +0200 (Mo, 11 Okt 2021) $$Author: user_b $$Id: vector.cs 3509 2021-10-11 07:59:15Z user_b $" ;


public static Dim convert2dim (object o) {
	if (o is Dim odim)
		return odim ;
	return ToDouble (o) ;
	}


/// <summary>
/// Walks a fastJSON object tree depth-first. Lists recurse into each item, and dictionaries are
/// first rewritten through f_modify_field and then recursed into value by value. Every other value
/// is left alone, and a null f_modify_field makes the call a plain walk.
/// </summary>
public static void step_json_tree (object tree, Func<KeyValuePair<string, object>, KeyValuePair<string, object>> f_modify_field) {
	List<object> l = tree as List<object> ;
	Dictionary<string, object> dict = tree as Dictionary<string, object> ;
	if (l != null)
		foreach (object o in l)
			step_json_tree (o, f_modify_field) ;
	else if (dict != null) {
		// The rewrite collects pairs into d_new instead of editing dict during the foreach,
		// because changing a Dictionary while enumerating it throws. d_new.Add throws if two
		// original keys map to the same new key, for example "length mm" and "length" both
		// becoming "length".
		if (f_modify_field != null) {
			Dictionary<string, object> d_new = new Dictionary<string, object> () ;
			foreach (KeyValuePair<string, object> kv in dict) {
				KeyValuePair<string, object> kv_mod = f_modify_field (kv) ;
				d_new . Add (kv_mod . Key, kv_mod . Value) ;
				}
			// Clearing and refilling the same dict instance keeps references from parent lists or
			// dictionaries valid, instead of swapping in a new object they would not see.
			dict . Clear () ;
			AddRange<string, object> (dict, d_new) ;
			}
		// Recursion runs on the already rewritten values. After to_json_dim these are Dim objects,
		// which are neither lists nor dictionaries, so that branch stops there.
		foreach (KeyValuePair<string, object> kv in dict)
			step_json_tree (kv . Value, f_modify_field) ;
		}
	}


/// <summary>
/// Field converter for step_json_tree that turns a numeric "name unit" entry into "name" with a Dim
/// value. Keys without a space pass through untouched. For example, "length mm" with value 25.4
/// becomes key "length" holding Dim_tools.redim(25.4, "mm").
/// </summary>
public static KeyValuePair<string, object> to_json_dim (KeyValuePair<string, object> kv) {
	if (! kv . Key . Contains (" "))
		return kv ;

	// The key must split on the space into exactly two parts. More than one separator leaves the
	// key malformed and throws, which is why add_json_dim strips spaces from the unit.
	string [] s = split (kv . Key, " ") ;
	if (s . Length != 2)
		throw new Exception ("to_json_dim: Key is malformed") ;

	double d = ToDouble (kv . Value) ;
	Dim dim = Dim_tools . redim (d, s [1]) ;
	KeyValuePair<string, object> kv_res = new KeyValuePair<string, object>(s [0], dim) ;
	return kv_res ;
	}


/// <summary>
/// Converts every "name unit" key in the tree, at any depth, in place. The tree object itself is
/// modified and nothing is returned.
/// </summary>
public static void redim_json (object tree) {
	step_json_tree (tree, to_json_dim) ;
	}


/// <summary>
/// Parses JSON text with fastJSON and converts unit-tagged keys back to Dim values. The result is
/// the same object graph the parser returned, usually a Dictionary or List.
/// </summary>
public static object parse_json_dim (string s) {
	object dict = Parse (s) ;
	redim_json (dict) ;
	return dict ;
	}


/// <summary>
/// Writes value into dict in the form that parse_json_dim reads back. Uses the indexer, so an
/// existing entry under the same key is overwritten instead of throwing.
/// </summary>
public static void add_json_dim (this Dictionary<string, object> dict, string key, Dim value, string s_dim) {
	// With no unit, the Dim object itself is stored under the plain key. It is then left to the
	// JSON serializer how a Dim is written.
	if (IsNullOrWhiteSpace (s_dim)) {
		dict [key] = value ;
		return ;
		}
	// Dim_tools.undim gives the bare number expressed in s_dim. Only that number is stored, with
	// the unit moving into the key.
	double d = Dim_tools . undim (value, s_dim) ;
	// Trim and space removal keep the key in the exact form "name unit" with a single space. For
	// example, key "length" with unit " m m " yields "length mm", which to_json_dim can split into
	// two parts.
	dict [key + " " + without (s_dim . Trim (), ' ')] = d ;
	}


/// <summary>
/// Round-trips a value: stores one inch as "length mm", serializes with ToNiceJSON, parses back
/// with parse_json_dim, and reads the entry under "length" as a Dim.
/// </summary>
public static void test_json () {
	Dictionary<string, object> dict = new Dictionary<string, object> () ;
	dict . add_json_dim ("length", Dim . inch, "mm") ;
	string s = ToNiceJSON (dict) ;
	object o = parse_json_dim (s) ;
	Dictionary<string, object> dict1 = o as Dictionary<string, object> ;
	Dim d = convert2dim (dict1 ["length"]) ;
	nop () ;
	}




/// <summary>
/// Case-insensitive ordering using culture_german2 rules: negative, zero or positive as a sorts
/// before, equal to or after b. String.Compare accepts nulls and orders null before any string.
/// </summary>
public static int ci_cmp_s (string a, string b) {
	return String . Compare (a, b, culture_german2, CompareOptions . IgnoreCase) ;
	}


/// <summary>
/// True when the culture-aware case-insensitive comparison is zero, which includes both arguments
/// being null.
/// </summary>
public static bool ci_equal_s (string a, string b) {
	return ci_cmp_s (a, b) == 0 ;
	}


/// <summary>
/// a must not be null, since the instance method is called on it, and a null b makes StartsWith
/// throw. An empty b always matches.
/// </summary>
public static bool ci_start_s (string a, string b) {
	return a . StartsWith (b, true, culture_german2) ;
	}


public static bool ci_end_s (string a, string b) {
	return a . EndsWith (b, true, culture_german2) ;
	}


/// <summary>
/// True when b occurs anywhere in a, ignoring case under culture_german2. An empty b is found at
/// index 0, so it always counts as contained, and a null argument makes IndexOf throw.
/// </summary>
public static bool ci_contains_s (string a, string b) {
	return culture_german2 . CompareInfo . IndexOf (a, b, CompareOptions . IgnoreCase) >= 0 ;
	}


/// <summary>
/// Builds the expression tree of e.AsQueryable() and hands it to a to_my_provider&lt;T&gt; built
/// around e. Query operators applied to the returned IQueryable are therefore sent to that
/// provider, not to the default LINQ-to-Objects one.
/// </summary>
public static IQueryable<T> make_queryable<T> (IEnumerable<T> e) {
	IQueryProvider o_provider = new to_my_provider<T> (e) ;
	IQueryable<T> o = e.AsQueryable<T> () ;
	return o_provider . CreateQuery<T> (o . Expression) ;
	}


/// <summary>
/// Swaps the two low bytes; all higher bits are dropped. For example, 0x1234 becomes 0x3412, and
/// 0xAB1234 also becomes 0x3412.
/// </summary>
public static int swap_bytes_16 (int a) {
	return (a >> 8) & 0xFF | ((a & 0xFF) << 8) ;
	}


/// <summary>
/// Reverses the three low bytes, so 0x123456 becomes 0x563412; the top byte of a is discarded.
/// </summary>
public static int swap_bytes_24 (int a) {
	return (a >> 16) & 0xFF | ((a >> 8) & 0xFF) << 8 | (a & 0xFF) << 16 ;
	}


/// <summary>
/// Reverses all four bytes, so 0x12345678 becomes 0x78563412. Masking after each right shift
/// removes sign-extension bits of a negative a, and a low byte of 0x80 or above moves into the sign
/// position, giving a negative result.
/// </summary>
public static int swap_bytes_32 (int a) {
	return (a >> 24) & 0xFF | ((a >> 16) & 0xFF) << 8 | ((a >> 8) & 0xFF) << 16 | (a & 0xFF) << 24 ;
	}


/// <summary>
/// 64-bit counterpart of swap_bytes_32. The int mask 0xFF widens to long, so each shifted byte
/// stays within 64-bit arithmetic.
/// </summary>
public static long swap_bytes_64 (long a) {
	return (a >> 56) & 0xFF | ((a >> 48) & 0xFF) << 8 | ((a >> 40) & 0xFF) << 16 | ((a >> 32) & 0xFF) << 24 |
		((a >> 24) & 0xFF) << 32 | ((a >> 16) & 0xFF) << 40 | ((a >> 8) & 0xFF) << 48 | (a & 0xFF) << 56 ;
	}


/// <summary>
/// Little-endian readers put the byte at ofs in the lowest position. Each reads ofs through ofs+n−1
/// and throws IndexOutOfRangeException if the array is too short.
/// </summary>
public static int get_8_le (byte [] a, int ofs) {
	return a [ofs] ;
	}


public static int get_16_le (byte [] a, int ofs) {
	return (a [ofs + 1] << 8) | a [ofs] ;
	}


public static int get_24_le (byte [] a, int ofs) {
	return (a [ofs + 2] << 16) | (a [ofs + 1] << 8) | a [ofs] ;
	}


/// <summary>
/// The top byte is shifted into the int sign bit, so bytes 00 00 00 80 read as a negative int
/// (int.MinValue). The 8-, 16- and 24-bit readers always return non-negative values.
/// </summary>
public static int get_32_le (byte [] a, int ofs) {
	return (a [ofs + 3] << 24) | (a [ofs + 2] << 16) | (a [ofs + 1] << 8) | a [ofs] ;
	}


/// <summary>
/// Each byte is cast to long before shifting, because C# masks int shift counts to five bits: an
/// int shifted by 32 would not move at all.
/// </summary>
public static long get_64_le (byte [] a, int ofs) {
	return ((long) a [ofs + 7] << 56) | ((long) a [ofs + 6] << 48) | ((long) a [ofs + 5] << 40) | ((long) a [ofs + 4] << 32) |
		((long) a [ofs + 3] << 24) | ((long) a [ofs + 2] << 16) | ((long) a [ofs + 1] << 8) | a [ofs] ;
	}


/// <summary>
/// A single byte has no order, so get_8_be returns the same value as get_8_le.
/// </summary>
public static int get_8_be (byte [] a, int ofs) {
	return a [ofs] ;
	}


/// <summary>
/// Big-endian readers put the byte at ofs in the highest position. For example, bytes 12 34 read as
/// 0x1234 here and as 0x3412 with get_16_le.
/// </summary>
public static int get_16_be (byte [] a, int ofs) {
	return (a [ofs] << 8) | a [ofs + 1] ;
	}


public static int get_24_be (byte [] a, int ofs) {
	return (a [ofs] << 16) | (a [ofs + 1] << 8) | a [ofs + 2] ;
	}


public static int get_32_be (byte [] a, int ofs) {
	return (a [ofs] << 24) | (a [ofs + 1] << 16) | (a [ofs + 2] << 8) | a [ofs + 3] ;
	}


public static long get_64_be (byte [] a, int ofs) {
	return ((long) a [ofs] << 56) | ((long) a [ofs + 1] << 48) | ((long) a [ofs + 2] << 40) | ((long) a [ofs + 3] << 32) |
		((long) a [ofs + 4] << 24) | ((long) a [ofs + 5] << 16) | ((long) a [ofs + 6] << 8) | a [ofs + 7] ;
	}


/// <summary>
/// endian is ignored because a single byte reads the same either way. The wider get_ methods select
/// the _le reader for tq_endian.le and the _be reader for any other value.
/// </summary>
public static int get_8 (byte [] a, int ofs, tq_endian endian) {
	return a [ofs] ;
	}


public static int get_16 (byte [] a, int ofs, tq_endian endian) {
	return endian == tq_endian . le ? get_16_le (a, ofs) : get_16_be (a, ofs) ;
	}


public static int get_24 (byte [] a, int ofs, tq_endian endian) {
	return endian == tq_endian . le ? get_24_le (a, ofs) : get_24_be (a, ofs) ;
	}


public static int get_32 (byte [] a, int ofs, tq_endian endian) {
	return endian == tq_endian . le ? get_32_le (a, ofs) : get_32_be (a, ofs) ;
	}


public static long get_64 (byte [] a, int ofs, tq_endian endian) {
	return endian == tq_endian . le ? get_64_le (a, ofs) : get_64_be (a, ofs) ;
	}


/// <summary>
/// Writers store the lowest n bytes of value and silently drop higher bits. Negative values are
/// written in two's complement, so set_16_le with −1 writes FF FF.
/// </summary>
public static void set_8_le (byte [] a, int ofs, int value) {
	a [ofs] = (byte) (value & 0xFF) ;
	}


/// <summary>
/// Low byte first: writing 0x1234 at ofs 0 gives a[0] = 0x34 and a[1] = 0x12, which get_16_le reads
/// back as 0x1234.
/// </summary>
public static void set_16_le (byte [] a, int ofs, int value) {
	a [ ofs] = (byte) (value & 0xFF) ;
	a [ofs + 1] = (byte) ((value >> 8) & 0xFF) ;
	}


public static void set_24_le (byte [] a, int ofs, int value) {
	a [ ofs] = (byte) (value & 0xFF) ;
	a [ofs + 1] = (byte) ((value >> 8) & 0xFF) ;
	a [ofs + 2] = (byte) ((value >> 16) & 0xFF) ;
	}


public static void set_32_le (byte [] a, int ofs, int value) {
	a [ ofs] = (byte) (value & 0xFF) ;
	a [ofs + 1] = (byte) ((value >> 8) & 0xFF) ;
	a [ofs + 2] = (byte) ((value >> 16) & 0xFF) ;
	a [ofs + 3] = (byte) ((value >> 24) & 0xFF) ;
	}


/// <summary>
/// Shifting the long value keeps all 64 bits available; ofs through ofs+7 must lie inside the
/// array.
/// </summary>
public static void set_64_le (byte [] a, int ofs, long value) {
	a [ ofs] = (byte) (value & 0xFF) ;
	a [ofs + 1] = (byte) ((value >> 8) & 0xFF) ;
	a [ofs + 2] = (byte) ((value >> 16) & 0xFF) ;
	a [ofs + 3] = (byte) ((value >> 24) & 0xFF) ;
	a [ofs + 4] = (byte) ((value >> 32) & 0xFF) ;
	a [ofs + 5] = (byte) ((value >> 40) & 0xFF) ;
	a [ofs + 6] = (byte) ((value >> 48) & 0xFF) ;
	a [ofs + 7] = (byte) ((value >> 56) & 0xFF) ;
	}


/// <summary>
/// Identical to set_8_le, since a single byte has no order.
/// </summary>
public static void set_8_be (byte [] a, int ofs, int value) {
	a [ofs] = (byte) (value & 0xFF) ;
	}
}
}
