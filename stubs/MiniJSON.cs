// Stand-in for MiniJSON: hands on to System.Text.Json.
// Objects come back as Dictionary<string, object>, arrays as List<object>, numbers as long or double.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		public static string Serialize (object obj) { return JsonSerializer.Serialize(obj); }

		/// <summary>
		/// A null string throws here; MiniJSON itself returns null.
		/// </summary>
		public static object Deserialize (string json) { return Read(JsonDocument.Parse(json).RootElement); }

		static object Read (JsonElement element)
		{
			switch (element.ValueKind) {
				case JsonValueKind.Object: return element.EnumerateObject().ToDictionary(p => p.Name, p => Read(p.Value));
				case JsonValueKind.Array: return element.EnumerateArray().Select(Read).ToList();
				case JsonValueKind.String: return element.GetString();
				case JsonValueKind.Number: long number; return element.TryGetInt64(out number) ? (object)number : element.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
