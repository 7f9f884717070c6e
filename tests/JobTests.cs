using System.IO;
using System.Linq;
using System.Text;
using Host;
using ShippingLogic.TranssmartV2;
using ShippingLogic.TranssmartV2.Helpers;
using TranssmartV2.Api;
using TranssmartV2.Shared.Helpers;
using Wms.RemotingObjects.DataFlow;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>Each job of the plug-in, through Shipper and Shipment as the host stand-in joins them.</summary>
    public class JobTests
    {
        [Fact]
        public void IdentificationShowsNameLogosAndFollowsTheDimensionSetting()
        {
            // The second argument has the NAME=VALUE form that the saved settings file holds, and
            // DimensionMandatory must follow that setting.
            var shipper = Platform.NewShipper(null, "TranssmartV2DimensionsMandatory=True");
            Assert.Equal("Transsmart V2", shipper.Name);
            Assert.Equal("{98a79524-d65f-49c4-9d02-0044bd503c8c}", shipper.UniqueId);
            Assert.Equal(48, shipper.Logo48.Width);
            Assert.Equal(64, shipper.Logo64.Height);
            Assert.True(shipper.SupportsRates);
            Assert.True(shipper.DimensionMandatory);
            Assert.Contains("EUROPALLET", shipper.ColliSpecificationCodes);
        }

        [Fact]
        public void SettingsAreLoadedSavedAndOfferThePlatformsDropdownValues()
        {
            var settingsFile = Platform.NewSettingsFile();
            // Null license options are enough here, because this fact only loads, saves and looks
            // up settings and never prints.
            var shipper = Platform.Initialize(new Shipper(Platform.NewQueue(), null), settingsFile);
            Assert.Equal("DEMO01", shipper.Settings.TranssmartV2CustomerId);

            shipper.Settings.TranssmartV2PackageContent = "DOCS";
            // OnSaveSettings writes the changed field back to the same file as one NAME=VALUE
            // line, which the next assert reads back.
            shipper.OnSaveSettings();
            Assert.Contains("TranssmartV2PackageContent=DOCS", File.ReadAllLines(settingsFile));

            // The valid values are keyed by location id, and each value joins the location's name,
            // street and city. The account has two locations, so the dictionary holds exactly two
            // entries.
            var locations = shipper.Settings.GetValidValues("TranssmartV2DispatchLocations");
            Assert.Equal("Warehouse Amsterdam, Havenstraat 12, Amsterdam", locations["LOC1"]);
            Assert.Equal(2, locations.Count);
            Assert.Equal("DAP - Delivered at Place", shipper.Settings.GetValidValues("TranssmartV2IncoTerms")["DAP"]);
            Assert.Equal(6, shipper.Settings.GetValidValues("TranssmartV2ExportReasons").Count);
        }

        [Fact]
        public void DefaultSettingsComeFromThePlatform()
        {
            Assert.Equal("nl-NL", Platform.NewShipper().DefaultSettings.Language);

            var unknownAccount = Platform.NewShipper(null, "TranssmartV2CustomerId=DEMO99");
            unknownAccount.ClearCache();
            Assert.Null(unknownAccount.DefaultSettings);
        }

        [Fact]
        public void ServiceLevelsAreTheNumericBookingProfilesInCodeOrder()
        {
            Assert.Equal(3, Platform.NewShipper().GetServiceLevels(out var services));
            Assert.Equal(new[] { "BP10", "BP20", "BP30" }, services.Select(s => s.Name));
            // services[1] is BP20, the second profile in code order. Its Id joins five fields with
            // pipes, and the fourth field is empty for this profile.
            var express = (Service)services[1];
            Assert.Equal("PNL|EXPRESS|CC01||SIGNATURE", express.Id);
            Assert.Equal(20, express.MailType);
        }

        [Fact]
        public void ShipmentNumbersCountOnAcrossARestart()
        {
            var settingsFile = Platform.NewSettingsFile();
            var shipper = Platform.Initialize(new Shipper(Platform.NewQueue(), null), settingsFile);
            // Each NewShipment takes the next number from the settings: 100001, then 100002.
            Assert.StartsWith("100001", shipper.NewShipment().Reference);
            Assert.StartsWith("100002", shipper.NewShipment().Reference);

            // A second Shipper on the same settings file continues at 100003, so the counter must
            // be saved to the file as numbers are taken. If it were not saved, this shipper would
            // restart at 100001.
            var restarted = Platform.Initialize(new Shipper(Platform.NewQueue(), null), settingsFile);
            Assert.Equal(14, restarted.NewShipment().Reference.Length);
            Assert.Equal(100003, restarted.Settings.TranssmartV2CurrentNumber);
        }

        [Fact]
        public void PossibleServicesCarryTheHighestRateOnlyWhenRatesAreOn()
        {
            var services = Program.NewShipment(Platform.NewShipper(), Platform.Sample).GetPossibleServices();
            // 6.5 kg: PNL's dearest level is 4.50 + 6.25 + 0.35/kg, DSV's 38.00 + 15.00 + 0.12/kg.
            Assert.Equal(new[] { 13.02m, 13.02m, 53.78m }, services.Select(s => s.TotalCharge.Amount));
            Assert.Equal("EUR", services[0].TotalCharge.CurrencyCode);

            // With this setting off, no rate request is made and TotalCharge stays null.
            var off = Platform.NewShipper(null, "TranssmartV2UserRatesServiceToGetServiceLevels=False");
            Assert.All(Program.NewShipment(off, Platform.Sample).GetPossibleServices(), s => Assert.Null(s.TotalCharge));
        }

        [Fact]
        public void BookingSendsTheRequestAndStoresReferenceChargesLabelsAndDocuments()
        {
            var queue = Platform.NewQueue();
            var shipper = Platform.NewShipper(queue);
            var shipment = Program.NewShipment(shipper, Platform.Sample);

            var result = shipment.Process(new DataFlowObject<ProcessShipmentArgs>());

            // On failure the assert message joins every error's message and details, so the
            // platform's validation text shows in the test output.
            Assert.True(result.Success, string.Join("; ", result.Errors.Select(e => e.Message + " " + e.Details)));
            // CustomData holds the booked reference as ASCII, and that is what
            // VoidShipmentPackages later reads.
            Assert.Equal(shipment.Reference, Encoding.ASCII.GetString(shipment.CustomData));
            // The booked level has no surcharge: 4.50 + 0.35 × 6.5 = 6.775, which rounds to the
            // even digit, 6.78. Value is a separate amount from the sample, not the charge.
            Assert.Equal(6.78m, shipment.TotalCharge.Amount);
            Assert.Equal(125.50m, shipment.TotalCharge.Value);
            Assert.All(shipment.Packages, p => Assert.StartsWith("PNL", p.YourReference));
            Assert.All(shipment.Packages, p => Assert.Contains("/track/", p.TrackingUrl));
            // This carrier's labels are ZPL, so each stored label starts with the ^XA start
            // command.
            Assert.All(shipment.Packages, p => Assert.StartsWith("^XA", Encoding.ASCII.GetString(p.Label)));
            Assert.Equal(35.50m, shipment.TotalCashAmount.Amount);

            var document = Assert.Single(shipment.Documents);
            Assert.Equal(TranCon.Printing.Interface.DocumentTypeEnum.Pdf, document.DocumentType);
            // Two print jobs arrive: one ZPL job holding every package label, and one PDF job. The
            // sizes checked below show that the labels are concatenated into the single ZPL file.
            Assert.Equal(2, queue.Count);
            var labels = File.ReadAllBytes(queue.Files.Single(f => f.EndsWith(".zpl")));
            Assert.Equal(shipment.Packages.Sum(p => p.Label.Length), labels.Length);

            var booked = System.Threading.Tasks.Task.Run(() => Helper.GetApiClient(shipper.Settings).GetShipmentAsync(shipment.Reference)).Result;
            Assert.Equal(new[] { "SEND", "RECV" }, booked.Addresses.Select(a => a.Type));
            Assert.Equal("Warehouse Amsterdam", booked.Addresses[0].Name);
            Assert.Equal("1017GA", booked.Addresses[1].ZipCode);
            Assert.Equal(new[] { "BOX", "BOX-M" }, booked.Packages.Select(p => p.PackageType));
            Assert.Equal("JACKET-S", booked.Packages[0].DeliveryNoteInfo.DeliveryNoteLines.Single().ArticleId);
            Assert.Contains(booked.Packages[0].References, r => r.Type == "ORDER" && r.Value == "SO-1001");
            Assert.Contains(booked.AdditionalReferences, r => r.Type == "PROJECT" && r.Value == "Winter campaign");
        }

        [Fact]
        public void CashOnDeliverySumsThePackagesWithACurrency()
        {
            // A Shipment built directly on a bare Shipper, with no platform, is enough for summing
            // cash amounts.
            var shipment = new Shipment(new Shipper(), "R1", null, null);
            Assert.Equal(0m, shipment.TotalCashAmount.Amount);
            // This package has an amount but no currency and is left out of the sum: 10 + 2.5 =
            // 12.5, not 111.5.
            shipment.NewPackage().CashAmount = 99m;
            var first = shipment.NewPackage();
            first.CashAmount = 10m;
            first.CashCurrency = "usd";
            var second = shipment.NewPackage();
            second.CashAmount = 2.5m;
            second.CashCurrency = "EUR";
            Assert.Equal(12.5m, shipment.TotalCashAmount.Amount);
            // The result is EUR even though the first counted package gave usd in lower case.
            Assert.Equal("EUR", shipment.TotalCashAmount.CurrencyCode);
        }

        [Fact]
        public void VoidCancelsABookingOnceAndExplainsEachFailure()
        {
            var shipper = Platform.NewShipper();
            var shipment = Program.NewShipment(shipper, Platform.Sample);
            Assert.True(shipment.Process(new DataFlowObject<ProcessShipmentArgs>()).Success);

            Assert.True(shipper.VoidShipmentPackages(new string[0], shipment.CustomData, out var errors));
            Assert.Equal(string.Empty, errors);
            Assert.False(shipper.VoidShipmentPackages(new string[0], shipment.CustomData, out errors));
            Assert.Equal($"Could not cancel the shipment with reference {shipment.Reference}.", errors);
            // Both empty and whitespace-only custom data are rejected before any call, with the
            // same message.
            Assert.False(shipper.VoidShipmentPackages(new string[0], new byte[0], out errors));
            Assert.Contains("no custom data", errors);
            Assert.False(shipper.VoidShipmentPackages(new string[0], Encoding.ASCII.GetBytes("  "), out errors));
            Assert.Contains("no custom data", errors);
        }

        [Fact]
        public void ClearCacheSendsTheNextLookupBackToThePlatform()
        {
            var shipper = Platform.NewShipper();
            shipper.GetServiceLevels(out _);
            // The booking profiles go into the static cache on the first lookup. That cache is
            // shared by every Shipper in the process.
            Assert.NotNull(CacheHelper.GetCachedObject<object>(Constants.CacheBookingProfiles));

            shipper.ClearCache();
            Assert.Null(CacheHelper.GetCachedObject<object>(Constants.CacheBookingProfiles));
            // After ClearCache, the lookup goes back to the platform, still finds three profiles,
            // and fills the cache again.
            Assert.Equal(3, shipper.GetServiceLevels(out _));
            Assert.NotNull(CacheHelper.GetCachedObject<object>(Constants.CacheBookingProfiles));
        }

        [Fact]
        public async System.Threading.Tasks.Task ClientLibraryLooksUpListsOneDispatchLocationAndTheHistory()
        {
            var url = Platform.Start(null);
            // The client library is used directly here, with no Shipper, against the server that
            // Start returned.
            var client = new ApiClient(new ApiClientSettings("DEMO01", "demo-user", "demo-password", url));

            var carriers = (await client.GetCarriersAsync()).Select(c => c.Value).ToList();
            Assert.Equal(new[] { "PNL", "DSV" }, carriers.Select(c => c.Code));
            Assert.Equal(new[] { false, true }, carriers.Select(c => c.LocationSelect));
            Assert.Equal("NEXTDAY", (await client.GetServiceLevelTimesAsync()).Single(t => t.Value.IsDefault).Value.Code);
            Assert.Equal("NEIGHBOUR", (await client.GetServiceLevelOthersAsync()).Single(o => o.Value.IsDefault).Value.Code);
            Assert.Equal(new[] { "CC01", "CC02" }, (await client.GetCostCentersAsync()).Select(c => c.Value.Code));
            Assert.Equal(new[] { "BOX", "EUROPALLET", "ENVELOPE" }, (await client.GetPackagesAsync()).Select(p => p.Value.Code));

            var location = await client.GetDispatchLocationAsync("LOC2");
            Assert.Equal("Finance Office Utrecht", location.Name);
            Assert.Equal("invoices@example.nl", location.Contact.Email);

            // This shipper is pointed at the same server as the client, so its booking appears in
            // that server's history. Single requires that server to hold no other booking.
            var shipment = Program.NewShipment(Platform.NewShipperAt(url), Platform.Sample);
            Assert.True(shipment.Process(new DataFlowObject<ProcessShipmentArgs>()).Success);
            Assert.Equal(shipment.Reference, (await client.GetHistoricShipments(0, 20)).Single().Reference);
        }
    }
}
