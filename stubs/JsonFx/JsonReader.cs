// Stand-in for JsonFx's JsonReader: parses JSON text with System.Text.Json into plain values
// (objects Dictionary<string, object>, arrays object[], whole numbers int or long, other numbers
// double, bool, string, null).
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace JsonFx.Json {
	public class JsonReader {
		string text_;

		public JsonReader(string text) {
			text_ = text;
		}

		public T Deserialize<T>() {
			return Deserialize<T>(text_);
		}

		public static T Deserialize<T>(string text) {
			if (string.IsNullOrEmpty(text)) return default(T);
			object value;
			using (JsonDocument doc = JsonDocument.Parse(text)) {
				value = ToValue(doc.RootElement);
			}
			return (T)ConvertTo(value, typeof(T));
		}

		// A value that is not of the asked type gives that type's default.
		static object ConvertTo(object value, Type type) {
			if (value == null || type.IsInstanceOfType(value)) return value;
			if (type.IsArray && value is object[]) {
				object[] src = (object[])value;
				Array arr = Array.CreateInstance(type.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) arr.SetValue(ConvertTo(src[i], type.GetElementType()), i);
				return arr;
			}
			if (type == typeof(string) && !(value is Dictionary<string, object>) && !(value is object[])) {
				return Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
			}
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) {
				return Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
			}
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		}

		static object ToValue(JsonElement e) {
			switch (e.ValueKind) {
			case JsonValueKind.Object:
				Dictionary<string, object> dict = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ToValue(p.Value);
				return dict;
			case JsonValueKind.Array:
				List<object> list = new List<object>();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(ToValue(item));
				return list.ToArray();
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				int i; long l;
				if (e.TryGetInt32(out i)) return i;
				if (e.TryGetInt64(out l)) return l;
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
			}
		}
	}
}
