/*
 * Request body for CalculateRatesAsync, one per shipment. It holds the carrier, service, value,
 * incoterms, pickup and requested delivery windows, measurements, packages and addresses.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using TranssmartV2.Api.Convertors;
using TranssmartV2.Api.Models.Shipments;
using TranssmartV2.Api.Models.SharedObject;

namespace TranssmartV2.Api.Models.Rates
{
	public class RateShipment
	{
		/// <summary>
		/// Packages and Addresses start empty so items can be added without a null check;
		/// Measurements stays null until set.
		/// </summary>
		public RateShipment()
		{
			Packages = new List<ShipmentPackage>();
			Addresses = new List<Address>();
		}

		[JsonConverter(typeof(JsonBoolToIntConverter))]
		public bool Inbound { get; set; }
		/// <summary>
		/// MailType is an int here, while BookingProfile and RateShipmentDetails carry it as a
		/// string.
		/// </summary>
		public int MailType { get; set; }
		public decimal Value { get; set; }
		public string Carrier { get; set; }
		public string Service { get; set; }
		public string Currency { get; set; }
		public string Incoterms { get; set; }
		public string Reference { get; set; }
		public string CostCenter { get; set; }
		public string PickupTime { get; set; }
		public decimal Loadmeters { get; set; }
		public string PickupTimeTo { get; set; }

		/// <summary>
		/// Only the date goes through the convertor as yyyy-MM-dd; PickupTime and PickupTimeTo
		/// carry the time window as separate strings.
		/// </summary>
		[JsonConverter(typeof(JsonDateTimeFormatConvertor), "yyyy-MM-dd")]
		public DateTime PickupDate { get; set; }
		public int NumberOfPackages { get; set; }
		public string ServiceLevelTime { get; set; }
		public string ServiceLevelOther { get; set; }
		public Measurements Measurements { get; set; }
		
    public string RequestedDeliveryTime { get; set; }
		public string RequestedDeliveryTimeTo { get; set; }
		public List<ShipmentPackage> Packages { get; set; }
		public List<Address> Addresses { get; set; }
	}
}
