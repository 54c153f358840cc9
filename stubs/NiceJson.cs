// Replacement for NiceJson, a JSON library for Unity that no registry serves: only the members that
// src/ calls, parsing handed on to Newtonsoft.Json.
using Newtonsoft.Json.Linq;

namespace NiceJson
{
	public class JsonNode
	{
		protected readonly JToken _token;

		internal JsonNode(JToken token)
		{
			_token = token;
		}

		private static JsonNode Wrap(JToken token)
		{
			if (token == null)
				return null;
			return token.Type == JTokenType.Array ? new JsonArray (token) : new JsonNode (token);
		}

		public static JsonNode ParseJsonString(string json)
		{
			return Wrap (JToken.Parse (json));
		}

		public JsonNode this[string key]
		{
			get { return Wrap (_token [key]); }
		}

		public JsonNode this[int index]
		{
			get { return Wrap (_token [index]); }
		}

		public int GetInt(string key, int defaultValue)
		{
			JToken value = _token [key];
			return value == null ? defaultValue : (int)value;
		}

		public string GetString(string key, string defaultValue)
		{
			JToken value = _token [key];
			return value == null ? defaultValue : (string)value;
		}

		public JsonArray GetArray(string key)
		{
			return this [key] as JsonArray;
		}

		public static explicit operator string(JsonNode node)
		{
			return (string)node._token;
		}

		public static explicit operator int(JsonNode node)
		{
			return (int)node._token;
		}

		public static explicit operator long(JsonNode node)
		{
			return (long)node._token;
		}
	}

	public class JsonArray : JsonNode
	{
		internal JsonArray(JToken token) : base (token)
		{
		}

		public int Count
		{
			get { return ((JArray)_token).Count; }
		}
	}
}
