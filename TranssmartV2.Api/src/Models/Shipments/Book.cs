/*
 * Models the result of a booking: ApiClient.BookShipmentsAsync reads a 200 response body into a
 * list of Book, each with its packages and a status object, using camel-case property names.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using TranssmartV2.Api.Convertors;

namespace TranssmartV2.Api.Models.Shipments
{
    public class Book
    {        
        public string Awb { get; set; }
        public decimal Price { get; set; }
        public string Service { get; set; }
        public string Carrier { get; set; }
        public decimal Weight { get; set; }
        public decimal Pieces { get; set; }
        public string Currency { get; set; }
        public string Reference { get; set; }
        public string IncoTerms { get; set; }
        public string TrackingUrl { get; set; }
        /// <summary>
        /// The format string is passed to the JsonDateTimeFormatConvertor constructor, so this date
        /// is read and written with that converter and format rather than the default DateTime
        /// handling.
        /// </summary>
        [JsonConverter(typeof(JsonDateTimeFormatConvertor), "yyyy-MM-dd")]
        public DateTime PickupDate { get; set; }
        public string ExecutingCarrier { get; set; }
        public string ServiceLevelTime { get; set; }

        /// <summary>
        /// Starts as an empty list, so a booking whose JSON has no packages field still yields a
        /// non-null list.
        /// </summary>
        public List<BookingPackage> Packages { get; set; } = new List<BookingPackage>();
        public BookingStatus ShipmentStatus { get; set; }
    }

    public class BookingPackage
    {
        public int LineNo { get; set; }
        public string Awb { get; set; }
        public string Sequence { get; set; }
        public string ShipmentLineId { get; set; }
        public string GenericStatusCode { get; set; }
        public string CarrierStatusCode { get; set; }
        public string CarrierStatusDescription { get; set; }
    }
    public class BookingStatus
    {
        public string StatusCode { get; set; }
        public string PlannedDeliveryTime { get; set; }
        [JsonConverter(typeof(JsonDateTimeFormatConvertor), "yyyy-MM-dd")]
        public DateTime PlannedDeliveryDate { get; set; }
    }
}
