/*
 * Builds the parts of a Transsmart V2 shipment request from a WMS shipment: packages with their
 * type codes and measurements, dangerous-goods sub-objects, and the address list. CreatePackages
 * calls CreatePackageType and CreateMeasurements once per package. CreateAddresses gets the
 * dispatch locations through CachedObjectHelper, picks the sender (and, if enabled, the
 * third-party) location by ids from settings, and adds the receiver and any invoice address. The
 * methods keep no state, so derived constructors such as RateShipmentConstructor can call them
 * freely.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TranssmartV2.Api.Models;
using TranssmartV2.Api.Models.Account.DispatchLocations;
using TranssmartV2.Api.Models.Rates;
using TranssmartV2.Api.Models.Shipments;
using TranssmartV2.Api.Models.SharedObject;
using TranssmartV2.Extensions;
using Wms.RemotingObjects.ShippingLayers;
using Wms.RemotingObjects.ShippingLayers.Abstract;
using Wms.RemotingObjects.ShippingLayers.Exceptions;
using ShippingLogic.TranssmartV2.Helpers;
using ShippingLogic.TranssmartV2.Settings;
using Address = TranssmartV2.Api.Models.Address;

namespace ShippingLogic.TranssmartV2.ObjectConstructors
{
    public class BaseShipmentConstructor
    {
        /// <summary>
        /// Produces one entry per package, with LineNo taken from the zero-based Select index, so
        /// three packages get LineNo 0, 1 and 2, each with Quantity 1. When HasAny reports no
        /// packages, an empty list is returned rather than null. The method is virtual, so derived
        /// constructors can change how packages are built.
        /// </summary>
        internal virtual List<T> CreatePackages<T>(Packages packages) where T : ShipmentPackage, new()
        {
            var shipmentPackages = new List<T>();
            if (packages.HasAny())
            {
                shipmentPackages.AddRange(packages.Select((package, i) => new T
                {
                    LineNo = i,
                    Quantity = 1,
                    StackHeight = 0,
                    PackageType = CreatePackageType(package, package.Dimensions),
                    Measurements = CreateMeasurements(package.Dimensions, package.Weight),
                }));
            }

            return shipmentPackages;
        }

        public static string CreatePackageType(PackageBase package, Dimensions dimensions)
        {
            if (!string.IsNullOrEmpty(package.ColliSpecificationCode))
            {
                // Keeps only the text after the first '|' and trims it, so "12|PALLET " gives
                // "PALLET". With no '|', IndexOf returns -1, the start becomes 0, and the whole
                // trimmed code is used.
                return package.ColliSpecificationCode.Substring(package.ColliSpecificationCode.IndexOf('|') + 1).Trim();
            }

            // This fallback mapping applies only when the package has no colli specification code.
            switch (package.PackageType)
            {
                case PackageType.Box:
                    return "BOX";

                case PackageType.DocumentEnvelope:
                    return "ENVELOPE";

                case PackageType.Pallet:
                    // Pallet sizes must match exactly and in this orientation: Length 120 with
                    // Width 80 gives EUROPALLET, but Length 80 with Width 120 falls through to the
                    // generic "PALLET".
                    if (dimensions.Length == 120 & dimensions.Width == 80)
                    {
                        return "EUROPALLET";
                    }

                    if (dimensions.Length == 120 & dimensions.Width == 100)
                    {
                        return "BLOKPALLET";
                    }

                    if (dimensions.Length == 80 & dimensions.Width == 60)
                    {
                        return "PALLET80X60";
                    }

                    return "PALLET";

                default:
                    // Every package type not listed above is sent as the catch-all code.
                    return "DIVERSEN";
            }
        }

        /// <summary>
        /// A null weight becomes 0.00, and a blank linear unit becomes "CM". The mass unit is set
        /// only when it is non-blank, so otherwise Measurements keeps its own default. Explosive
        /// mass is set only when it is positive and a unit is given: 5 with a null unit sets
        /// neither field.
        /// </summary>
        public static Measurements CreateMeasurements(Dimensions dimensions, decimal? weight = default, string mass = "", decimal nettExplosiveMass = decimal.Zero, string nettExplosiveMassUoM = null)
        {
            var measurements = new Measurements
            {
                Width = dimensions.Width,
                Weight = weight ?? 0.00M,
                Length = dimensions.Length,
                Height = dimensions.Height,
                LinearUom = !string.IsNullOrWhiteSpace(dimensions.UnitOfMeasurement) ? dimensions.UnitOfMeasurement : "CM",
            };

            if (!string.IsNullOrWhiteSpace(mass))
            {
                measurements.MassUom = mass;
            }

            if (nettExplosiveMass > decimal.Zero && !string.IsNullOrEmpty(nettExplosiveMassUoM))
            {
                measurements.NettExplosiveMass = nettExplosiveMass;
                measurements.NettExplosiveMassUom = nettExplosiveMassUoM;
            }

            return measurements;
        }

        /// <summary>
        /// This and the next two builders copy their arguments one to one, with no checks or
        /// defaults, so null values pass straight through.
        /// </summary>
        public static HazardClass CreateHazardClass(string primary, string secondary, string tertiary)
        {
            return new HazardClass()
            {
                Primary = primary,
                Secondary = secondary,
                Tertiary = tertiary,
            };
        }

        public static Temperature CreateTemperature(decimal flashPoint, decimal controlTemperature, decimal emergencyTemperature, string temperatureUom)
        {
            return new Temperature()
            {
                FlashPoint = flashPoint,
                ControlTemperature = controlTemperature,
                EmergencyTemperature = emergencyTemperature,
                TemperatureUom = temperatureUom,
            };
        }

        public static Regulation CreateRegulation(string level, string type)
        {
            return new Regulation()
            {
                Level = level,
                Type = type,
            };
        }

        public static List<Address> CreateAddresses(Wms.RemotingObjects.ShippingLayers.Shipment shipment, V2Settings settings, Shipper shipper)
        {
            // Both the sender and the third-party address are looked up in this list, so an empty
            // result is fatal.
            var apiLocations = new CachedObjectHelper(settings).GetDispatchLocations(false);

            if (!apiLocations.HasAny())
            {
                throw new ShipperFatalException("Could not get the required dispatch locations.");
            }

            // The sender is the dispatch location whose Id equals the configured sender id, and a
            // missing match stops the shipment. Only its EORI and VAT numbers can be overridden by
            // the shipment's own send address.
            var sendAddress = apiLocations.FirstOrDefault(e => e.Id == settings.TranssmartV2SenderAddressId)
                ?? throw new ShipperFatalException("Sender address is not specified.");

            // Addresses are added in this order: send, receive, then an optional third party, then
            // an optional invoice address. For the receiver, a null or empty Address2 becomes an
            // empty string, and an empty EORI number becomes null.
            var addresses = new List<Address>
            {
                ConstructSendAddress(sendAddress, shipment.SendAddress),
                new Address
                {
                    Name = shipment.Name,
                    City = shipment.City,
                    Email = shipment.Email,
                    Contact = shipment.Name2,
                    ZipCode = shipment.ZipCode,
                    TelNo = shipment.PhoneNumber,
                    Country = shipment.CountryCode,
                    AddressLine1 = shipment.Address1,
                    State = shipment.StateCode.Trim(),
                    Type = Constants.AddressTypeRecieve,
                    AddressLine2 = string.IsNullOrEmpty(shipment.Address2) ? string.Empty : shipment.Address2,
                    VatNumber = shipment.VatNumber,
                    EoriNumber = !string.IsNullOrEmpty(shipment.EoriNumber) ? shipment.EoriNumber : null,
                }
            };

            // The flag is read from shipper.Settings, while the address id comes from the settings
            // argument. RateShipmentConstructor passes shipper.Settings for both.
            if (shipper.Settings.TranssmartV2UseThirdPartyInvoicing)
            {
                var thirdPartyDispatchLocation = apiLocations.FirstOrDefault(e => e.Id == settings.TranssmartV2UseThirdPartyAddressId)
                    ?? throw new ShipperFatalException("Third party invoicing address is not specified.");

                addresses.Add(new Address
                {
                    Name = thirdPartyDispatchLocation.Name,
                    City = thirdPartyDispatchLocation.City,
                    ZipCode = thirdPartyDispatchLocation.ZipCode,
                    Country = thirdPartyDispatchLocation.Country,
                    FaxNo = thirdPartyDispatchLocation.Contact.Fax,
                    Type = Constants.AddressTypeThirdParty,
                    HouseNo = thirdPartyDispatchLocation.HouseNumber,
                    TelNo = thirdPartyDispatchLocation.Contact.Phone,
                    Email = thirdPartyDispatchLocation.Contact.Email,
                    Contact = thirdPartyDispatchLocation.Contact.Name,
                    AddressLine1 = thirdPartyDispatchLocation.AddressLine1,
                    AddressLine2 = thirdPartyDispatchLocation.AddressLine2,
                    AccountNumber = thirdPartyDispatchLocation.AccountNumber,
                    VatNumber = thirdPartyDispatchLocation.VatNumber,
                    EoriNumber = thirdPartyDispatchLocation.EoriNumber,
                });
            }

            // The invoice address is added only when its FullAddress has content other than the
            // newline constant alone. A value that is just that separator counts as no invoice
            // address.
            if (!string.IsNullOrWhiteSpace(shipment.InvoiceAddress.FullAddress) && shipment.InvoiceAddress.FullAddress != Constants.NewLine)
            {
                addresses.Add(new Address
                {
                    Type = Constants.AddressTypeInvoice,
                    Name = shipment.InvoiceAddress.Name,
                    City = shipment.InvoiceAddress.City,
                    Email = shipment.InvoiceAddress.Email,
                    Contact = shipment.InvoiceAddress.Name2,
                    ZipCode = shipment.InvoiceAddress.ZipCode,
                    TelNo = shipment.InvoiceAddress.PhoneNumber,
                    AddressLine1 = shipment.InvoiceAddress.Address1,
                    State = shipment.InvoiceAddress.StateCode.Trim(),
                    Country = shipment.InvoiceAddress.CountryCode.Trim(),
                    AddressLine2 = string.IsNullOrEmpty(shipment.InvoiceAddress.Address2) ? string.Empty : shipment.InvoiceAddress.Address2,
                    VatNumber = shipment.InvoiceAddress.VatNumber,
                    EoriNumber = shipment.InvoiceAddress.EoriNumber,
                });
            }

            return addresses;
        }

        /// <summary>
        /// The sender details come from the dispatch location. EORI and VAT use the shipment's send
        /// address when that address and the value are non-null. Because ?? only skips null, an
        /// empty string on the shipment still replaces the API value.
        /// </summary>
        private static Address ConstructSendAddress(DispatchLocation apiAddress, Wms.RemotingObjects.ShippingLayers.Address addressOnShipment)
        {
            return new Address
            {
                Type = Constants.AddressTypeSend,
                Name = apiAddress.Name,
                City = apiAddress.City,
                ZipCode = apiAddress.ZipCode,
                Country = apiAddress.Country,
                FaxNo = apiAddress.Contact.Fax,
                HouseNo = apiAddress.HouseNumber,
                TelNo = apiAddress.Contact.Phone,
                Email = apiAddress.Contact.Email,
                Contact = apiAddress.Contact.Name,
                AddressLine1 = apiAddress.AddressLine1,
                AddressLine2 = apiAddress.AddressLine2,
                AccountNumber = apiAddress.AccountNumber,
                EoriNumber = addressOnShipment?.EoriNumber ?? apiAddress.EoriNumber,
                VatNumber = addressOnShipment?.VatNumber ?? apiAddress.VatNumber,
            };
        }
    }
}
