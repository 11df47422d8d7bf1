// Stand-in for the JSON class that ships with UnityHTTP: encoding and decoding hand on to
// System.Text.Json. Objects decode to Hashtable, arrays to ArrayList, whole numbers to int (long
// when too large), other numbers to double.
using System.Collections;
using System.Text.Json;
using System.Text.Json.Nodes;

public class JSON
{
	public static object JsonDecode(string json)
	{
		if (string.IsNullOrEmpty(json))
		{
			return null;
		}
		try
		{
			using (JsonDocument document = JsonDocument.Parse(json))
			{
				return Decode(document.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	private static object Decode(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				foreach (JsonProperty property in element.EnumerateObject())
				{
					table[property.Name] = Decode(property.Value);
				}
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in element.EnumerateArray())
				{
					list.Add(Decode(item));
				}
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				int intValue;
				long longValue;
				if (element.TryGetInt32(out intValue))
				{
					return intValue;
				}
				if (element.TryGetInt64(out longValue))
				{
					return longValue;
				}
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}

	/// <summary>
	/// Hashtable and other dictionaries become objects (their keys as strings), lists become
	/// arrays.
	/// </summary>
	public static string JsonEncode(object json)
	{
		return Encode(json).ToJsonString();
	}

	private static JsonNode Encode(object value)
	{
		IDictionary dictionary = value as IDictionary;
		if (dictionary != null)
		{
			JsonObject result = new JsonObject();
			foreach (DictionaryEntry entry in dictionary)
			{
				result[entry.Key.ToString()] = Encode(entry.Value);
			}
			return result;
		}
		if (value is IEnumerable && !(value is string))
		{
			JsonArray result = new JsonArray();
			foreach (object item in (IEnumerable)value)
			{
				result.Add(Encode(item));
			}
			return result;
		}
		return value == null ? null : JsonValue.Create(value);
	}
}
