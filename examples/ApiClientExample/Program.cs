// Example: calls the client library's lookups that the plug-in does not make, against the platform
// named on the command line (by default the platform stand-in on 127.0.0.1:8099), and prints them.
using System;
using System.Threading.Tasks;
using TranssmartV2.Api;

namespace ApiClientExample
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            // The first command-line argument, when given, replaces the default base URL; no other
            // argument is read.
            var url = args.Length > 0 ? args[0] : "http://127.0.0.1:8099";
            // Account, user and password are fixed demo values, and only the URL varies. Only four
            // settings are passed here, while Helper.GetApiClient also passes the API version
            // "v2", the timeout and the debug flag.
            var client = new ApiClient(new ApiClientSettings("DEMO01", "demo-user", "demo-password", url));

            // Each lookup is awaited before the next one starts, so the output keeps this order.
            // Main has no try/catch, so an exception from any call ends the program and the
            // remaining lookups never run.
            foreach (var carrier in await client.GetCarriersAsync())
                Console.WriteLine($"carrier {carrier.Value.Code}: {carrier.Value.Name}, location select {carrier.Value.LocationSelect}, manifesting {carrier.Value.NeedsManifesting}");
            foreach (var time in await client.GetServiceLevelTimesAsync())
                Console.WriteLine($"service level time {time.Value.Code}: {time.Value.Description}{(time.Value.IsDefault ? " (default)" : "")}");
            foreach (var other in await client.GetServiceLevelOthersAsync())
                Console.WriteLine($"service level other {other.Value.Code}: {other.Value.Description}{(other.Value.IsDefault ? " (default)" : "")}");
            foreach (var costCenter in await client.GetCostCentersAsync())
                Console.WriteLine($"cost center {costCenter.Value.Code}: {costCenter.Value.Description}{(costCenter.Value.IsDefault ? " (default)" : "")}");
            foreach (var package in await client.GetPackagesAsync())
                Console.WriteLine($"package {package.Value.Code}: {package.Value.Description}");

            // Looks up a single dispatch location by the fixed Id "LOC2". This is the same kind of
            // Id that the sender and third-party settings store.
            var location = await client.GetDispatchLocationAsync("LOC2");
            Console.WriteLine($"dispatch location {location.Id}: {location.Name}, {location.AddressLine1} {location.HouseNumber}, {location.ZipCode} {location.City}, contact {location.Contact.Name} {location.Contact.Email}");

            // Only this one call is made, with the arguments 0 and 20, and no further pages are
            // fetched. The count printed is the size of the list this call returned.
            var history = await client.GetHistoricShipments(0, 20);
            Console.WriteLine($"shipment history, first page: {history.Count} shipments");
            foreach (var shipment in history)
                Console.WriteLine($"  {shipment.Reference}: {shipment.Carrier} {shipment.ServiceLevelTime}, {shipment.Price} {shipment.Currency}, status {shipment.ShipmentStatusCode}");
        }
    }
}
