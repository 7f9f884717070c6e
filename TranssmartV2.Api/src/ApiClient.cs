using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Serializers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using TranssmartV2.Api.Convertors;
using TranssmartV2.Api.Interfaces;
using TranssmartV2.Api.Models;
using TranssmartV2.Api.Models.Account;
using TranssmartV2.Api.Models.Account.DispatchLocations;
using TranssmartV2.Api.Models.Prints;
using TranssmartV2.Api.Models.Rates;
using TranssmartV2.Api.Models.ResultObject;
using TranssmartV2.Api.Models.Shipments;
using TranssmartV2.Extensions;
using TranssmartV2.Shared;
using TranssmartV2.Shared.Helpers;
using Wms.RemotingObjects.ShippingLayers;
using Wms.RemotingObjects.ShippingLayers.Exceptions;
using Wms.RemotingObjects.ExtensionMethods;
using Shipment = TranssmartV2.Api.Models.Shipments.Shipment;

namespace TranssmartV2.Api
{
    /// <summary>
    /// Wraps the shipping platform REST API. Every call goes through ExecuteRequestAsync, which
    /// supplies the bearer token, and failures come back as null, default or an ErrorResponse
    /// instead of being thrown.
    /// </summary>
    public class ApiClient : IApiClient
    {
        /// <summary>
        /// Leaves Settings null, so any API call made on an instance built this way throws a
        /// NullReferenceException when Settings is first read.
        /// </summary>
        public ApiClient()
        {
        }

        #region Public Properties

        /// <summary>
        /// Stores and caches the Transsmart Authentication Token Token
        /// </summary>
        public string AccessToken
        {
            // The token is kept under one fixed cache key, so every ApiClient instance reads and
            // replaces the same token whatever its account or credentials.
            get { return CacheHelper.GetCachedObject<string>("AccessToken"); }
            set { CacheHelper.StoreCacheObject("AccessToken", value); }
        }

        /// <summary>
        /// Current cached API settings
        /// </summary>
        public ApiClientSettings Settings { get; }

        #endregion

        #region Constructors

        /// <summary>
        /// Transsmart API
        /// </summary>
        /// <param name="settings">The API settings.</param>
        public ApiClient(ApiClientSettings settings)
        {
            // A null settings object is rejected here so that later calls can read Settings
            // without checking it.
            Settings = settings ?? throw new ShipperFatalException(nameof(settings));
        }

        #endregion

        #region Authorize Methods

        /// <summary>
        /// Get access token from Transsmart API.
        /// </summary>
        /// <returns>Access string token.</returns>
        public async Task<string> GetTokenAsync(bool forceRefresh = false)
        {
            // Missing credentials are only logged. The login call below still goes ahead and the
            // server rejects it.
            if (string.IsNullOrWhiteSpace(Settings.Username) || string.IsNullOrWhiteSpace(Settings.Password))
            {
                LogSink.Write("Could not authenticate to the Transsmart REST API with the current credentials.", LogSinkMessageTypes.Error);
            }

            // A cached token is reused until a caller forces a refresh. ExecuteRequestAsync forces
            // one after a 401.
            if (string.IsNullOrWhiteSpace(AccessToken) || forceRefresh)
            {
                var client = new RestClient(Settings.ApiUrl)
                {
                    Authenticator = new HttpBasicAuthenticator(Settings.Username, Settings.Password)
                };

                // The login call uses basic authentication with the username and password. Every
                // other call uses the token it returns.
                var request = new RestRequest("login", Method.GET);
                var response = await client.ExecuteTaskAsync(request);
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                        var contentJToken = JToken.Parse(response.Content);
                        // If the body has no values, the previous token stays cached and is
                        // returned unchanged.
                        if (contentJToken != null && contentJToken.HasValues)
                        {
                            // Throws if the body has values but no "token" property, because
                            // SelectToken then returns null.
                            AccessToken = contentJToken.SelectToken("$.token").Value<string>();
                        }

                        break;
                    case HttpStatusCode.BadRequest:
                        LogSink.Write(response.Content, LogSinkMessageTypes.Exception);
                        LogSink.Write("Could not authenticate to the Transsmart REST API with the current credentials.", LogSinkMessageTypes.Error);
                        return null;
                    // Any status other than 200 or 400 ends here without logging the response
                    // body.
                    default:
                        LogSink.Write("Could not authenticate with the Transsmart API.", LogSinkMessageTypes.Error);
                        return null;
                }
            }

            return AccessToken;
        }

        #endregion

        #region Shipment Methods

        /// <summary>
        /// Creates and books shipments through Transsmart.
        /// </summary>
        /// <param name="shipments">The current shipments.</param>
        /// <param name="origin">The origin of the shipment.</param>
        /// <returns>ResultObject{Book}.</returns>
        public async Task<ApiResultObject<List<Book>>> BookShipmentsAsync(List<Shipment> shipments, string origin = null)
        {
            var resultObj = new ApiResultObject<List<Book>>();

            // The shipments go as one JSON array in the request body, so one request books all of
            // them.
            var request = new RestRequest($"{Settings.ApiVersion}/shipments/{Settings.Account}/BOOK", Method.POST)
            {
                RequestFormat = DataFormat.Json,
            }
            .AddParameter("application/json", JsonConvert.SerializeObject(shipments, GetJsonSerializerSettings()), ParameterType.RequestBody);

            if (!string.IsNullOrWhiteSpace(origin))
            {
                // The origin header is sent only when a caller supplies a non-blank value.
                request.AddHeader("TranssmartOrigin", origin);
            }

            var rsp = await ExecuteRequestAsync(request);
            if (rsp != null && rsp.StatusCode == HttpStatusCode.OK)
            {
                resultObj.Value = JsonConvert.DeserializeObject<List<Book>>(rsp.Content, GetJsonSerializerSettings());
                return resultObj;
            }

            // A null response means the request never left the client, because of invalid settings
            // or no token. The result then has neither Value nor ErrorResponse set.
            if (rsp != null)
            {
                // A non-200 body is read as JSON in the ErrorResponse shape. Any other body, such
                // as a server's error page, becomes one detail with the status and the body.
                try
                {
                    resultObj.ErrorResponse = JsonConvert.DeserializeObject<ErrorResponse>(rsp.Content, GetJsonSerializerSettings());
                }
                catch (JsonException)
                {
                    resultObj.ErrorResponse = new ErrorResponse { Details = { new ErrorDetail { ErrorTitle = $"{(int)rsp.StatusCode} {rsp.StatusDescription}", ErrorDescription = rsp.Content } } };
                }
            }

            return resultObj;
        }

        /// <summary>
        /// Get a shipment from Transsmart.
        /// </summary>
        /// <param name="reference">The reference number of the shipment.</param>
        /// <returns>ResultObject{Shipment}.</returns>
        public async Task<Shipment> GetShipmentAsync(string reference)
        {
            return await ExecuteGetRequestAsync<Shipment>($"{Settings.ApiVersion}/shipments/{Settings.Account}/{Uri.EscapeDataString(reference)}");
        }

        /// <summary>
        /// Cancel a shipment in Transsmart.
        /// </summary>
        /// <param name="reference">The shipment reference.</param>
        /// <returns>True on success.</returns>
        public async Task<bool> CancelShipmentAsync(string reference)
        {
            // The reference goes into the query string URL-encoded.
            var request = new RestRequest($"{Settings.ApiVersion}/shipments/{Settings.Account}?reference={Uri.EscapeDataString(reference)}", Method.DELETE);
            var rsp = await ExecuteRequestAsync(request);
            // Any status except 200, including a 204, counts as failure.
            return rsp != null && rsp.StatusCode == HttpStatusCode.OK;
        }

        /// <summary>
        /// Get shipment prints from Transsmart.
        /// </summary>
        /// <param name="reference">The shipment reference.</param>
        /// <returns>Print objects.</returns>
        public async Task<List<Print>> GetShipmentPrintsAsync(string reference)
        {
            // The rawJob=true query parameter is part of the resource string, so it is sent on
            // every call.
            return await ExecuteGetRequestAsync<List<Print>>($"{Settings.ApiVersion}/prints/{Settings.Account}/{Uri.EscapeDataString(reference)}?rawJob=true");
        }

        /// <summary>
        /// Gets a historical shipment list of an account
        /// </summary>
        /// <param name="page">Page number</param>
        /// <param name="size">Size of the page</param>
        /// <returns>Shipments</returns>
        public async Task<List<Shipment>> GetHistoricShipments(int page = 1, int size = 20)
        {
            // Paging values are passed straight through without range checks. Defaults are page 1
            // and 20 items per page.
            var parameters = new Dictionary<string, object>
                { {"page", page}, {"size", size} };

            // The paged response wraps the shipments in a "content" property, so only that part is
            // deserialized.
            return await ExecuteGetRequestAsync<List<Shipment>>($"{Settings.ApiVersion}/shipments/{Settings.Account}", "$.content", parameters);
        }

        #endregion

        #region Lists Settings

        /// <summary>
        /// Gets a list of carriers from Transsmart.
        /// </summary>
        /// <returns>List of carriers.</returns>
        public async Task<List<ListItemWrapper<Carrier>>> GetCarriersAsync()
        {
            return await ExecuteGetRequestAsync<List<ListItemWrapper<Carrier>>>($"{Settings.ApiVersion}/accounts/{Settings.Account}/listsettings/carriers");

        }

        /// <summary>
        /// Gets a list of service level times from Transsmart.
        /// </summary>
        /// <returns>List of service level times.</returns>
        public async Task<List<ListItemWrapper<ServiceLevelTime>>> GetServiceLevelTimesAsync()
        {
            return await ExecuteGetRequestAsync<List<ListItemWrapper<ServiceLevelTime>>>($"{Settings.ApiVersion}/accounts/{Settings.Account}/listsettings/serviceLevelTimes");
        }

        /// <summary>
        /// Gets a list of service level others from Transsmart.
        /// </summary>
        /// <returns>List of service level others.</returns>
        public async Task<List<ListItemWrapper<ServiceLevelOther>>> GetServiceLevelOthersAsync()
        {
            return await ExecuteGetRequestAsync<List<ListItemWrapper<ServiceLevelOther>>>($"{Settings.ApiVersion}/accounts/{Settings.Account}/listsettings/serviceLevelOthers");
        }

        /// <summary>
        /// Gets a list of IncoTerms from Transsmart.
        /// </summary>
        /// <returns>List of IncoTerms.</returns>
        public async Task<List<ListItemWrapper<IncoTerm>>> GetIncoTermsAsync()
        {
            return await ExecuteGetRequestAsync<List<ListItemWrapper<IncoTerm>>>($"{Settings.ApiVersion}/accounts/{Settings.Account}/listsettings/incoterms");
        }

        /// <summary>
        /// Gets a list of CostCenters from Transsmart.
        /// </summary>
        /// <returns>List of cost centers.</returns>
        public async Task<List<ListItemWrapper<CostCenter>>> GetCostCentersAsync()
        {
            return await ExecuteGetRequestAsync<List<ListItemWrapper<CostCenter>>>($"{Settings.ApiVersion}/accounts/{Settings.Account}/listsettings/costCenters");
        }

        /// <summary>
        /// Gets a list of BookingProfiles from Transsmart.
        /// </summary>
        /// <returns>List of booking profiles.</returns>
        public async Task<List<ListItemWrapper<BookingProfile>>> GetBookingProfilesAsync()
        {
            return await ExecuteGetRequestAsync<List<ListItemWrapper<BookingProfile>>>($"{Settings.ApiVersion}/accounts/{Settings.Account}/listsettings/bookingProfiles");
        }

        /// <summary>
        /// Gets a list of dispatch locations.
        /// </summary>
        /// <returns>List of dispatch locations.</returns>
        public async Task<List<DispatchLocation>> GetDispatchLocationsAsync()
        {
            var request = new RestRequest($"{Settings.ApiVersion}/addresses/{Settings.Account}?type=SEND")
            {
                RequestFormat = DataFormat.Json,
            };

            var response = await ExecuteRequestAsync(request);
            if (response != null && response.StatusCode == HttpStatusCode.OK)
            {
                var contentJToken = JToken.Parse(response.Content);
                if (contentJToken != null && contentJToken.HasValues)
                {
                    // Throws if the body has values but no "content" property.
                    return JsonConvert.DeserializeObject<List<DispatchLocation>>(contentJToken.SelectToken("$.content").ToString(), GetJsonSerializerSettings());
                }

            }

            return null;
        }

        /// <summary>
        /// Gets a dispatch location by the given Id.
        /// </summary>
        /// <param name="id">The account, depot, or ship from ID.</param>
        /// <returns>DispatchLocation.</returns>
        public async Task<DispatchLocation> GetDispatchLocationAsync(string id)
        {
            return await ExecuteGetRequestAsync<DispatchLocation>($"{Settings.ApiVersion}/addresses/{Settings.Account}/{id}");
        }

        /// <summary>
        /// Gets a list of packages from Transssmart.
        /// </summary>
        /// <returns>List of packages.</returns>
        public async Task<List<ListItemWrapper<AccountPackage>>> GetPackagesAsync()
        {
            return await ExecuteGetRequestAsync<List<ListItemWrapper<AccountPackage>>>($"{Settings.ApiVersion}/accounts/{Settings.Account}/listsettings/packages");
        }

        /// <summary>
        /// Gets the default settings from Transssmart.
        /// </summary>
        /// <returns>Default settings.</returns>
        public async Task<ListItemWrapper<DefaultSettings>> GetDefaultSettingsAsync()
        {
            var request = new RestRequest($"{Settings.ApiVersion}/accounts/{Settings.Account}/listsettings/defaultSettings")
            {
                RequestFormat = DataFormat.Json,
            };

            var response = await ExecuteRequestAsync(request);
            // As with the other calls, only a 200 response is parsed as settings.
            if (response == null || response.StatusCode != HttpStatusCode.OK)
            {
                return null;
            }

            var contentJToken = JToken.Parse(response.Content);
            if (contentJToken != null && contentJToken.HasValues)
            {
                // Only the first element of the returned array is used.
                return JsonConvert.DeserializeObject<ListItemWrapper<DefaultSettings>>(contentJToken.SelectToken("$.[0]").ToString(), GetJsonSerializerSettings());
            }

            return null;
        }

        #endregion

        #region Rates

        /// <summary>
        /// Calculates shipment rates.
        /// </summary>
        /// <param name="shipments">Shipments for rates to be calculated.</param>
        /// <returns>List of rates.</returns>
        public async Task<List<RateShipmentResponse>> CalculateRatesAsync(List<RateShipment> shipments)
        {
            string requestJson = JsonConvert.SerializeObject(shipments, GetJsonSerializerSettings());
            var request = new RestRequest($"{Settings.ApiVersion}/rates/{Settings.Account}", Method.POST)
            {
                RequestFormat = DataFormat.Json,
            }
           .AddParameter("application/json", requestJson, ParameterType.RequestBody);

            var response = await ExecuteRequestAsync(request);
            // Any failure, including a missing token, gives null with no error details.
            if (response != null && response.StatusCode == HttpStatusCode.OK)
            {
                return JsonConvert.DeserializeObject<List<RateShipmentResponse>>(response.Content, GetJsonSerializerSettings());
            }

            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns API response as c# object.
        /// </summary>
        /// <typeparam name="TResult"></typeparam>
        /// <param name="resource">API resource.</param>
        /// <param name="jsonProperty">The Json property to serialize the results.</param>
        /// <param name="parameters">Collection of URL parameters where the key is the parameter name</param>
        /// <returns>API result.</returns>
        async Task<TResult> ExecuteGetRequestAsync<TResult>(string resource, string jsonProperty = null, Dictionary<string, object> parameters = null) where TResult : class
        {
            // Repeats the check in ExecuteRequestAsync so the request is never built when settings
            // are unusable.
            if (!IsValidUserData)
            {
                LogSink.Write("UserData is Incomplete/Invalid", LogSinkMessageTypes.Warning);
                return default(TResult);
            }

            if (string.IsNullOrWhiteSpace(resource))
            {
                throw new ShipperFatalException(nameof(resource));
            }

            var request = new RestRequest(resource, Method.GET)
            {
                RequestFormat = DataFormat.Json,
            };

            // Values are turned into text with ToString, so a null value throws here.
            if (!parameters.IsNullOrEmpty())
            {
                foreach (var param in parameters)
                {
                    request.AddQueryParameter(param.Key, param.Value.ToString());
                }
            }

            var response = await ExecuteRequestAsync(request);
            if (response != null && response.StatusCode == HttpStatusCode.OK)
            {
                // When jsonProperty is set but the body has no values, the code falls back to
                // deserializing the whole body.
                if (!string.IsNullOrWhiteSpace(jsonProperty))
                {
                    var contentJToken = JToken.Parse(response.Content);
                    if (contentJToken != null && contentJToken.HasValues)
                    {
                        // Throws if the path selects nothing, because SelectToken returns null.
                        return JsonConvert.DeserializeObject<TResult>(contentJToken.SelectToken(jsonProperty).ToString(), GetJsonSerializerSettings());
                    }
                }

                return JsonConvert.DeserializeObject<TResult>(response.Content, GetJsonSerializerSettings());
            }

            return default(TResult);
        }

        /// <summary>
        /// Executes a REST API call and in JSON format.
        /// Example: https://github.com/tranSSmart/V2/blob/Development/Transsmart.V2.Examples/Transsmart.V2.Examples/Examples/Shipments/GetAndCancelShipment.cs
        /// </summary>
        /// <param name="request">An instance of RestRequest that contains the API URL, token, and Content, example:    https://github.com/tranSSmart/V2/blob/Development/Transsmart.V2.Examples/Transsmart.V2.Examples/Examples/Shipments/BookShipment.cs
        /// </param>
        /// <returns>IRestResponse.</returns>
        private async Task<IRestResponse> ExecuteRequestAsync(IRestRequest request)
        {
            LogSink.Write("ExecuteRequestAsync: " + request.Resource);

            if (!IsValidUserData)
            {
                LogSink.Write("UserData is Incomplete/Invalid", LogSinkMessageTypes.Warning);
                return null;
            }

            // Signs in lazily on the first call or after the cache has lost the token.
            if (string.IsNullOrWhiteSpace(AccessToken))
            {
                await GetTokenAsync();
            }

            if (!string.IsNullOrWhiteSpace(AccessToken))
            {
                var client = new RestClient(Settings.ApiUrl)
                {
                    Authenticator = new JwtAuthenticator(AccessToken)
                };

                // A new client is built for each request so that it carries the token that is
                // current at that moment.
                var response = await client.ExecuteTaskAsync(request);

                if (Settings.LogMessages)
                {
                    if (request.Parameters.HasAny())
                    {
                        if (request.Parameters.Exists(e => e.Type == ParameterType.RequestBody))
                        {
                            // With LogMessages on, the full request body and response are logged,
                            // including any personal or address data they hold.
                            LogSink.Write(string.Format("Request: {0}", request.Parameters.FirstOrDefault(e => e.Type == ParameterType.RequestBody)?.Value));
                        }
                    }

                    LogSink.Write("Response: " + response.Content);
                }

                // One retry with a fresh token. After that, a 400 or 401 gives null, and any other
                // status is returned as it is.
                if (response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    await GetTokenAsync(true);
                    // If the refresh failed, the token in the cache is unchanged, so the retry
                    // still uses the old token.
                    client.Authenticator = new JwtAuthenticator(AccessToken);
                    response = await client.ExecuteTaskAsync(request);
                    switch (response.StatusCode)
                    {
                        case HttpStatusCode.BadRequest:
                            LogSink.Write(response.Content, LogSinkMessageTypes.Exception);
                            LogSink.Write("Could not authenticate to the Transsmart REST API with the current credentials.", LogSinkMessageTypes.Error);
                            return null;
                        case HttpStatusCode.Unauthorized:
                            LogSink.Write("Could not authenticate with the Transsmart API.", LogSinkMessageTypes.Error);
                            return null;
                    }
                }

                return response;
            }

            return null;
        }

        /// <summary>
        /// Returns the JsonSerializerSettings object.
        /// </summary>
        /// <returns></returns>
        private JsonSerializerSettings GetJsonSerializerSettings()
        {
            // Properties are written and read in camelCase to match the JSON used by the API.
            return new JsonSerializerSettings()
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };
        }

        /// <summary>
        /// Valid API settings.
        /// </summary>
        private bool IsValidUserData => !string.IsNullOrWhiteSpace(Settings.Username) &&
                        !string.IsNullOrWhiteSpace(Settings.Account) &&
                        !string.IsNullOrWhiteSpace(Settings.Password);

        /// <summary>
        /// Handles the error result of an API response and logs errors.
        /// </summary>
        /// <typeparam name="T">Generic type.</typeparam>
        /// <param name="result">The result of the API.</param>
        /// <returns></returns>
        public List<string> HandleErrorResult<T>(ApiResultObject<T> result) where T : class
        {
            var errors = new List<string>();
            // Collects readable messages from the error details. An empty list means there were no
            // details to report.
            if (result.ErrorResponse != null && result.ErrorResponse.Details.HasAny())
            {
                foreach (var detail in result.ErrorResponse.Details)
                {
                    if (!string.IsNullOrWhiteSpace(detail.Reference))
                    {
                        errors.Add("Reference: " + detail.Reference);
                    }

                    // A title or a description on its own is dropped. Both must be present.
                    if (!string.IsNullOrEmpty(detail.ErrorTitle) && !string.IsNullOrEmpty(detail.ErrorDescription))
                    {
                        errors.Add(detail.ErrorTitle + " - " + detail.ErrorDescription);
                    }
                }

                // The same Details list is walked a second time, so validation errors come after
                // all the reference and title lines.
                if (result.ErrorResponse.Details.Any(x => x.ValidationErrors.HasAny()))
                {
                    foreach (var errorDescription in result.ErrorResponse.Details.SelectMany(x => x.ValidationErrors))
                    {
                        errors.Add(errorDescription.Field + " - " + errorDescription.Message);
                    }
                }

            }

            return errors;
        }
        #endregion
    }
}
