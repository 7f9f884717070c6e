using System;
using System.Globalization;
using Newtonsoft.Json;

namespace TranssmartV2.Api.Convertors
{
	/// <summary>
	/// Writes a decimal with exactly two decimals, so 12.5 goes out as 12.50 and 1.239 as 1.24.
	/// </summary>
	public class TwoDecimalPlaceConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType) => objectType == typeof(decimal);

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			writer.WriteRawValue(Convert.ToDecimal(value).ToString("0.00", CultureInfo.InvariantCulture));
		}

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			return Convert.ToDecimal(reader.Value, CultureInfo.InvariantCulture);
		}
	}
}
