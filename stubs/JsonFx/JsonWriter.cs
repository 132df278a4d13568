// Stand-in for JsonFx's JsonWriter: writes dictionaries and Hashtables as objects, arrays and lists
// as arrays, strings escaped (System.Text.Json's encoding), numbers in the invariant culture.
using System;
using System.Collections;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace JsonFx.Json {
	public class JsonWriter {
		StringBuilder sb_;

		public JsonWriter(StringBuilder sb) {
			sb_ = sb;
		}

		public static string Serialize(object value) {
			StringBuilder sb = new StringBuilder();
			Write(sb, value);
			return sb.ToString();
		}

		static readonly JsonSerializerOptions stringOptions_ = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		static void Write(StringBuilder sb, object value) {
			if (value == null) {
				sb.Append("null");
			} else if (value is string) {
				sb.Append(JsonSerializer.Serialize(value.ToString(), stringOptions_));
			} else if (value is bool) {
				sb.Append((bool)value ? "true" : "false");
			} else if (value is IDictionary) {
				sb.Append('{');
				bool first = true;
				// A Hashtable's order changes from run to run (string hashes are seeded), so its keys
				// are written sorted; other dictionaries keep their own order.
				IDictionary dict = (IDictionary)value;
				ArrayList keys = new ArrayList(dict.Keys);
				if (value is Hashtable) keys.Sort(StringComparer.Ordinal);
				foreach (object key in keys) {
					if (!first) sb.Append(',');
					first = false;
					Write(sb, Convert.ToString(key, CultureInfo.InvariantCulture));
					sb.Append(':');
					Write(sb, dict[key]);
				}
				sb.Append('}');
			} else if (value is IEnumerable) {
				sb.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)value) {
					if (!first) sb.Append(',');
					first = false;
					Write(sb, item);
				}
				sb.Append(']');
			} else {
				sb.Append(((IFormattable)value).ToString(null, CultureInfo.InvariantCulture));
			}
		}
	}
}
