// Stand-in for the MiniJSON reader, built on the framework's JSON reader: objects as Hashtables
// whose keys enumerate in the document's order, arrays as ArrayLists, numbers as doubles. A text
// that is not JSON gives null.
using System.Collections;
using System.Collections.Specialized;
using System.Text.Json;

public class MiniJSON
{
	public static object jsonDecode(string json)
	{
		try
		{
			using (JsonDocument document = JsonDocument.Parse(json))
				return Decode(document.RootElement);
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
			OrderedHashtable table = new OrderedHashtable();
			foreach (JsonProperty property in element.EnumerateObject())
				table[property.Name] = Decode(property.Value);
			return table;
		case JsonValueKind.Array:
			ArrayList list = new ArrayList();
			foreach (JsonElement item in element.EnumerateArray())
				list.Add(Decode(item));
			return list;
		case JsonValueKind.String:
			return element.GetString();
		case JsonValueKind.Number:
			return element.GetDouble();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}

	private class OrderedHashtable : Hashtable
	{
		private readonly OrderedDictionary order = new OrderedDictionary();

		public override object this[object key]
		{
			get { return base[key]; }
			set
			{
				base[key] = value;
				order[key] = value;
			}
		}

		public override IDictionaryEnumerator GetEnumerator()
		{
			return order.GetEnumerator();
		}
	}
}
