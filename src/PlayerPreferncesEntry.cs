/*
 * Holds one preference as a key, a string value and a numeric type code, and converts it to a JSON
 * object with the fields key, value and type.
 */
using UnityEngine;

public class PlayerPreferncesEntry
{
	public string key;

	public string val;

	public int type;

	public PlayerPreferncesEntry(string key, string val, int type)
	{
		this.key = key;
		this.val = val;
		this.type = type;
	}

	public JSONObject toJSONObject()
	{
		JSONObject jSONObject = new JSONObject();
		jSONObject.AddField("key", key);
		jSONObject.AddField("value", val);
		jSONObject.AddField("type", type);
		return jSONObject;
	}
}
