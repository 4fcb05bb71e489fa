// Stand-in for the JSONObject asset (Unity Asset Store, global namespace), over Newtonsoft.Json's JToken:
// parse a text, GetField by name, n (number), str (string), type, and ToString (compact JSON, numbers exact).
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

	public Type type = Type.NULL;
	public float n;
	public string str;

	JToken mToken;

	/// <summary>Parses str; text that is not JSON gives a NULL object. maxDepth, storeExcessLevels and strict are not needed here.</summary>
	public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
	{
		JToken token;
		try { token = JToken.ReadFrom(new JsonTextReader(new StringReader(str)) { DateParseHandling = DateParseHandling.None }); }
		catch (JsonException) { token = JValue.CreateNull(); }
		Set(token);
	}

	JSONObject(JToken token) { Set(token); }

	void Set(JToken token)
	{
		mToken = token;
		switch (token.Type)
		{
			case JTokenType.Object: type = Type.OBJECT; break;
			case JTokenType.Array: type = Type.ARRAY; break;
			case JTokenType.Integer:
			case JTokenType.Float: type = Type.NUMBER; n = token.Value<float>(); break;
			case JTokenType.Boolean: type = Type.BOOL; break;
			case JTokenType.Null:
			case JTokenType.Undefined: type = Type.NULL; break;
			default: type = Type.STRING; str = token.Value<string>(); break;
		}
	}

	/// <summary>The named field of an object, or null when there is none.</summary>
	public JSONObject GetField(string name)
	{
		JObject obj = mToken as JObject;
		JToken field;
		return obj != null && obj.TryGetValue(name, out field) ? new JSONObject(field) : null;
	}

	public override string ToString()
	{
		return mToken.ToString(Formatting.None);
	}
}
