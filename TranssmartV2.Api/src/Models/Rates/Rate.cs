/*
 * One rate quoted for a shipment. It holds the carrier and service levels, purchase and sales
 * prices with their currencies, declared and calculated weights, transit time, and the pickup and
 * delivery dates.
 */
using System;
using Newtonsoft.Json;
using TranssmartV2.Api.Convertors;

namespace TranssmartV2.Api.Models.Rates
{
	public class Rate
	{
		public decimal Price { get; set; }
		public string Carrier { get; set; }
		public decimal Weight { get; set; }
		public string Currency { get; set; }
		public string WeightUom { get; set; }

		public string Description { get; set; }
		public decimal SalesPrice { get; set; }
		/// <summary>
		/// PickupDate and DeliveryDate travel as yyyy-MM-dd text with no time part; a blank string
		/// returns the serializer's existingValue instead of being parsed.
		/// </summary>
		[JsonConverter(typeof(JsonDateTimeFormatConvertor), "yyyy-MM-dd")]
		public DateTime PickupDate { get; set; }
		public string DeliveryTime { get; set; }
		public string SalesCurrency { get; set; }
		[JsonConverter(typeof(JsonDateTimeFormatConvertor), "yyyy-MM-dd")]
		public DateTime DeliveryDate { get; set; }
		public string ServiceLevelTime { get; set; }
		public string ExecutingCarrier { get; set; }
		public string ServiceLevelOther { get; set; }
		/// <summary>
		/// CalculatedWeight, with its own unit and type, is held apart from the declared Weight and
		/// WeightUom.
		/// </summary>
		public decimal CalculatedWeight { get; set; }
		public decimal TransitTimeHours { get; set; }
		public string CarrierDescription { get; set; }
		public string CalculatedWeightUom { get; set; }
		public string CalculatedWeightType { get; set; }
		public string TransitTimeDescription { get; set; }
		public string ServiceLevelTimeDescription { get; set; }
		public string ServiceLevelOtherDescription { get; set; }
	}
}
