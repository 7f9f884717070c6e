/*
 * Turns a warehouse shipment into a Transsmart V2 shipment request. CreateShipment checks the
 * service and the shipper's default settings, then fills the request from three sources: the
 * shipment, its service, and the configured V2Settings. It passes addresses, packages and
 * references to helper methods. Each package gets measurements, dangerous goods, a package type,
 * delivery note lines and references. Only the constructor that takes a Shipper sets the shipper
 * and settings fields, and CreateShipment and the delivery note methods read those fields. A
 * ShipperFatalException is rethrown with its message kept; any other failure is wrapped in a more
 * general exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ShippingLogic.TranssmartV2.Helpers;
using ShippingLogic.TranssmartV2.Properties;
using ShippingLogic.TranssmartV2.Settings;

using Wms.RemotingObjects.ShippingLayers;
using Wms.RemotingObjects.ShippingLayers.Abstract;
using Wms.RemotingObjects.ShippingLayers.Exceptions;

using TranssmartV2.Api.Models.Account.DispatchLocations;
using TranssmartV2.Api.Models.Shipments;
using TranssmartV2.Extensions;

namespace ShippingLogic.TranssmartV2.ObjectConstructors
{
    using DangerousGoodsInformation = global::TranssmartV2.Api.Models.Shipments.DangerousGoodsInformation;
    using ShipmentPackage = global::TranssmartV2.Api.Models.Shipments.ShipmentPackage;
    using Shipment = global::TranssmartV2.Api.Models.Shipments.Shipment;

    /// <summary>
    /// This class contains code dealing with the creation of shipments.
    /// </summary>
    public class ShipmentConstructor : BaseShipmentConstructor
    {
        /// <summary>
        /// Both fields are set together and only by the constructor that takes a Shipper. The
        /// settings always come from that shipper, so the two stay consistent.
        /// </summary>
        protected readonly Shipper TranssmartShipper;
        protected readonly V2Settings TranssmartSettings;

        /// <summary>
        /// Leaves TranssmartShipper and TranssmartSettings null. Any method that reads them, such
        /// as CreateShipment or CreateDeliveryNoteLine, needs the Shipper constructor.
        /// </summary>
        public ShipmentConstructor()
        {
        }

        public ShipmentConstructor(Shipper shipper)
        {
            // A null shipper stops construction with a ShipperFatalException before any field is
            // set.
            TranssmartShipper = shipper ?? throw new ShipperFatalException("shipper");
            TranssmartSettings = shipper.Settings;
        }

        #region Shipment
        /// <summary>
        /// Maps the warehouse shipment onto the API model. The service must be this layer's Service
        /// type, and the shipper's default settings must pass Helper.Validate. Either failure
        /// raises a ShipperFatalException before anything is built.
        /// </summary>
        public virtual Shipment CreateShipment(Wms.RemotingObjects.ShippingLayers.Shipment shipment)
        {
            try
            {
                // The type pattern fails both for a null service and for a service of another
                // type, so both cases report "Service is null."
                if (!(shipment.Service is Service transsmartService))
                {
                    throw new ShipperFatalException("Service is null.");
                }

                // The default settings are checked here because the Language fallback below reads
                // DefaultSettings.Language.
                if (!Helpers.Helper.Validate(TranssmartShipper.DefaultSettings))
                {
                    throw new ShipperFatalException(Resources.MsgErrorMissingDefaultSettings);
                }

                // Incoterms uses the configured delivery condition id when the service has none.
                // PickupTime keeps only hours and minutes, so a start of 14:05:30 gives "14:05".
                // Language uses the order's code when it has one; otherwise it takes the first two
                // characters of the default language, so "en-GB" becomes "en". That fallback needs
                // at least two characters. Reference prefers the shipment-reference custom field
                // and falls back to shipment.Reference.
                var transsmartV2Shipment = new Shipment
                {
                    Inbound = false,
                    SpotPrice = 0.00M,
                    Loadmeters = 0.00M,
                    MailType = transsmartService.MailType,
                    Incoterms = string.IsNullOrWhiteSpace(transsmartService.IncoTerms) ? TranssmartSettings.TranssmartV2DeliveryConditionId : transsmartService.IncoTerms,
                    Carrier = transsmartService.CarrierCode,
                    CostCenter = transsmartService.CostCenter,
                    PickupTime = shipment.PickupStartDateTime.ToString("HH:mm"),
                    PickupDate = shipment.PickupStartDateTime.Date,
                    Addresses = CreateAddresses(shipment, TranssmartSettings, TranssmartShipper),
                    NumberOfPackages = shipment.Packages.Count,
                    ServiceLevelTime = transsmartService.ServiceLevelCode,
                    Instruction = shipment.Notes ?? string.Empty,
                    Packages = CreatePackages<ShipmentPackage>(shipment.Packages),
                    ServiceLevelOther = transsmartService.ServiceLevelOther,
                    Service = TranssmartSettings.TranssmartV2PackageContent,
                    AdditionalReferences = CreateShipmentAdditionalReferences(shipment),
                    Value = shipment.Value,
                    ValueCurrency = shipment.Currency,
                    SpotPriceCurrency = shipment.Currency,
                    Language = (!string.IsNullOrWhiteSpace(shipment.OrderReferences.LanguageCode)) ? shipment.OrderReferences.LanguageCode : TranssmartShipper.DefaultSettings.Language.Substring(0, 2),
                    Description = TranssmartSettings.TranssmartV2DefaultShipmentDescription,
                    Reference = Helper.TryGetCustomField(shipment, Constants.CustomFieldShipmentReference, out var reference) ? reference : shipment.Reference,
                };


                // The pickup window's end is optional; without it, PickupTimeTo is left unset.
                if (shipment.PickupEndDateTime.HasValue)
                {
                    transsmartV2Shipment.PickupTimeTo = shipment.PickupEndDateTime.Value.ToString("HH:mm");
                }

                // DateTime.MinValue means no delivery date was requested, so neither the date nor
                // the times are sent.
                if (shipment.DeliveryBeginDateTime != DateTime.MinValue)
                {
                    transsmartV2Shipment.RequestedDeliveryDate = shipment.DeliveryBeginDateTime;
                    // A begin time of exactly midnight counts as a date only. A begin of 09:30
                    // sends "09:30" as the start, and the end time is taken from
                    // DeliveryEndDateTime, which is not checked for MinValue here.
                    if (!shipment.DeliveryBeginDateTime.ToString("HH:mm:ss").Equals("00:00:00"))
                    {
                        transsmartV2Shipment.RequestedDeliveryTime = shipment.DeliveryBeginDateTime.ToString("HH:mm");
                        transsmartV2Shipment.RequestedDeliveryTimeTo = shipment.DeliveryEndDateTime.ToString("HH:mm");
                    }
                }

                return transsmartV2Shipment;
            }
            catch (Exception exception)
            {
                // Callers can tell the two kinds of failure apart by type. A ShipperFatalException
                // is rethrown with the same message and the original as inner exception. Anything
                // else becomes a plain Exception carrying the unknown-shipment resource message.
                if (!(exception is ShipperFatalException shipperFatalException))
                {
                    throw new Exception(Resources.MsgUnknownShipmentError, exception);
                }

                throw new ShipperFatalException(shipperFatalException.Message, shipperFatalException);
            }
        }

        /// <summary>
        /// Builds the shipment-level references in order: order references first, then the address
        /// hash under type Other, then the custom references. A custom reference whose key matches
        /// an existing type overwrites that reference's value instead of adding a second one.
        /// </summary>
        private static List<Reference> CreateShipmentAdditionalReferences(Wms.RemotingObjects.ShippingLayers.Shipment shipment)
        {
            var additionalReferences = CreateAdditionalReferences(shipment.OrderReferences);
            additionalReferences.Add(CreateAdditionalReference(Constants.AdditionalReferenceTypeOther, CalculateHash(shipment)));

            foreach (var customReference in shipment.CustomReferences)
            {
                // Types are compared with string.Equals, which is case-sensitive, and only the
                // first match is updated. For example, a custom key equal to the Other type
                // replaces the address hash.
                var existingReference = additionalReferences.FirstOrDefault(e => e.Type.Equals(customReference.Key));
                if (existingReference != null)
                {
                    // The value still goes through CreateAdditionalReference, so it is trimmed and
                    // cut to 120 characters just like an added reference.
                    existingReference.Value = CreateAdditionalReference(customReference.Key, customReference.Value).Value;
                    continue;
                }
                additionalReferences.Add(CreateAdditionalReference(customReference.Key, customReference.Value));
            }
            return additionalReferences;
        }
        #endregion

        #region Packages
        /// <summary>
        /// Creates one API package per warehouse package; an empty input gives an empty list.
        /// LineNo is the zero-based position, so the third package gets 2. That same index is
        /// passed to CreateDeliveryNoteLines, which stamps it on every delivery note line of the
        /// package.
        /// </summary>
        internal override List<T> CreatePackages<T>(Packages packages)
        {
            try
            {
                var listOfPackages = new List<T>();
                if (packages.HasAny())
                {
                    // Quantity is fixed at 1 because each warehouse package becomes its own line.
                    // Weight is always given in KG, and no stack height is sent.
                    listOfPackages.AddRange(packages.Select((package, i) => new T
                    {
                        LineNo = i,
                        Quantity = 1,
                        StackHeight = 0,
                        ShipmentLineId = package.OuterReference,
                        Measurements = CreateMeasurements(package.Dimensions, package.Weight, "KG", decimal.Zero, null),
                        DangerousGoodsInformation = new DangerousGoodsInformation { DangerousGoods = CreateDangerousGoods(package.DangerousItems) },
                        PackageType = CreatePackageType(package, package.Dimensions),
                        DeliveryNoteInfo = new DeliveryNote { DeliveryNoteLines = CreateDeliveryNoteLines(package as Package, i), DeliveryNoteId = package.OrderReferences.PackageSlipNumbersAsString },
                        References = CreatePackageAdditionalReferences(package.OrderReferences)
                    }));
                }

                return listOfPackages;
            }
            catch (Exception exception)
            {
                if (!(exception is ShipperFatalException shipperFatalException))
                {
                    // Unlike CreateShipment, this method turns every failure into a
                    // ShipperFatalException. As a result, CreateShipment reports package errors as
                    // fatal and not as unknown.
                    throw new ShipperFatalException(Resources.MsgErrorCreatingShipmentPackages, exception);
                }

                throw new ShipperFatalException(shipperFatalException.Message, shipperFatalException);
            }
        }

        /// <summary>
        /// Adds up to four package references, in the order order numbers, debtor, customer
        /// references, delivery note. Each is added only when its source is present, so a package
        /// with no references gets an empty list.
        /// </summary>
        private static List<Reference> CreatePackageAdditionalReferences(References references)
        {
            var additionalReferences = new List<Reference>();
            if (references.OrderNumbers.HasAny())
            {
                additionalReferences.Add(CreateAdditionalReference(Constants.AdditionalReferenceTypeOrder, references.OrderNumbersAsString));
            }
            if (!string.IsNullOrWhiteSpace(references.DebtorNumber))
            {
                additionalReferences.Add(CreateAdditionalReference(Constants.AdditionalReferenceTypeDebtorNumber, references.DebtorNumber));
            }
            if (references.CustomerReferences.HasAny())
            {
                additionalReferences.Add(CreateAdditionalReference(Constants.AdditionalReferenceTypeYour, references.CustomerReferencesAsString));
            }
            if (references.PackageSlipNumbers.HasAny())
            {
                additionalReferences.Add(CreateAdditionalReference(Constants.AdditionalReferenceTypeDeliveryNote, references.PackageSlipNumbersAsString));
            }
            return additionalReferences;
        }
        #endregion

        #region DangerousGoods

        /// <summary>
        /// Copies each dangerous item field by field onto the API model. Missing or empty input
        /// returns an empty list, so a package without dangerous items still gets a
        /// DangerousGoodsInformation holding no goods.
        /// </summary>
        private static List<DangerousGood> CreateDangerousGoods(List<DangerousItem> dangerousItems)
        {
            var listOfDangerousGoods = new List<DangerousGood>();
            try
            {
                if (!dangerousItems.HasAny())
                {
                    return listOfDangerousGoods;
                }

                // No weight is passed to CreateMeasurements; the item's unit code and net
                // explosive mass are passed instead. The numeric HazardousSubstance flag becomes
                // true for any non-zero value.
                listOfDangerousGoods.AddRange(dangerousItems.Select(dangerousItem => new DangerousGood
                {
                    IdCode = dangerousItem.Code,
                    Volume = dangerousItem.Volume,
                    UnCode = dangerousItem.UndgCode,
                    NetWeight = dangerousItem.NetWeight,
                    UnSubCode = dangerousItem.UndgSubCode,
                    TunnelCode = dangerousItem.TunnelCode,
                    Description = dangerousItem.Description,
                    PackingType = dangerousItem.PackingType,
                    Instruction = dangerousItem.Instruction,
                    PackingGroup = dangerousItem.PackingGroup,
                    FlashPointDegree = dangerousItem.FlashPointDegree,
                    Quantity = Convert.ToInt32(dangerousItem.Quantity),
                    MarkingIdentifier = dangerousItem.MarkingIdentifier,
                    LimitedQuantityPoints = dangerousItem.LimitedQuantityPoints,
                    PackingClassification = dangerousItem.PackingClassification,
                    Measurements = CreateMeasurements(dangerousItem.Measurements, null, dangerousItem.UnitCode, dangerousItem.NettExplosiveMass, dangerousItem.NettExplosiveMassUoM),
                    LimitedQuantity = Convert.ToInt32(dangerousItem.LimitedQuantity),
                    HazardClass = CreateHazardClass(dangerousItem.PrimaryHazardClass, dangerousItem.SecondaryHazardClass, dangerousItem.TertiaryHazardClass),
                    ProperInternationalShippingName = dangerousItem.UndgName,
                    AuthorizationCode = dangerousItem.AuthorizationCode,
                    ProperLocalShippingName = dangerousItem.ProperShippingNameLocal,
                    InternationalTechnicalName = dangerousItem.TechnicalNameInternational,
                    LocalTechnicalName = dangerousItem.TechnicalNameLocal,
                    VolumeUom = dangerousItem.VolumeUom,
                    IsHazardousSubstance = dangerousItem.HazardousSubstance != 0,
                    LimitedQuantityPointsMultiplier = dangerousItem.LimitedQuantityPointsMultiplier,
                    TransportCategory = dangerousItem.TransportCategory,
                    Temperature = CreateTemperature(dangerousItem.FlashPoint, dangerousItem.ControlTemperature, dangerousItem.EmergencyTemperature, dangerousItem.TemperatureUom),
                    Regulation = CreateRegulation(dangerousItem.RegulationLevel, dangerousItem.RegulationType),
                    ClassificationCode = dangerousItem.ClassificationCode
                }));
                return listOfDangerousGoods;
            }
            catch (Exception exception)
            {
                if (!(exception is ShipperFatalException shipperFatalException))
                {
                    // Non-fatal errors become a plain Exception here. CreatePackages then wraps
                    // that in a ShipperFatalException.
                    throw new Exception("Something went wrong during creation of dangerousGoods", exception);
                }

                throw new ShipperFatalException(shipperFatalException.Message, shipperFatalException);
            }
        }

        #endregion

        /// <summary>
        /// Produces delivery note lines only when the package has packing slip lines and
        /// TranssmartV2SendDeliveryNoteInfo is enabled; otherwise the list stays empty.
        /// </summary>
        private List<DeliveryNoteLine> CreateDeliveryNoteLines(Package package, int lineNumber)
        {
            var deliveryNoteLines = new List<DeliveryNoteLine>();
            if (package.PackingSlipLines.HasAny() && TranssmartSettings.TranssmartV2SendDeliveryNoteInfo)
            {
                foreach (var packingSlipLine in package.PackingSlipLines)
                {
                    // A slip line without serial numbers maps to exactly one delivery note line
                    // that keeps its own quantity.
                    if (!packingSlipLine.IsSerialNumberItem)
                    {
                        deliveryNoteLines.Add(CreateDeliveryNoteLine(packingSlipLine, lineNumber));
                        continue;
                    }
                    // A serial-number slip line expands to one delivery note line per item
                    // identification. For example, three identifications give three lines, each
                    // with quantity 1 and its own serial number.
                    deliveryNoteLines.AddRange(packingSlipLine.ItemIdentifications.Select(itemIdentification => CreateDeliveryNoteLine(packingSlipLine, lineNumber, itemIdentification.Number)));
                }
            }
            return deliveryNoteLines;
        }

        /// <summary>
        /// Fills a delivery note line from a packing slip line. The line number is the package
        /// index, not a per-line counter.
        /// </summary>
        private DeliveryNoteLine CreateDeliveryNoteLine(PackingSlipLine packingSlipLine, int lineNumber, string serialNumber = null)
        {
            // When a serial number is given, Quantity is forced to 1 because the line then stands
            // for a single item. ReasonOfExport starts from the configured default and may be
            // replaced below.
            var transportDeliveryNoteLine = new DeliveryNoteLine
            {
                LineNumber = lineNumber,
                SerialNumber = serialNumber,
                Quality = packingSlipLine.Quality,
                Price = packingSlipLine.GrossPrice,
                NettPrice = packingSlipLine.SalesPrice,
                Currency = packingSlipLine.Currency,
                ArticleId = packingSlipLine.ItemCode,
                WeightUom = packingSlipLine.WeightUom,
                QuantityUom = packingSlipLine.UnitCode,
                DeliveryNoteId = packingSlipLine.Number,
                NettWeight = packingSlipLine.NettoWeight,
                ArticleName = packingSlipLine.Description,
                Description = packingSlipLine.Description,
                Composition = packingSlipLine.Composition,
                ArticleEanCode = packingSlipLine.GTINCode,
                GrossWeight = packingSlipLine.GrossWeight,
                CustomerOrder = packingSlipLine.OrderNumber,
                QuantityM2 = packingSlipLine.QuantityCubicMeters,
                AssemblyInstructions = packingSlipLine.AssemblyInstructions,
                QuantityOrder = Convert.ToInt32(packingSlipLine.QuantityOrdered),
                QuantityBackorder = Convert.ToInt32(packingSlipLine.QuantityInBackOrder),
                Quantity = string.IsNullOrEmpty(serialNumber) ? Convert.ToInt32(packingSlipLine.Quantity) : 1,
                ReasonOfExport = TranssmartSettings.TranssmartV2ReasonOfExport
            };

            // The proforma date and numbers are copied whenever a proforma exists. Each charge or
            // discount is copied only when it is above zero, so zero leaves the property at its
            // default.
            if (packingSlipLine.Proforma != null)
            {
                transportDeliveryNoteLine.ProformaInvoiceDate = packingSlipLine.Proforma.Date;
                transportDeliveryNoteLine.ProformaInvoiceNumber = packingSlipLine.Proforma.Number.ToString();
                transportDeliveryNoteLine.ProformaInvoiceLineNumber = packingSlipLine.Proforma.LineNumber.ToString();

                if (packingSlipLine.Proforma.Discounts > 0.0M)
                {
                    transportDeliveryNoteLine.ProformaInvoiceDiscounts = packingSlipLine.Proforma.Discounts;
                }
                if (packingSlipLine.Proforma.OtherCharges > 0.0M)
                {
                    transportDeliveryNoteLine.ProformaInvoiceOtherCharges = packingSlipLine.Proforma.OtherCharges;
                }
                if (packingSlipLine.Proforma.FreightCharges > 0.0M)
                {
                    transportDeliveryNoteLine.ProformaInvoiceFreightCharges = packingSlipLine.Proforma.FreightCharges;
                }
                if (packingSlipLine.Proforma.InsuranceCharges > 0.0M)
                {
                    transportDeliveryNoteLine.ProformaInvoiceInsuranceCharges = packingSlipLine.Proforma.InsuranceCharges;
                }
            }

            // Export details run after the initializer, so their ReasonOfExport overrides the
            // configured default, even with an empty value.
            if (packingSlipLine.ExportDetails != null)
            {
                transportDeliveryNoteLine.HsCode = packingSlipLine.ExportDetails.HsCode;
                transportDeliveryNoteLine.CountryOrigin = packingSlipLine.ExportDetails.CountryOfOrigin;
                transportDeliveryNoteLine.ReasonOfExport = packingSlipLine.ExportDetails.ReasonOfExport;
                transportDeliveryNoteLine.HsCodeDescription = packingSlipLine.ExportDetails.HsCodeDescription;
            }

            return transportDeliveryNoteLine;
        }


        /// <summary>
        /// Joins country code, zip code and first address line, then hashes the ASCII bytes with
        /// HashHelper. The result is written as hex with the dashes removed, so the same
        /// destination always gives the same reference value. Encoding.ASCII turns characters
        /// outside ASCII into '?', so addresses that differ only in such characters get the same
        /// hash.
        /// </summary>
        private static string CalculateHash(Wms.RemotingObjects.ShippingLayers.Shipment shipment)
        {
            var bytes = System.Text.Encoding.ASCII.GetBytes(shipment.CountryCode + shipment.ZipCode + shipment.Address1);
            return BitConverter.ToString(new HashHelper().ComputeHash(bytes), 0).Replace("-", string.Empty);
        }

        private static Reference CreateAdditionalReference(string type, string reference)
        {
            // Trimming happens before the length check, so leading or trailing spaces do not count
            // toward the 120-character limit. A null reference cannot be trimmed and throws.
            reference = reference.Trim();
            // Values longer than 120 characters keep only their first 120; for example, a
            // 130-character order list loses its last 10 characters.
            return new Reference
            {
                Type = type,
                Value = reference.Length > 120 ? reference.Substring(0, 120) : reference
            };
        }

        /// <summary>
        /// Builds the base shipment-level reference list in the same order and under the same
        /// conditions as the package references. CreateShipmentAdditionalReferences then appends
        /// the hash and the custom references to this fresh list.
        /// </summary>
        private static List<Reference> CreateAdditionalReferences(References references)
        {
            var listOfReferences = new List<Reference>();
            if (references.OrderNumbers.HasAny())
            {
                listOfReferences.Add(CreateAdditionalReference(Constants.AdditionalReferenceTypeOrder, references.OrderNumbersAsString));
            }
            if (!string.IsNullOrWhiteSpace(references.DebtorNumber))
            {
                listOfReferences.Add(CreateAdditionalReference(Constants.AdditionalReferenceTypeDebtorNumber, references.DebtorNumber));
            }
            if (references.CustomerReferences.HasAny())
            {
                listOfReferences.Add(CreateAdditionalReference(Constants.AdditionalReferenceTypeYour, references.CustomerReferencesAsString));
            }
            if (references.PackageSlipNumbers.HasAny())
            {
                listOfReferences.Add(CreateAdditionalReference(Constants.AdditionalReferenceTypeDeliveryNote, references.PackageSlipNumbersAsString));
            }
            return listOfReferences;
        }

    }
}
