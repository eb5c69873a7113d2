// Stand-in for MiniJSON: parses with Newtonsoft.Json into plain dictionaries, lists, long, double, string, bool and null.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class Json
{
	/// Returns null when the text is null or not valid JSON.
	public static object Deserialize(string json)
	{
		if (json == null)
		{
			return null;
		}
		try
		{
			using (var reader = new JsonTextReader(new StringReader(json)))
			{
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Double;
				var token = JToken.ReadFrom(reader);
				if (reader.Read())
				{
					return null;
				}
				return ToPlain(token);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	private static object ToPlain(JToken token)
	{
		switch (token.Type)
		{
			case JTokenType.Object:
				return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
			case JTokenType.Array:
				return token.Select(ToPlain).ToList();
			case JTokenType.Integer:
				return token.Value<long>();
			case JTokenType.Float:
				return token.Value<double>();
			case JTokenType.String:
				return token.Value<string>();
			case JTokenType.Boolean:
				return token.Value<bool>();
			default:
				return null;
		}
	}
}
