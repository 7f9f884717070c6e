/*
 * Holds the persisted settings for the V2 shipping integration as public fields. Attributes on
 * each field give it a group, a label and, for four fields, a named list of allowed values. The
 * constructor registers one delegate for each of the three list names, and those names must match
 * the strings in the ValidValues attributes for the lists to be found. Two lists are filled from
 * CachedObjectHelper lookups built on this settings instance, and the third comes from the
 * ExportReasons enum.
 */
using System.Collections.Generic;
using System.Linq;
using Wms.RemotingObjects.MetaData;
using Wms.RemotingObjects.Settings;
using Wms.RemotingObjects.Settings.MetaData;
using ShippingLogic.TranssmartV2.Helpers;
using TranssmartV2.Api.Models.Account;
using TranssmartV2.Api.Models.Account.DispatchLocations;
using TranssmartV2.Extensions;

namespace ShippingLogic.TranssmartV2.Settings
{
    public class V2Settings : SystemSettings
    {
        public V2Settings()
        {
            AddValidValueDelegate("TranssmartV2DispatchLocations",
                delegate
                {
                    // The helper is built on this instance, so the lookup runs against whatever
                    // account values the fields hold when the list is requested.
                    var locations = new CachedObjectHelper(this).GetDispatchLocations(true);

                    // No choices are offered when there are no locations. Otherwise each location
                    // Id maps to a display text such as "Depot, Main Street 12, Springfield".
                    // ToDictionary throws if two locations share an Id.
                    if (!locations.HasAny()) return null;
                    return new System.Collections.Hashtable(locations.ToDictionary(
                        e => e.Id,
                        e => $"{e.Name}, {e.AddressLine1} {e.HouseNumber}, {e.City}"));
                });
            AddValidValueDelegate("TranssmartV2IncoTerms",
                delegate
                {
                    var inco = new CachedObjectHelper(this).GetIncoTerms(true);

                    var data = new Dictionary<string, string>();

                    if (inco.HasAny())
                    {
                        // Keys are the term codes, so the value stored on selection is the code
                        // itself, for example DDP shown as "DDP - Delivered Duty Paid".
                        // ToDictionary throws if two entries share a code.
                        data = inco.ToDictionary(
                            e => e.Value.Code,
                            e => $"{e.Value.Code} - {e.Value.Description}");
                    }
                    else
                    {
                        // An empty lookup still offers DDP, which is also the default of
                        // TranssmartV2DeliveryConditionId, so that default stays among the
                        // choices.
                        data.Add("DDP", "Delivered Duty Paid");
                    };

                    return new System.Collections.Hashtable(data);
                });

            AddValidValueDelegate("TranssmartV2ExportReasons",
                delegate
                {
                    // The default of TranssmartV2ReasonOfExport is derived from ExportReasons.Sale
                    // with GetStringValue.
                    return GetEnumAsHashtable(typeof(ExportReasons));
                });
        }

        #region Settings
        #region Transsmart V2
        #region Behaviour
        #region Behaviour
        [Group("2BE", "Behavior")]
        [Label("Output extended info for debugging")]
        public bool TranssmartV2OutputDebugInfo = false;

        [Group("2BE", "Behavior")]
        [Label("Dimensions are mandatory")]
        public bool TranssmartV2DimensionsMandatory = false;

        [Group("2BE", "Behavior")]
        [Label("Get service levels and rates?")]
        public bool TranssmartV2UserRatesServiceToGetServiceLevels = false;
        #endregion
        #region ThirdPartyInvoicing
        [Group("5TH", "Third party invoicing")]
        [Label("Use third party invoicing")]
        public bool TranssmartV2UseThirdPartyInvoicing = false;
        #endregion
        #region Account

        [Group("1ACC", "Account")]
        [Label("User")]
        public string TranssmartV2UserId = "";

        [Group("1ACC", "Account")]
        [Label("Password")]
        [Renderer(RenderingTypes.Password)]
        public string TranssmartV2Password = "";

        [Group("1ACC", "Account")]
        [Label("Customer ID")]
        public string TranssmartV2CustomerId = "";

        [Group("2BE", "Behavior")]
        [Label("Origin")]
        public string TranssmartV2Origin = "BOXwise Pro";

        [Group("2BE", "Behavior")]
        [Label("Delivery Condition (fallback)")]
        [ValidValues("TranssmartV2IncoTerms")]
        public string TranssmartV2DeliveryConditionId = "DDP";

        /// <summary>
        /// Shipper.NewShipment increments this by one and saves it once for each shipment it
        /// creates, and its digits lead the shipment id. With the default of 100000, the first
        /// shipment uses 100001.
        /// </summary>
        [Group("2BE", "Behavior")]
        [Label("Current number (incremented by one for every label)")]
        public int TranssmartV2CurrentNumber = 10 * 10000;

        [Group("2BE", "Behavior")]
        [Label("Package Content")]
        public string TranssmartV2PackageContent = "NON-DOCS";

        [Group("2BE", "Behavior")]
        [Label("Default shipment description")]
        public string TranssmartV2DefaultShipmentDescription = string.Empty;

        [Group("2BE", "Behavior")]
        [Label("Send delivery note information?")]
        public bool TranssmartV2SendDeliveryNoteInfo = true;

        [Group("2BE", "Behavior")]
        [Label("Reason of export")]
        [ValidValues("TranssmartV2ExportReasons")]
        [ForceSelectionAttribute(false)]
        public string TranssmartV2ReasonOfExport = ExportReasons.Sale.GetStringValue();
        #endregion
        #region Connection
        [Group("3CO", "Connection")]
        [Label("URL webservice (zonder versienummer)")]
        public string TranssmartV2WebserviceUrl = "https://api.transsmart.com";

        [Group("3CO", "Connection")]
        [Label("Connection timeout (ms)")]
        public int TranssmartV2ConnectionTimeout = 30000;
        #endregion
        #region ThirdPartyInvoicing
        [Group("5TH", "Third party invoicing")]
        [Label("Select address")]
        [ValidValues("TranssmartV2DispatchLocations")]
        public string TranssmartV2UseThirdPartyAddressId = string.Empty;

        [Group("1SE", "Sender")]
        [Label("Select address")]
        [ValidValues("TranssmartV2DispatchLocations")]
        public string TranssmartV2SenderAddressId = string.Empty;
        #endregion
        #endregion
        #endregion
        #endregion
    }
}
