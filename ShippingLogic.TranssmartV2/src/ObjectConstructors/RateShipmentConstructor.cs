/*
 * Builds a RateShipment request from a WMS shipment and a chosen service, reusing the base class's
 * address and package builders. The shipper and its settings are set only by the shipper
 * constructor, and CreateShipment reads both. Every exception raised while building is rethrown as
 * a ShipperFatalException.
 */
using ShippingLogic.TranssmartV2.Helpers;
using ShippingLogic.TranssmartV2.Properties;
using ShippingLogic.TranssmartV2.Settings;
using TranssmartV2.Api.Models.Rates;
using Wms.RemotingObjects.ShippingLayers;
using Wms.RemotingObjects.ShippingLayers.Exceptions;

namespace ShippingLogic.TranssmartV2.ObjectConstructors
{
    public class RateShipmentConstructor : BaseShipmentConstructor
    {
        protected readonly Shipper TranssmartShipper;
        protected readonly V2Settings TranssmartSettings;

        public RateShipmentConstructor() { }

        public RateShipmentConstructor(Shipper shipper)
        {
            // A null shipper is rejected at once, with the parameter name as the exception
            // message.
            TranssmartShipper = shipper ?? throw new ShipperFatalException(nameof(shipper));
            TranssmartSettings = shipper.Settings;
        }

        public virtual RateShipment CreateShipment(Shipment shipment, Service service)
        {
            try
            {
                // The shipper's default settings are checked before any request field is built.
                if (!Helper.Validate(TranssmartShipper.DefaultSettings))
                {
                    throw new ShipperFatalException(Resources.MsgErrorMissingDefaultSettings);
                }

                // Incoterms fall back to the configured delivery condition when the service has
                // none. Pickup time is the pickup start formatted as "HH:mm", for example 14:05.
                // The reference prefers the shipment-reference custom field over
                // shipment.Reference.
                var rateShipment = new RateShipment
                {
                    Inbound = false,
                    Loadmeters = 0.00M,
                    MailType = service.MailType,
                    Incoterms = string.IsNullOrWhiteSpace(service.IncoTerms) ? TranssmartSettings.TranssmartV2DeliveryConditionId : service.IncoTerms,
                    Carrier = service.CarrierCode,
                    CostCenter = service.CostCenter,
                    PickupTime = shipment.PickupStartDateTime.ToString("HH:mm"),
                    PickupDate = shipment.PickupStartDateTime,
                    Addresses = CreateAddresses(shipment, TranssmartSettings, TranssmartShipper),
                    NumberOfPackages = shipment.Packages.Count,
                    ServiceLevelTime = service.ServiceLevelCode,
                    Packages = CreatePackages<global::TranssmartV2.Api.Models.Shipments.ShipmentPackage>(shipment.Packages),
                    ServiceLevelOther = service.ServiceLevelOther,
                    Currency = shipment.Currency,
                    Service = TranssmartSettings.TranssmartV2PackageContent,
                    Value = shipment.Value,
                    Reference = Helper.TryGetCustomField(shipment, Constants.CustomFieldShipmentReference, out var reference)
                        ? reference
                        : shipment.Reference,
                };

                // The pickup window end is optional and is sent only when it is present.
                if (shipment.PickupEndDateTime.HasValue)
                {
                    rateShipment.PickupTimeTo = shipment.PickupEndDateTime.Value.ToString("HH:mm");
                }

                // A delivery window is sent only when the begin value is set and its time of day
                // is not midnight. A begin of 09:30 gives "09:30", while an exact midnight counts
                // as a date only and sends no window. The end time is copied without any check.
                if (shipment.DeliveryBeginDateTime != System.DateTime.MinValue)
                {
                    if (!shipment.DeliveryBeginDateTime.ToString("HH:mm:ss").Equals("00:00:00"))
                    {
                        rateShipment.RequestedDeliveryTime = shipment.DeliveryBeginDateTime.ToString("HH:mm");
                        rateShipment.RequestedDeliveryTimeTo = shipment.DeliveryEndDateTime.ToString("HH:mm");
                    }
                }

                return rateShipment;
            }
            catch (System.Exception e)
            {
                // Fatal exceptions are rethrown with the same message and the original as the
                // inner exception. Any other exception is wrapped with the generic
                // package-creation error message.
                switch (e)
                {
                    case ShipperFatalException shipperFatalException:
                        throw new ShipperFatalException(shipperFatalException.Message, shipperFatalException);
                    default:
                        throw new ShipperFatalException(Resources.MsgErrorCreatingShipmentPackages, e);
                }
            }
        }
    }
}
