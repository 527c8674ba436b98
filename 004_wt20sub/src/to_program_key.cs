/*
 * Holds one program key record: an id, who made it, two dates and a 16-bit flags word. Six boolean
 * properties each read and write one bit of that word. The record can be copied or cloned, and it
 * converts to and from a string-keyed dictionary. In that dictionary the flags are stored as a
 * single integer, while individual boolean entries are also accepted on input.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ns_tools;
using static ns_tools.ts_tools;

namespace ns_wt20 {
public class to_program_key: ti_copy_from, ti_ini_dict {

public const string cn_file_id = "file_id";
public string file_id { get => _file_id; set => _file_id = value; }
public string _file_id = "";

public const string cn_made_by = "made_by";
public string made_by { get => _made_by; set => _made_by = value; }
public string _made_by = "";

public const string cn_made_on = "made_on";
public DateTime made_on { get => _made_on; set => _made_on = value; }
public DateTime _made_on;

public const string cn_ablaufdatum = "ablaufdatum";
public DateTime ablaufdatum { get => _ablaufdatum; set => _ablaufdatum = value; }
public DateTime _ablaufdatum;

public const string cn_flags = "flags";
public ushort flags { get => _flags; set => _flags = value; }
public ushort _flags = 0;

public const string cn_ablauf = "ablauf";
/// <summary>
/// Bit 0 of flags. Each flag setter first clears its mask bit and then sets it again only when the
/// value is true, which leaves the other bits untouched. allow_dbt to allow_price use bits 1 to 5,
/// with masks 0x2 to 0x20.
/// </summary>
public bool ablauf { get => ( flags & 0x1 ) != 0; set { ushort mask = 0x1; flags &= (ushort)~mask; if( value ) flags |= mask; } }

public const string cn_allow_dbt = "allow_dbt";
public bool allow_dbt { get => ( flags >> 1 & 0x1 ) != 0; set { ushort mask = 0x2; flags &= (ushort)~mask; if( value ) flags |= mask; } }

public const string cn_allow_non_official = "allow_non_official";
public bool allow_non_official { get => ( flags >> 2 & 0x1 ) != 0; set { ushort mask = 0x4; flags &= (ushort)~mask; if( value ) flags |= mask; } }

public const string cn_allow_special = "allow_special";
public bool allow_special { get => ( flags >> 3 & 0x1 ) != 0; set { ushort mask = 0x8; flags &= (ushort)~mask; if( value ) flags |= mask; } }

public const string cn_allow_calc_opt = "allow_calc_opt";
public bool allow_calc_opt { get => ( flags >> 4 & 0x1 ) != 0; set { ushort mask = 0x10; flags &= (ushort)~mask; if( value ) flags |= mask; } }

public const string cn_allow_price = "allow_price";
public bool allow_price { get => ( flags >> 5 & 0x1 ) != 0; set { ushort mask = 0x20; flags &= (ushort)~mask; if( value ) flags |= mask; } }

/// <summary>
/// The cast throws InvalidCastException if src0 is not a to_program_key. The booleans come across
/// through flags.
/// </summary>
public virtual void copy_from( object src0 ) {
to_program_key src = (to_program_key)src0;
this.file_id = src.file_id;
this.made_by = src.made_by;
this.made_on = src.made_on;
this.ablaufdatum = src.ablaufdatum;
this.flags = src.flags;
}


public to_program_key Clone() {
// Passes the runtime type to create_object, then fills the new object with copy_from.
var res = create_object< to_program_key >( this.GetType() );
res.copy_from( this );
return res;
}//Clone

public Dictionary< string, object > as_dict() {
Dictionary< string, object > d = new Dictionary< string, object >();
set_dict( d, cn_file_id, _file_id );
set_dict( d, cn_made_by, _made_by );
set_dict( d, cn_made_on, _made_on );
set_dict( d, cn_ablaufdatum, _ablaufdatum );
// Only the combined flags word is written, as an int. The boolean flag keys are not written.
set_dict( d, cn_flags, (int)_flags );
return d;
}//as_dict

public void extract_dict( Dictionary< string, object > d ) {
try_get_dict( d, cn_file_id, ref _file_id );
try_get_dict( d, cn_made_by, ref _made_by );
try_get_dict( d, cn_made_on, ref _made_on );
try_get_dict( d, cn_ablaufdatum, ref _ablaufdatum );
// Keys that are missing leave their fields as they were. The flags word is read before the
// single-flag keys, so those keys override individual bits. For example, flags 1 followed by
// allow_dbt true gives 3.
try_get_dict( d, cn_flags, ref _flags );
bool b1 = false;
if( try_get_dict( d, cn_ablauf, ref b1 ) ) ablauf = b1;
bool b2 = false;
if( try_get_dict( d, cn_allow_dbt, ref b2 ) ) allow_dbt = b2;
bool b3 = false;
if( try_get_dict( d, cn_allow_non_official, ref b3 ) ) allow_non_official = b3;
bool b4 = false;
if( try_get_dict( d, cn_allow_special, ref b4 ) ) allow_special = b4;
bool b5 = false;
if( try_get_dict( d, cn_allow_calc_opt, ref b5 ) ) allow_calc_opt = b5;
bool b6 = false;
if( try_get_dict( d, cn_allow_price, ref b6 ) ) allow_price = b6;
}//extract_dict

}//to_program_key

}//ns_wt20
