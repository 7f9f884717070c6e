using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ShippingLogic.TranssmartV2.Settings;
using TranssmartV2.Api.Models.Account;
using TranssmartV2.Api.Models.Account.DispatchLocations;
using TranssmartV2.Extensions;
using TranssmartV2.Shared.Helpers;

namespace ShippingLogic.TranssmartV2.Helpers
{
    /// <summary>
    /// Cached lookups of account data from the platform. A cache miss, or ignoreCache, calls the
    /// API and stores the result. A null or empty cached list counts as a miss, so an account with
    /// no entries calls the API every time.
    /// </summary>
    public class CachedObjectHelper
    {
        private readonly V2Settings _settings;

        public CachedObjectHelper(V2Settings settings)
        {
            this._settings = settings;
        }

        /// <summary>
        /// This method is used to get the Transsmart default settings in cache. If the object not found or the ignoreCache flag is set to true the TS API you be called to retreive the object.
        /// Method returns information about the account on the basis of the login credentials.
        /// </summary>
        /// <returns>The Transsmart default settings</returns>
        public DefaultSettings GetDefaultSettings(bool ignoreCache = false)
        {
            try
            {
                var defaultSettings = CacheHelper.GetCachedObject<DefaultSettings>(Constants.CacheDefaultSettings);

                if (defaultSettings == null || ignoreCache)
                {
                    // Task.Run keeps the blocking .Result off the caller's synchronization context
                    // to avoid a deadlock. A null response stores and returns null, so a null
                    // reply is retried on the next call.
                    defaultSettings = Task.Run(() => Helper.GetApiClient(this._settings).GetDefaultSettingsAsync()).Result?.Value;
                    CacheHelper.StoreCacheObject(Constants.CacheDefaultSettings, defaultSettings);
                }

                return defaultSettings;
            }
            catch (Exception e)
            {
                throw new Exception("Something went wrong during receiving the default settings from TS", e);
            }
        }

        /// <summary>
        /// This method is used to get the Transsmart packages from cache. If the object not found or the ignoreCache flag is set to true the TS API you be called to retreive the object.
        /// </summary>
        /// <returns>A list with Transsmart Packages</returns>
        public List<ListItemWrapper<AccountPackage>> GetAccountPackages(bool ignoreCache = false)
        {
            try
            {
                var packagesModels = CacheHelper.GetCachedObject<List<ListItemWrapper<AccountPackage>>>(Constants.CachePackages);
                if (!packagesModels.HasAny() || ignoreCache)
                {
                    // Failures reach the caller wrapped in an AggregateException inside a general
                    // exception.
                    packagesModels = Task.Run(() => Helper.GetApiClient(this._settings).GetPackagesAsync()).Result;
                    CacheHelper.StoreCacheObject(Constants.CachePackages, packagesModels);
                }

                return packagesModels;
            }
            catch (Exception e)
            {
                throw new Exception("Something went wrong during receiving the packages from TS", e);
            }
        }

        /// <summary>
        /// This method is used to get the Transsmart Dispatchlocations from cache. If the object not found or the ignoreCache flag is set to true the TS API you be called to retreive the object.
        /// </summary>
        /// <returns>A list with Transsmart DispatchLocations</returns>
        public List<DispatchLocation> GetDispatchLocations(bool ignoreCache = false)
        {
            // Unlike the other getters, API failures here are not wrapped and surface directly as
            // an AggregateException from .Result.
            var dispatchLocations = CacheHelper.GetCachedObject<List<DispatchLocation>>(Constants.CacheDispatchLocations);
            if (!dispatchLocations.HasAny() || ignoreCache)
            {
                dispatchLocations = Task.Run(() => Helper.GetApiClient(this._settings).GetDispatchLocationsAsync()).Result;
                CacheHelper.StoreCacheObject(Constants.CacheDispatchLocations, dispatchLocations);
            }
            return dispatchLocations;
        }

        /// <summary>
        /// This method is used to get the Transsmart Inco terms from cache. If the object not found or the ignoreCache flag is set to true the TS API you be called to retreive the object.
        /// </summary>
        /// <returns>A list with Transsmart Inco terms</returns>
        public List<ListItemWrapper<IncoTerm>> GetIncoTerms(bool ignoreCache = false)
        {
            // Like dispatch locations, failures here come through unwrapped as an
            // AggregateException.
            var incoTerms = CacheHelper.GetCachedObject<List<ListItemWrapper<IncoTerm>>>(Constants.CacheIncoTerms);
            if (!incoTerms.HasAny() || ignoreCache)
            {
                incoTerms = Task.Run(() => Helper.GetApiClient(this._settings).GetIncoTermsAsync()).Result;
                CacheHelper.StoreCacheObject(Constants.CacheIncoTerms, incoTerms);
            }
            return incoTerms;
        }

        /// <summary>
        /// This method is used to get the Transsmart booking profiles from cache. If the object not found or the ignoreCache flag is set to true the TS API you be called to retreive the object.
        /// </summary>
        /// <returns>A list with Transsmart booking profiles</returns>
        public List<ListItemWrapper<BookingProfile>> GetBookingProfiles(bool ignoreCache = false)
        {
            try
            {
                var bookingProfiles = CacheHelper.GetCachedObject<List<ListItemWrapper<BookingProfile>>>(Constants.CacheBookingProfiles);

                if (!bookingProfiles.HasAny() || ignoreCache)
                {
                    bookingProfiles = Task.Run(() => Helper.GetApiClient(this._settings).GetBookingProfilesAsync()).Result;
                    CacheHelper.StoreCacheObject(Constants.CacheBookingProfiles, bookingProfiles);
                }

                return bookingProfiles;
            }
            catch (Exception e)
            {
                throw new Exception("Something went wrong during receiving booking profiles", e);
            }
        }
    }
}
