using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TranssmartV2.Api.Convertors
{
	/// <summary>
	/// The platform sends a list item's value as a string that holds the item's JSON. Reading
	/// parses that string into the item type; writing puts the item's JSON back into a string.
	/// </summary>
	public class ListItemConvertor : JsonConverter
	{
		public override bool CanConvert(Type objectType) => true;

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			using (var json = new StringWriter())
			{
				serializer.Serialize(json, value);
				writer.WriteValue(json.ToString());
			}
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			var token = JToken.Load(reader);
			if (token.Type == JTokenType.Null)
				return null;

			var item = token.Type == JTokenType.String ? JToken.Parse((string)token) : token;
			return item.ToObject(objectType, serializer);
		}
	}
}
