/*
 * Reads or writes a member of any object by name. It tries, in turn, a field found by
 * GetRuntimeField, a property found by GetProperty and, for a DynamicObject, a C# runtime binder
 * call. A name that matches nothing returns null on read and is ignored on write, so a caller
 * cannot tell a missing member from a null value.
 */
using System;
using System.Reflection;
using System.Dynamic;
using Microsoft.CSharp.RuntimeBinder;

namespace ns_tools {
	public class ts_dyna {
		public static object get_dynamic_member(object obj, string memberName) {
			// Builds a GetMember binder with one argument info for the receiver and the object's
			// own type as context, then invokes it through a newly created call site; nothing is
			// cached between calls.
			var binder = Microsoft.CSharp.RuntimeBinder.Binder.GetMember(CSharpBinderFlags.None, memberName, obj.GetType(), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) });
			var callsite = System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, object, object>>.Create(binder);
			return callsite.Target(callsite, obj);
		}

		public static void set_dynamic_member(object obj, string memberName, object value) {
			// SetMember needs two argument infos, one for the receiver and one for the value.
			var binder = Microsoft.CSharp.RuntimeBinder.Binder.SetMember(CSharpBinderFlags.None, memberName, obj.GetType(), new CSharpArgumentInfo[] { CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null), CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null) });
			var callsite = System.Runtime.CompilerServices.CallSite<Func<System.Runtime.CompilerServices.CallSite, object, object, object>>.Create(binder);
			callsite.Target(callsite, obj, value);
		}

		public static object get_dyna_field(object source, string name) {
			Type t = source.GetType();

			// Fields are tried before properties, so a field wins over a property of the same
			// name; a null source throws at GetType.
			FieldInfo fi = t.GetRuntimeField(name);

			if(fi != null) {
				return fi.GetValue(source);
			}

			PropertyInfo p = t.GetProperty(name);

			if(p != null) {
				return p.GetValue(source);
			}

			// the following is an interesting way to access fields dynamically.
			DynamicObject duck = source as DynamicObject;

			if(duck != null) {
				return get_dynamic_member(duck, name);
			}

			return null;
		}

		public static void set_dyna_field(object source, string name, object value) {
			Type t = source.GetType();

			FieldInfo fi = t.GetRuntimeField(name);

			if(fi != null) {
				fi.SetValue(source, value);
				return;
			}

			PropertyInfo p = t.GetProperty(name);

			if(p != null) {
				p.SetValue(source, value);
				return;
			}

			// the following is an interesting way to access fields dynamically.
			DynamicObject duck = source as DynamicObject;

			if(duck != null) {
				set_dynamic_member(duck, name, value);
				return;
			}
		}
	}
}
