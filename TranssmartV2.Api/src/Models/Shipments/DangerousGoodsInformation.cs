/*
 * Describes dangerous goods as a list of DangerousGood entries, each holding UN codes, weights,
 * packing data and nested measurement, hazard class, temperature and regulation objects that
 * Newtonsoft maps by property name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using TranssmartV2.Api.Convertors;

namespace TranssmartV2.Api.Models.Shipments
{
    public class DangerousGoodsInformation
    {
        /// <summary>
        /// Initialized to an empty list so callers can add goods straight away, and an absent JSON
        /// field leaves it empty rather than null.
        /// </summary>
        public List<DangerousGood> DangerousGoods { get; set; } = new List<DangerousGood>();
    }

    public class DangerousGood
    {
        public int Quantity { get; set; }
        public string IdCode { get; set; }
        public string UnCode { get; set; }
        public decimal Volume { get; set; }
        public string UnSubCode { get; set; }
        public decimal NetWeight { get; set; }
        /// <summary>
        /// Only GrossWeight uses TwoDecimalPlaceConverter; NetWeight, Volume and the other decimals
        /// keep Newtonsoft's default decimal output.
        /// </summary>
        [JsonConverter(typeof(TwoDecimalPlaceConverter))]
        public decimal GrossWeight { get; set; }
        public string TunnelCode { get; set; }
        public string Instruction { get; set; }
        public string PackingType { get; set; }
        public string Description { get; set; }
        public string PackingGroup { get; set; }
        public int LimitedQuantity { get; set; }
        public decimal FlashPointDegree { get; set; }
        public string MarkingIdentifier { get; set; }
        public int LimitedQuantityPoints { get; set; }
        /// <summary>
        /// Measurements, HazardClass, Temperature and Regulation are not created up front, so each
        /// stays null until it is set or present in the JSON.
        /// </summary>
        public Measurements Measurements { get; set; }
        public string PackingClassification { get; set; }
        public HazardClass HazardClass { get; set; }
        public string ProperInternationalShippingName { get; set; }
        public string AuthorizationCode { get; set; }
        public string ProperLocalShippingName { get; set; }
        public string InternationalTechnicalName { get; set; }
        public string LocalTechnicalName { get; set; }
        public string VolumeUom { get; set; }
        public bool IsHazardousSubstance { get; set; }
        public int LimitedQuantityPointsMultiplier { get; set; }
        public int TransportCategory { get; set; }
        public Temperature Temperature { get; set; }
        public Regulation Regulation { get; set; }
        public string ClassificationCode { get; set; }           
    }
}
