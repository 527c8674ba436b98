// Stand-in for the fastJSON library (not served by NuGet), written for WT20 with the members its code calls.
// The work is handed on to Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace fastJSON
{
	public static class JSON
	{
		/// <summary> objects that are values rather than records (IComparable, such as a Dim) are written as their text </summary>
		class value_converter : JsonConverter
		{
			public override bool CanConvert(Type t) => t.IsClass && t != typeof(string) && typeof(IComparable).IsAssignableFrom(t);
			public override bool CanRead => false;
			public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer) => throw new NotSupportedException();
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue(value.ToString());
		}

		/// <summary> as fastJSON: fields and properties with a setter; a property without one (such as as_json) is left out </summary>
		class member_resolver : DefaultContractResolver
		{
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
			{
				var p = base.CreateProperty(member, ms);
				if (member is PropertyInfo pi && !pi.CanWrite)
					p.Ignored = true;
				return p;
			}
		}
		static readonly member_resolver resolver = new member_resolver();

		static JsonSerializerSettings settings(Formatting f) => new JsonSerializerSettings {
			Formatting = f,
			ContractResolver = resolver,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			Converters = { new value_converter() },
		};

		/// <summary> JSON text to Dictionary&lt;string,object&gt;, List&lt;object&gt;, long, double, string, bool or null </summary>
		public static object Parse(string json)
		{
			using (var reader = new JsonTextReader(new System.IO.StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
				return to_object(JToken.ReadFrom(reader));
		}

		static object to_object(JToken t)
		{
			switch (t.Type) {
				case JTokenType.Object: return ((JObject)t).Properties().ToDictionary(p => p.Name, p => to_object(p.Value));
				case JTokenType.Array: return t.Select(to_object).ToList();
				case JTokenType.Null: case JTokenType.Undefined: return null;
				default: return ((JValue)t).Value;
			}
		}

		public static string ToJSON(object obj) => JsonConvert.SerializeObject(obj, settings(Formatting.None));

		public static string ToNiceJSON(object obj) => JsonConvert.SerializeObject(obj, settings(Formatting.Indented));
	}
}
