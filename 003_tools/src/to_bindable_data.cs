using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace ns_tools {

	/// <summary> a wrapper that refreshes the bindings of its record by member name ("betrp.frostschutz") </summary>
	public interface ti_bindable_data {
		void refresh(string name);
	}

	/// <summary>
	/// wrapper of a record (result row, input data) for data binding: a grid column or a field binds to "WT_bound.n_l";
	/// the public fields and properties of the record show as properties, and refresh(name) tells the bindings that a value changed
	/// </summary>
	public class to_bindable_data<T> : CustomTypeDescriptor, INotifyPropertyChanged, ti_bindable_data {
		public T rec { get; }

		public event PropertyChangedEventHandler PropertyChanged;

		public to_bindable_data(T _rec) {
			rec = _rec;
		}

		public void refresh(string name) {
			// A dotted name refreshes the nested wrapper with the rest of the name, then signals
			// only the head: "betrp.frostschutz" signals "betrp".
			var dot = name.IndexOf('.');
			var head = dot < 0 ? name : name.Substring(0, dot);
			if (dot >= 0 && GetProperties()[head]?.GetValue(this) is ti_bindable_data inner) {
				inner.refresh(name.Substring(dot + 1));
			}
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(head));
		}

		/// <summary>
		/// Built once per closed type T, since each to_bindable_data&lt;T&gt; has its own static
		/// field; members of a subclass of T are not listed.
		/// </summary>
		static PropertyDescriptorCollection s_props;

		public override PropertyDescriptorCollection GetProperties() {
			if (s_props == null) {
				var l = new List<PropertyDescriptor>();
				foreach (var f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance)) {
					// Readonly fields become read-only properties.
					l.Add(new to_member_descriptor(f.Name, f.FieldType, f.GetValue, f.IsInitOnly ? null : (Action<object, object>)f.SetValue));
				}
				// Indexers and write-only properties are left out.
				foreach (var p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0 && p.CanRead)) {
					l.Add(new to_member_descriptor(p.Name, p.PropertyType, p.GetValue, p.CanWrite ? (Action<object, object>)p.SetValue : null));
				}
				s_props = new PropertyDescriptorCollection(l.ToArray(), true);
			}
			return s_props;
		}

		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes) {
			return GetProperties();
		}

		/// <summary>
		/// Bindings hand the wrapper to the descriptors, which reach the record through record().
		/// </summary>
		public override object GetPropertyOwner(PropertyDescriptor pd) {
			return this;
		}

		/// <summary> one field or property of the record, read and written through the wrapper </summary>
		class to_member_descriptor : PropertyDescriptor {
			readonly Type type;
			readonly Func<object, object> f_get;
			readonly Action<object, object> f_set;

			public to_member_descriptor(string name, Type _type, Func<object, object> _f_get, Action<object, object> _f_set) : base(name, null) {
				type = _type;
				f_get = _f_get;
				f_set = _f_set;
			}

			static object record(object component) {
				return component is to_bindable_data<T> b ? b.rec : component;
			}

			public override Type ComponentType => typeof(to_bindable_data<T>);
			public override bool IsReadOnly => f_set == null;
			public override Type PropertyType => type;
			public override bool CanResetValue(object component) { return false; }
			public override void ResetValue(object component) { }
			public override bool ShouldSerializeValue(object component) { return false; }

			public override object GetValue(object component) {
				return f_get(record(component));
			}

			public override void SetValue(object component, object value) {
				f_set(record(component), value);
				(component as to_bindable_data<T>)?.PropertyChanged?.Invoke(component, new PropertyChangedEventArgs(Name));
			}
		}
	}
}
