// Replacement for JSONObject: reads JSON text (parsed by the LitJson package) and gives fields by name.
using LitJson;

public class JSONObject
{
	readonly JsonData data;

	JSONObject(JsonData data)
	{
		this.data = data;
	}

	public JSONObject(string str, int maxDepth, bool storeExcessLevels, bool strict)
	{
		data = JsonMapper.ToObject(str);
	}

	public JSONObject this[string key]
	{
		get { return data != null && data.IsObject && data.ContainsKey(key) ? new JSONObject(data[key]) : null; }
	}

	public float n
	{
		get
		{
			if (data == null) return 0;
			if (data.IsDouble) return (float)(double)data;
			if (data.IsInt) return (int)data;
			if (data.IsLong) return (long)data;
			return 0;
		}
	}

	public string str
	{
		get { return data != null && data.IsString ? (string)data : null; }
	}
}
