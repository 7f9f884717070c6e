/*
 * Shipment record used both for booking and for reading shipments back. It holds carriers, value,
 * prices and costs, pickup and requested delivery windows, measurements, delivery note data,
 * packages, addresses and extra references. IApiClient books a list of these, returns one by
 * reference and pages through historic ones.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using TranssmartV2.Api.Convertors;
using TranssmartV2.Api.Models.SharedObject;
using TranssmartV2.Api.Models.Shipments;

namespace TranssmartV2.Api.Models.Shipments
{
	public class Shipment
	{
		/// <summary>
		/// All three lists start empty; Measurements and DeliveryNoteInformation stay null until
		/// assigned.
		/// </summary>
		public Shipment()
		{
			Addresses = new List<Address>();
			Packages = new List<ShipmentPackage>();
			AdditionalReferences = new List<Reference>();

		}
		[JsonConverter(typeof(JsonBoolToIntConverter))]
		public bool Inbound { get; set; }
		/// <summary>
		/// Numeric MailType, as in RateShipment.
		/// </summary>
		public int MailType { get; set; }
		public decimal Value { get; set; }
		public string Service { get; set; }
		public string Carrier { get; set; }
		public string CarrierAccountNumber { get; set; }
		public string SelectedCarrier { get; set; }
		public string ExecutingCarrier { get; set; }
		public string AirwayBillNumber { get; set; }
		public string TrackingAndTraceUrl { get; set; }
		public string Language { get; set; }
		public string Incoterms { get; set; }
		public string Reference { get; set; }
		public decimal SpotPrice { get; set; }
		public string CostCenter { get; set; }
		public decimal Loadmeters { get; set; }
		public decimal CalculatedLoadmeters { get; set; }
		public string Description { get; set; }
		public string Instruction { get; set; }
		public string PickupTime { get; set; }
		/// <summary>
		/// When written, this date goes out as yyyy-MM-dd, so any time of day is dropped;
		/// PickupTime and PickupTimeTo hold the window.
		/// </summary>
		[JsonConverter(typeof(JsonDateTimeFormatConvertor), "yyyy-MM-dd")]
		public DateTime PickupDate { get; set; }

		public string PickupTimeTo { get; set; }
		public int NumberOfPackages { get; set; }

		public string ValueCurrency { get; set; }
		public string ServiceLevelTime { get; set; }
		public string ExecutedServiceLevelTime { get; set; }
		public string ServiceLevelOther { get; set; }
		public string ExecutedServiceLevelOther { get; set; }
		public string SpotPriceCurrency { get; set; }
		public Measurements Measurements { get; set; }

		/// <summary>
		/// Same yyyy-MM-dd handling as PickupDate, with the time window in RequestedDeliveryTime
		/// and RequestedDeliveryTimeTo.
		/// </summary>
		[JsonConverter(typeof(JsonDateTimeFormatConvertor), "yyyy-MM-dd")]
		public DateTime RequestedDeliveryDate { get; set; }

		public string RequestedDeliveryTime { get; set; }
		public string RequestedDeliveryTimeTo { get; set; }

		public DeliveryNote DeliveryNoteInformation { get; set; }

		public decimal Price { get; set; }
		public decimal SalesPrice { get; set; }
		public string Currency { get; set; }

		public string ShipmentStatusCode { get; set; }
		/// <summary>
		/// CreationDate has no converter, so it uses the serializer's default date handling rather
		/// than yyyy-MM-dd.
		/// </summary>
		public DateTime CreationDate { get; set; }
		public decimal CalculatedWeight { get; set; }

		public int ErrorCode { get; set; }
		public List<ShipmentPackage> Packages { get; set; }
		public List<Address> Addresses { get; set; }
		public List<Reference> AdditionalReferences { get; set; }
	}
}
