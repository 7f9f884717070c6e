/*
 * Shipment as returned inside a rate response. It mirrors RateShipment but adds an Errors entry
 * and a RequestedDeliveryDate, and carries MailType as a string.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using TranssmartV2.Api.Convertors;
using TranssmartV2.Api.Models.SharedObject;
using TranssmartV2.Api.Models.Shipments;

namespace TranssmartV2.Api.Models.Rates
{
  public class RateShipmentDetails
  {

    [JsonConverter(typeof(JsonBoolToIntConverter))]
    public bool Inbound { get; set; }
    public decimal Value { get; set; }
    /// <summary>
    /// Errors is a single object, not a list, and stays null when the JSON leaves it out because
    /// the constructor does not create it.
    /// </summary>
    public Errors Errors { get; set; }

    public string Carrier { get; set; }

    public string Service { get; set; }
    public string MailType { get; set; }
    public string Currency { get; set; }
    public string Incoterms { get; set; }
    public string Reference { get; set; }
    public string CostCenter { get; set; }
    public string PickupTime { get; set; }
    public decimal Loadmeters { get; set; }
    public int NumberOfPackages { get; set; }
    public string ServiceLevelTime { get; set; }
    public string ServiceLevelOther { get; set; }
    public Measurements Measurements { get; set; }

    /// <summary>
    /// Both dates here are read and written as yyyy-MM-dd; a blank string returns the serializer's
    /// existingValue instead of being parsed.
    /// </summary>
    [JsonConverter(typeof(JsonDateTimeFormatConvertor), "yyyy-MM-dd")]
    public DateTime PickupDate { get; set; }
    public string PickupTimeTo { get; set; }
    public string RequestedDeliveryTime { get; set; }
    [JsonConverter(typeof(JsonDateTimeFormatConvertor), "yyyy-MM-dd")]
    public DateTime RequestedDeliveryDate { get; set; }
    public string RequestedDeliveryTimeTo { get; set; }
    public List<ShipmentPackage> Packages { get; set; }
    public List<Address> Addresses { get; set; }


    /// <summary>
    /// Only the two lists are created up front; Measurements and Errors stay null until assigned.
    /// </summary>
    public RateShipmentDetails()
    {
      Packages = new List<ShipmentPackage>();
      Addresses = new List<Address>();
    }
  }
}
