// Stand-in for the warehouse host's SDK (Wms.RemotingObjects.ShippingLayers): the shipment data a
// host fills in and hands to a shipping plug-in. Only the members the plug-in and the host stand-in use.
using System;
using System.Collections.Generic;
using System.Linq;
using Wms.RemotingObjects.ShippingLayers.Abstract;

namespace Wms.RemotingObjects.ShippingLayers
{
    /// <summary>The host's shipment: receiver, dates, references and packages.</summary>
    public class Shipment
    {
        public string Reference { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Name2 { get; set; } = string.Empty;
        public string Address1 { get; set; } = string.Empty;
        public string Address2 { get; set; } = string.Empty;
        public string ZipCode { get; set; } = string.Empty;
        public string City { get; set; } = string.Empty;
        public string StateCode { get; set; } = string.Empty;
        public string CountryCode { get; set; } = string.Empty;
        public string CountryName { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public virtual string PhoneNumber { get; set; } = string.Empty;
        public string VatNumber { get; set; } = string.Empty;
        public string EoriNumber { get; set; } = string.Empty;
        public string Notes { get; set; } = string.Empty;
        public decimal Value { get; set; }
        public string Currency { get; set; } = string.Empty;
        public bool IsCod { get; set; }
        public DateTime PickupStartDateTime { get; set; }
        public DateTime? PickupEndDateTime { get; set; }
        public DateTime DeliveryBeginDateTime { get; set; }
        public DateTime DeliveryEndDateTime { get; set; }
        public ServiceBase Service { get; set; }
        public Packages Packages { get; } = new Packages();
        public References OrderReferences { get; set; } = new References();
        public Dictionary<string, string> CustomReferences { get; } = new Dictionary<string, string>();
        public Dictionary<string, string> CustomFields { get; } = new Dictionary<string, string>();
        public Address SendAddress { get; set; } = new Address();
        public Address InvoiceAddress { get; set; } = new Address();
    }

    public class Address
    {
        public string Name { get; set; } = string.Empty;
        public string Name2 { get; set; } = string.Empty;
        public string Address1 { get; set; } = string.Empty;
        public string Address2 { get; set; } = string.Empty;
        public string ZipCode { get; set; } = string.Empty;
        public string City { get; set; } = string.Empty;
        public string StateCode { get; set; } = string.Empty;
        public string CountryCode { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string PhoneNumber { get; set; } = string.Empty;
        public string VatNumber { get; set; }
        public string EoriNumber { get; set; }

        /// <summary>Name line, a line break, then the address parts; an empty address gives "\n".</summary>
        public string FullAddress =>
            Join(" ", Name, Name2) + "\n" + Join(", ", Address1, Address2, (ZipCode + " " + City).Trim(), CountryCode);

        private static string Join(string separator, params string[] parts) =>
            string.Join(separator, parts.Where(p => !string.IsNullOrWhiteSpace(p)));
    }

    public class Packages : List<PackageBase>
    {
    }

    public class Services : List<ServiceBase>
    {
    }

    public class References
    {
        public string LanguageCode { get; set; } = string.Empty;
        public string DebtorNumber { get; set; } = string.Empty;
        public List<string> OrderNumbers { get; set; } = new List<string>();
        public List<string> CustomerReferences { get; set; } = new List<string>();
        public List<string> PackageSlipNumbers { get; set; } = new List<string>();
        public string OrderNumbersAsString => string.Join(", ", OrderNumbers);
        public string CustomerReferencesAsString => string.Join(", ", CustomerReferences);
        public string PackageSlipNumbersAsString => string.Join(", ", PackageSlipNumbers);
    }

    public class Charge
    {
        public static Charge Empty => new Charge(0m, string.Empty, string.Empty);

        public Charge(decimal amount, string currencyCode, string description) : this(amount, amount, currencyCode, description)
        {
        }

        public Charge(decimal value, decimal amount, string currencyCode, string description)
        {
            Value = value;
            Amount = amount;
            CurrencyCode = currencyCode;
            Description = description;
        }

        public decimal Value { get; }
        public decimal Amount { get; set; }
        public string CurrencyCode { get; set; }
        public string Description { get; }
        public override string ToString() => $"{Amount} {CurrencyCode}".Trim();
    }

    public class Dimensions
    {
        public decimal Length { get; set; }
        public decimal Width { get; set; }
        public decimal Height { get; set; }
        public string UnitOfMeasurement { get; set; } = string.Empty;
    }

    public enum PackageType
    {
        Other,
        Box,
        DocumentEnvelope,
        Pallet
    }

    public class DangerousItem
    {
        public string Code { get; set; }
        public string UndgCode { get; set; }
        public string UndgSubCode { get; set; }
        public string UndgName { get; set; }
        public string Description { get; set; }
        public decimal Quantity { get; set; }
        public decimal Volume { get; set; }
        public string VolumeUom { get; set; }
        public decimal NetWeight { get; set; }
        public string UnitCode { get; set; }
        public Dimensions Measurements { get; set; } = new Dimensions();
        public decimal NettExplosiveMass { get; set; }
        public string NettExplosiveMassUoM { get; set; }
        public string TunnelCode { get; set; }
        public string PackingType { get; set; }
        public string PackingGroup { get; set; }
        public string PackingClassification { get; set; }
        public string Instruction { get; set; }
        public decimal FlashPointDegree { get; set; }
        public string MarkingIdentifier { get; set; }
        public decimal LimitedQuantity { get; set; }
        public int LimitedQuantityPoints { get; set; }
        public int LimitedQuantityPointsMultiplier { get; set; }
        public string PrimaryHazardClass { get; set; }
        public string SecondaryHazardClass { get; set; }
        public string TertiaryHazardClass { get; set; }
        public string AuthorizationCode { get; set; }
        public string ProperShippingNameLocal { get; set; }
        public string TechnicalNameInternational { get; set; }
        public string TechnicalNameLocal { get; set; }
        public int HazardousSubstance { get; set; }
        public int TransportCategory { get; set; }
        public decimal FlashPoint { get; set; }
        public decimal ControlTemperature { get; set; }
        public decimal EmergencyTemperature { get; set; }
        public string TemperatureUom { get; set; }
        public string RegulationLevel { get; set; }
        public string RegulationType { get; set; }
        public string ClassificationCode { get; set; }
    }

    public class PackingSlipLine
    {
        public string Number { get; set; }
        public string OrderNumber { get; set; }
        public string ItemCode { get; set; }
        public string Description { get; set; }
        public string GTINCode { get; set; }
        public string Quality { get; set; }
        public string Composition { get; set; }
        public string AssemblyInstructions { get; set; }
        public decimal Quantity { get; set; }
        public decimal QuantityOrdered { get; set; }
        public decimal QuantityInBackOrder { get; set; }
        public decimal QuantityCubicMeters { get; set; }
        public string UnitCode { get; set; }
        public decimal GrossPrice { get; set; }
        public decimal SalesPrice { get; set; }
        public string Currency { get; set; }
        public decimal GrossWeight { get; set; }
        public decimal NettoWeight { get; set; }
        public string WeightUom { get; set; }
        public bool IsSerialNumberItem { get; set; }
        public List<ItemIdentification> ItemIdentifications { get; set; } = new List<ItemIdentification>();
        public Proforma Proforma { get; set; }
        public ExportDetails ExportDetails { get; set; }
    }

    public class ItemIdentification
    {
        public string Number { get; set; }
    }

    public class Proforma
    {
        public DateTime Date { get; set; }
        public int Number { get; set; }
        public int LineNumber { get; set; }
        public decimal Discounts { get; set; }
        public decimal OtherCharges { get; set; }
        public decimal FreightCharges { get; set; }
        public decimal InsuranceCharges { get; set; }
    }

    public class ExportDetails
    {
        public string HsCode { get; set; }
        public string HsCodeDescription { get; set; }
        public string CountryOfOrigin { get; set; }
        public string ReasonOfExport { get; set; }
    }

    public class Attachment
    {
        public byte[] Document { get; set; }
        public TranCon.Printing.Interface.DocumentTypeEnum DocumentType { get; set; }
    }

    /// <summary>What the host hands a shipper at start: where its settings are kept.</summary>
    public class ShipperInitInfo
    {
        public ShipperInitInfo(string settingsFile)
        {
            SettingsFile = settingsFile;
        }

        public string SettingsFile { get; }
    }

    public enum LogSinkMessageTypes
    {
        Debug,
        Reporter,
        Warning,
        Error,
        Exception
    }

    /// <summary>The host's log; here it writes to standard error.</summary>
    public static class LogSink
    {
        public static void Write(string message, LogSinkMessageTypes type = LogSinkMessageTypes.Debug)
        {
            Console.Error.WriteLine($"[{type}] {message}");
        }
    }
}

namespace Wms.RemotingObjects.ShippingLayers.Exceptions
{
    public class ShipperFatalException : Exception
    {
        public ShipperFatalException(string message) : base(message)
        {
        }

        public ShipperFatalException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
