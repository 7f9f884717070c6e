/*
 * Holds one address as a JSON model; ApiClient serializes models with a camel-case contract
 * resolver, so each property maps to its camelCase JSON name, such as AddressLine1 to
 * addressLine1.
 */
using Newtonsoft.Json;
using System;
using TranssmartV2.Api.Convertors;

namespace TranssmartV2.Api.Models
{
    public class Address
    {
        public string Type { get; set; }
        public string Name { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string TelNo { get; set; }
        public string FaxNo { get; set; }
        public string Email { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public string Contact { get; set; }
        public string HouseNo { get; set; }
        /// <summary>
        /// Residential alone goes through JsonBoolToIntConverter instead of Newtonsoft's default
        /// bool handling.
        /// </summary>
        [JsonConverter(typeof(JsonBoolToIntConverter))]
        public bool Residential { get; set; }
        public string VatNumber { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string AccountNumber { get; set; }
        public string CustomerNumber { get; set; }
        public string EoriNumber { get; set; }
    }
}
