// Stand-in for MiniJSON: Json.Deserialize hands the parsing to System.Text.Json and returns the
// plain values the scripts expect: Dictionary<string, object> for an object, List<object> for an
// array, string, long (whole numbers) or double, bool, or null.
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>
		/// The parsed value, or null when the text is empty or not valid JSON.
		/// </summary>
		public static object Deserialize(string json)
		{
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			try
			{
				using (var document = JsonDocument.Parse(json))
				{
					return ToValue(document.RootElement);
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object ToValue(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
				{
					var dictionary = new Dictionary<string, object>();
					foreach (var property in element.EnumerateObject())
					{
						dictionary[property.Name] = ToValue(property.Value);
					}
					return dictionary;
				}
				case JsonValueKind.Array:
				{
					var list = new List<object>();
					foreach (var item in element.EnumerateArray())
					{
						list.Add(ToValue(item));
					}
					return list;
				}
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
				{
					long whole;
					if (element.TryGetInt64(out whole))
					{
						return whole;
					}
					return element.GetDouble();
				}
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
