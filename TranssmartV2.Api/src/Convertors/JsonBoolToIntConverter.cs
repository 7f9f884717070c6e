using System;
using Newtonsoft.Json;

namespace TranssmartV2.Api.Convertors
{
	/// <summary>
	/// Writes a bool as 1 or 0; reads an integer (non-zero is true) or a JSON boolean.
	/// </summary>
	public class JsonBoolToIntConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType) => objectType == typeof(bool);

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteValue((bool)value ? 1 : 0);
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Boolean)
				return (bool)reader.Value;

			return Convert.ToInt64(reader.Value) != 0;
		}
	}
}
