using System.Collections.Generic;
using System.Text.Json;

namespace MitaTro {
/// <summary>
/// Reads JSON text into plain values: objects as Dictionary&lt;string, object&gt;, arrays as
/// List&lt;object&gt;, whole numbers as long, other numbers as double, strings, bools and null as
/// themselves. Malformed text throws.
/// </summary>
public class JSONAccess
{
	private static JSONAccess _instance;

	public static JSONAccess instance {
		get {
			if (_instance == null)
				_instance = new JSONAccess();
			return _instance;
		}
	}

	public Dictionary<string, object> parseJSON(string text)
	{
		using (JsonDocument document = JsonDocument.Parse(text)) {
			return (Dictionary<string, object>)toValue(document.RootElement);
		}
	}

	private object toValue(JsonElement element)
	{
		switch (element.ValueKind) {
		case JsonValueKind.Object:
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			foreach (JsonProperty property in element.EnumerateObject())
				dictionary[property.Name] = toValue(property.Value);
			return dictionary;
		case JsonValueKind.Array:
			List<object> list = new List<object>();
			foreach (JsonElement item in element.EnumerateArray())
				list.Add(toValue(item));
			return list;
		case JsonValueKind.String:
			return element.GetString();
		case JsonValueKind.Number:
			long number;
			if (element.TryGetInt64(out number))
				return number;
			return element.GetDouble();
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
