// Library replacement: the part of SimpleJSON the scripts call (JSON.Parse, JSONNode with [string],
// [int], Count, AsInt, AsFloat), written over System.Text.Json. A missing key or index gives an
// empty node that reads as 0.
using System.Globalization;
using System.Text.Json.Nodes;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text) => new JSONNode(JsonNode.Parse(text));
	}

	public class JSONNode
	{
		readonly JsonNode node;
		internal JSONNode(JsonNode node) { this.node = node; }

		public JSONNode this[string key] => new JSONNode(node is JsonObject o && o.TryGetPropertyValue(key, out JsonNode v) ? v : null);
		public JSONNode this[int index] => new JSONNode(node is JsonArray a && index >= 0 && index < a.Count ? a[index] : null);
		public int Count => node is JsonArray a ? a.Count : node is JsonObject o ? o.Count : 0;
		public string Value => node is JsonValue v && v.TryGetValue(out string s) ? s : node?.ToJsonString() ?? "";
		public int AsInt => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
		public float AsFloat => float.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0;
	}
}
