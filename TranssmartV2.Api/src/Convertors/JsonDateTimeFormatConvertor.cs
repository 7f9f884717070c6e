/*
 * Reads and writes dates as JSON strings in a fixed format, yyyy-MM-dd unless another is passed,
 * and lets null or blank input through without parsing it.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TranssmartV2.Api.Convertors
{

	public class JsonDateTimeFormatConvertor : IsoDateTimeConverter
	{
		public JsonDateTimeFormatConvertor(string format = "yyyy-MM-dd") : base()
		{
			base.DateTimeFormat = format;
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.Value == null)
			{
				return null;
			}

			if (reader.Value is string value)
			{
				if (string.IsNullOrWhiteSpace(value))
				{
					// A blank or whitespace string is not parsed; the existingValue the serializer
					// passed in is handed back unchanged.
					return existingValue;
				}
			}

			return base.ReadJson(reader, objectType, existingValue, serializer);
		}
	}
}
