using TranssmartV2.Api;
using TranssmartV2.Api.Models.Account;
using ShippingLogic.TranssmartV2.Settings;

namespace ShippingLogic.TranssmartV2.Helpers
{
    public static class Helper
    {
        /// <summary>
        /// The platform client for these settings: customer id as account, API version v2.
        /// </summary>
        public static ApiClient GetApiClient(V2Settings settings)
        {
            return new ApiClient(new ApiClientSettings(
                settings.TranssmartV2CustomerId,
                settings.TranssmartV2UserId,
                settings.TranssmartV2Password,
                settings.TranssmartV2WebserviceUrl,
                "v2",
                settings.TranssmartV2ConnectionTimeout,
                settings.TranssmartV2OutputDebugInfo));
        }

        /// <summary>
        /// True when the account's default settings came back with a language.
        /// </summary>
        public static bool Validate(DefaultSettings defaultSettings)
        {
            return defaultSettings != null && !string.IsNullOrWhiteSpace(defaultSettings.Language);
        }

        /// <summary>
        /// True, with its value, when the host's shipment has the custom field filled.
        /// </summary>
        public static bool TryGetCustomField(Wms.RemotingObjects.ShippingLayers.Shipment shipment, string name, out string value)
        {
            return shipment.CustomFields.TryGetValue(name, out value) && !string.IsNullOrWhiteSpace(value);
        }
    }
}
