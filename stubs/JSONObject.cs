// Stand-in for the third-party JSONObject class that the Widow ad code and the account service
// read their JSON with. It is not the real one: a thin wrapper over System.Text.Json.Nodes with
// only the members the game's scripts call.
using System.Text.Json.Nodes;

public class JSONObject
{
	private readonly JsonNode node;

	/// <summary>An empty JSON object, filled with AddField.</summary>
	public JSONObject()
	{
		node = new JsonObject();
	}

	public JSONObject(string json)
	{
		node = JsonNode.Parse(json);
	}

	private JSONObject(JsonNode node)
	{
		this.node = node;
	}

	/// <summary>The field's value, or null when this is not an object or has no such field.</summary>
	public JSONObject this[string key]
	{
		get
		{
			JsonNode value;
			JsonObject obj = node as JsonObject;
			return obj != null && obj.TryGetPropertyValue(key, out value) ? new JSONObject(value) : null;
		}
	}

	/// <summary>The list's element, or null when this is not a list or the index is outside it.</summary>
	public JSONObject this[int index]
	{
		get
		{
			JsonArray array = node as JsonArray;
			return array != null && index >= 0 && index < array.Count ? new JSONObject(array[index]) : null;
		}
	}

	/// <summary>Elements of a list or fields of an object; 0 for a plain value.</summary>
	public int Count
	{
		get
		{
			if (node is JsonArray) return ((JsonArray)node).Count;
			if (node is JsonObject) return ((JsonObject)node).Count;
			return 0;
		}
	}

	public void AddField(string name, string value)
	{
		((JsonObject)node)[name] = value;
	}

	public void AddField(string name, bool value)
	{
		((JsonObject)node)[name] = value;
	}

	/// <summary>A string's text without quotes; any other value as its JSON text.</summary>
	public string ToStringUnquoted()
	{
		string text;
		JsonValue value = node as JsonValue;
		return value != null && value.TryGetValue(out text) ? text : ToString();
	}

	/// <summary>true for JSON true or the string "true"; else false.</summary>
	public bool ToBool()
	{
		bool result;
		JsonValue value = node as JsonValue;
		if (value != null && value.TryGetValue(out result)) return result;
		return bool.TryParse(ToStringUnquoted(), out result) && result;
	}

	/// <summary>A number (truncated) or a numeric string; else 0.</summary>
	public int ToInt()
	{
		double number;
		JsonValue value = node as JsonValue;
		if (value != null && value.TryGetValue(out number)) return (int)number;
		int result;
		return int.TryParse(ToStringUnquoted(), out result) ? result : 0;
	}

	/// <summary>The JSON text.</summary>
	public override string ToString()
	{
		return node == null ? "null" : node.ToJsonString();
	}
}
