/*
 * Declares the asynchronous operations a client of the shipping service offers. These cover
 * getting an access token; booking, reading and cancelling shipments; fetching a shipment's
 * printable documents; and paging through past shipments. They also cover reading the account's
 * lookup lists, dispatch locations and default settings, and calculating rates for shipments
 * before booking.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TranssmartV2.Api.Models.ResultObject;
using TranssmartV2.Api.Models.Prints;
using TranssmartV2.Api.Models.Rates;
using TranssmartV2.Api.Models.Shipments;
using TranssmartV2.Api.Models.Account;
using TranssmartV2.Api.Models.Account.DispatchLocations;
using TranssmartV2.Api.Models.SharedObject;

namespace TranssmartV2.Api.Interfaces
{
	public interface IApiClient
	{
		Task<string> GetTokenAsync(bool forceRefresh = false);

		/// <summary>
		/// Books several shipments in one call, with an optional origin; the result carries the
		/// bookings in Value next to an ErrorResponse.
		/// </summary>
		Task<ApiResultObject<List<Book>>> BookShipmentsAsync(List<Shipment> shipments, string origin = null);
		Task<Shipment> GetShipmentAsync(string reference);
		Task<bool> CancelShipmentAsync(string reference);
		Task<List<Print>> GetShipmentPrintsAsync(string reference);
		/// <summary>
		/// With no arguments this asks for page 0 with 20 shipments per page.
		/// </summary>
		Task<List<Shipment>> GetHistoricShipments(int page = 0, int size = 20);
		Task<List<ListItemWrapper<Carrier>>> GetCarriersAsync();
		Task<List<ListItemWrapper<ServiceLevelTime>>> GetServiceLevelTimesAsync();
		Task<List<ListItemWrapper<ServiceLevelOther>>> GetServiceLevelOthersAsync();
		Task<List<ListItemWrapper<IncoTerm>>> GetIncoTermsAsync();
		Task<List<ListItemWrapper<CostCenter>>> GetCostCentersAsync();
		Task<List<ListItemWrapper<BookingProfile>>> GetBookingProfilesAsync();
		Task<List<DispatchLocation>> GetDispatchLocationsAsync();
		Task<DispatchLocation> GetDispatchLocationAsync(string id);
		Task<List<ListItemWrapper<AccountPackage>>> GetPackagesAsync();
		Task<ListItemWrapper<DefaultSettings>> GetDefaultSettingsAsync();
		Task<List<RateShipmentResponse>> CalculateRatesAsync(List<RateShipment> shipments);
	}
}
