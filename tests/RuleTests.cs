/*
 * Unit tests that pin down the booking rules and failure paths of the shipping jobs. Each test
 * edits a fresh copy of the sample order through SampleWith and then does one of two things. It
 * either builds a booking request with ShipmentConstructor or runs Shipment.Process end to end,
 * then checks the request fields, the printed files or the error text. Shippers come from Platform
 * helpers that take an optional print queue, extra "Key=Value" settings lines or a server address.
 * Two tests stand up their own HTTP endpoints: a local listener acting as a gateway, and a stub
 * server fed a modified account file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Host;
using Newtonsoft.Json.Linq;
using ShippingLogic.TranssmartV2;
using ShippingLogic.TranssmartV2.ObjectConstructors;
using TranssmartV2.Api;
using TranssmartV2.Api.Models.ResultObject;
using TranssmartV2.Api.Models.Shipments;
using TranssmartV2.Shared;
using Wms.RemotingObjects.DataFlow;
using Wms.RemotingObjects.DocumentQueue;
using Wms.RemotingObjects.Printing;
using Wms.RemotingObjects.ShippingLayers;
using Xunit;
using Shipment = ShippingLogic.TranssmartV2.Shipment;

namespace BackEnd.Tests
{
    /// <summary>The rules and error paths the jobs rest on.</summary>
    public class RuleTests
    {
        /// <summary>
        /// Parses Platform.Sample anew on every call, so one test's edits never reach another. It
        /// then lets the caller mutate the JSON and turns the result into a Shipment bound to the
        /// given shipper.
        /// </summary>
        private static Shipment SampleWith(Shipper shipper, Action<JObject> change)
        {
            var data = JObject.Parse(Platform.Sample);
            change(data);
            return Program.NewShipment(shipper, data.ToString());
        }

        [Fact]
        public void BookingRequestFallsBackToSettingsAndAccountDefaults()
        {
            var shipper = Platform.NewShipper();
            // Removing the pickup end and setting a midnight delivery begin leaves the order
            // without its own window, so the request must take its values from settings and
            // account defaults.
            var shipment = SampleWith(shipper, d =>
            {
                d["service"] = "BP20";
                d["deliveryBeginDateTime"] = "2026-12-16T00:00:00";
                d.Remove("pickupEndDateTime");
            });

            var request = new ShipmentConstructor(shipper).CreateShipment(shipment);

            Assert.Equal("DDP", request.Incoterms);
            Assert.Equal("nl", request.Language);
            Assert.Equal(shipment.Reference, request.Reference);
            Assert.Equal(new DateTime(2026, 12, 16), request.RequestedDeliveryDate);
            // A delivery begin of exactly midnight carries only the date: RequestedDeliveryDate is
            // set while RequestedDeliveryTime stays null.
            Assert.Null(request.RequestedDeliveryTime);
            Assert.Null(request.PickupTimeTo);
            // With no pickup end on the order, PickupTimeTo stays null and PickupTime takes the
            // default "09:00".
            Assert.Equal("09:00", request.PickupTime);
        }

        [Fact]
        public void BookingRequestTakesTheOrdersOwnLanguageReferenceAndWindow()
        {
            var shipper = Platform.NewShipper();
            var shipment = SampleWith(shipper, d =>
            {
                // The order's own language code, a ShipmentReference custom field and custom
                // references replace the defaults asserted in the previous test.
                d["orderReferences"]["languageCode"] = "de";
                d["customFields"] = new JObject { ["ShipmentReference"] = "CUSTOM-REF" };
                // The CAMPAIGN value is 132 characters (two spaces plus 130 x's); the assertion
                // below expects it cut to exactly 120.
                d["customReferences"] = new JObject { ["ORDER"] = "SO-9", ["CAMPAIGN"] = "  " + new string('x', 130) };
                d.Remove("deliveryBeginDateTime");
            });

            var request = new ShipmentConstructor(shipper).CreateShipment(shipment);

            Assert.Equal("DAP", request.Incoterms);
            Assert.Equal("de", request.Language);
            Assert.Equal("CUSTOM-REF", request.Reference);
            // Without a delivery begin, the requested date is DateTime.MinValue rather than null.
            Assert.Equal(DateTime.MinValue, request.RequestedDeliveryDate);
            Assert.Equal("17:00", request.PickupTimeTo);
            var references = request.AdditionalReferences;
            // Assert.Single with a predicate checks that exactly one ORDER reference exists and
            // returns it for the value check.
            Assert.Equal("SO-9", Assert.Single(references, r => r.Type == "ORDER").Value);
            Assert.Equal(120, references.Single(r => r.Type == "CAMPAIGN").Value.Length);
            // The address hash: MD5 of country, zip code and first address line.
            Assert.Equal("6B0B900514A3C02D25DC8CB300AA29F2", references.Single(r => r.Type == "OTHER").Value);
        }

        [Fact]
        public void DeliveryNoteLinesFollowSerialsExportDetailsAndTheSetting()
        {
            // A factory rather than one shipment, so each shipper below gets its own freshly
            // parsed order. It adds a serial-tracked line of quantity 2 with two serial numbers
            // and proforma data.
            Func<Shipper, Shipment> withSerials = shipper => SampleWith(shipper, d =>
            {
                var lines = (JArray)d["packages"][0]["packingSlipLines"];
                lines.Add(new JObject
                {
                    ["itemCode"] = "PHONE", ["quantity"] = 2, ["isSerialNumberItem"] = true,
                    ["itemIdentifications"] = new JArray(new JObject { ["number"] = "SN1" }, new JObject { ["number"] = "SN2" }),
                    ["proforma"] = new JObject { ["number"] = 7, ["discounts"] = 0, ["freightCharges"] = 4.5 }
                });
            });

            var shipper = Platform.NewShipper(null, "TranssmartV2ReasonOfExport=Gift");
            var lines = new ShipmentConstructor(shipper).CreateShipment(withSerials(shipper)).Packages[0].DeliveryNoteInfo.DeliveryNoteLines;

            // The serial item is split into one line per serial number, each with quantity 1,
            // while the sample's JACKET-S line stays whole at quantity 2. The setting's reason
            // "Gift" applies to the added lines, and the first line keeps "Sale".
            Assert.Equal(new[] { "JACKET-S", "PHONE", "PHONE" }, lines.Select(l => l.ArticleId));
            Assert.Equal(new[] { 2, 1, 1 }, lines.Select(l => l.Quantity));
            Assert.Equal(new[] { null, "SN1", "SN2" }, lines.Select(l => l.SerialNumber));
            Assert.Equal(new[] { "Sale", "Gift", "Gift" }, lines.Select(l => l.ReasonOfExport));
            // The integer proforma number 7 becomes the string "7"; freight charges and discounts
            // come through as decimals.
            Assert.Equal("7", lines[1].ProformaInvoiceNumber);
            Assert.Equal(4.5m, lines[1].ProformaInvoiceFreightCharges);
            Assert.Equal(0m, lines[1].ProformaInvoiceDiscounts);

            // With delivery note info switched off, DeliveryNoteInfo is still present but has no
            // lines.
            var off = Platform.NewShipper(null, "TranssmartV2SendDeliveryNoteInfo=False");
            Assert.Empty(new ShipmentConstructor(off).CreateShipment(withSerials(off)).Packages[0].DeliveryNoteInfo.DeliveryNoteLines);
        }

        [Fact]
        public void PdfLabelsAreMergedIntoOneDocument()
        {
            var queue = Platform.NewQueue();
            var shipment = SampleWith(Platform.NewShipper(queue), d => d["service"] = "BP30");

            Assert.True(shipment.Process(new DataFlowObject<ProcessShipmentArgs>()).Success);

            Assert.All(shipment.Packages, p => Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(p.Label, 0, 4)));
            // The queue must hold exactly two files, one of which is the merged shipping-label
            // PDF; its page count matches the two package labels.
            Assert.Equal(2, queue.Count);
            var merged = queue.Files.Single(f => f.Contains("ShippingLabel") && f.EndsWith(".pdf"));
            using (var document = PdfSharp.Pdf.IO.PdfReader.Open(merged, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
                Assert.Equal(2, document.PageCount);
            // Combine concatenates byte arrays in order: {1} followed by {2, 3} gives {1, 2, 3}.
            Assert.Equal(new byte[] { 1, 2, 3 }, Shipment.Combine(new byte[] { 1 }, new byte[] { 2, 3 }));
        }

        [Fact]
        public void BookingFaultsComeBackAsMessages()
        {
            // Runs Process and joins each error's message and details, so Contains can match text
            // from either part.
            string Errors(Shipment shipment) => string.Join("\n", shipment.Process(new DataFlowObject<ProcessShipmentArgs>()).Errors.Select(e => e.Message + "\n" + e.Details));

            var invalid = Errors(SampleWith(Platform.NewShipper(), d => { d["zipCode"] = ""; d["countryCode"] = ""; }));
            Assert.Contains("Validation failed - Shipment", invalid);
            // Field-level validation errors are joined with CRLF, listing the receiver's zip code
            // before the country.
            Assert.Contains("addresses[RECV].zipCode - The receiver's zip code is required.\r\naddresses[RECV].country - The receiver's country is required.", invalid);

            // A sender address id that the shipper cannot resolve ends the booking with a message,
            // not an exception.
            Assert.Contains("Sender address is not specified.", Errors(SampleWith(Platform.NewShipper(null, "TranssmartV2SenderAddressId=LOC9"), d => { })));
            Assert.Contains("Third party invoicing address is not specified.",
                Errors(SampleWith(Platform.NewShipper(null, "TranssmartV2UseThirdPartyInvoicing=True", "TranssmartV2UseThirdPartyAddressId="), d => { })));
            // The service code "NONE" yields "Service is null." in the errors.
            Assert.Contains("Service is null.", Errors(SampleWith(Platform.NewShipper(), d => d["service"] = "NONE")));

            // Each pass makes only one print job type fail. Label jobs are reported as package
            // documents and document jobs as shipment documents.
            foreach (var (jobType, documents) in new[] { ("PrintJobTypeShippingLabel", "package"), ("PrintJobTypeTranssmartDocument", "shipment") })
            {
                var offline = Platform.Initialize(new Shipper(new OfflinePrinter { JobType = jobType }, new LicenseOptions()), Platform.NewSettingsFile());
                Assert.Contains($"Could not print the {documents} documents.", Errors(SampleWith(offline, d => { })));
            }
        }

        /// <summary>A print queue that is offline for one job type.</summary>
        private class OfflinePrinter : IAddPrintJob
        {
            public string JobType;

            public void AddPrintJob(AddPrintJob printJob)
            {
                // Throws only for the configured job type; every other job is accepted and
                // dropped.
                if (printJob.JobType == JobType) throw new IOException("The printer is offline.");
            }
        }

        [Fact]
        public async System.Threading.Tasks.Task ErrorResultKeepsReferencesAndCompleteTitlesBeforeValidationErrors()
        {
            var result = new ApiResultObject<List<Book>>
            {
                ErrorResponse = new ErrorResponse
                {
                    Details =
                    {
                        new ErrorDetail { Reference = "R1", ErrorTitle = "Title only", ValidationErrors = { new ValidationError { Field = "f1", Message = "m1" } } },
                        new ErrorDetail { Reference = " ", ErrorTitle = "T2", ErrorDescription = "D2" }
                    }
                }
            };

            // Non-blank references come first, then "title - description" pairs, then "field -
            // message" validation errors. The title without a description is left out, and the
            // blank reference is skipped.
            Assert.Equal(new[] { "Reference: R1", "T2 - D2", "f1 - m1" }, new ApiClient(new ApiClientSettings()).HandleErrorResult(result));

            // A gateway in front of the platform that answers the booking with its own error page.
            var url = $"http://127.0.0.1:{Platform.FreePort()}/";
            using (var gateway = new HttpListener { Prefixes = { url } })
            {
                gateway.Start();
                System.Threading.Tasks.Task.Run(() =>
                {
                    // The loop has no exit; once the using block closes the listener, GetContext
                    // throws and the background task ends with that exception unobserved.
                    while (true)
                    {
                        var context = gateway.GetContext();
                        // "/login" answers with a JSON token so the client can authenticate. Every
                        // other path gets a 502 with an HTML body, which is the case under test.
                        var login = context.Request.Url.AbsolutePath == "/login";
                        var body = Encoding.UTF8.GetBytes(login ? "{\"token\":\"gateway\"}" : "<html><body>Bad Gateway</body></html>");
                        context.Response.StatusCode = login ? 200 : 502;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                });
                var client = new ApiClient(new ApiClientSettings("DEMO01", "demo-user", "demo-password", url.TrimEnd('/')));
                var booked = await client.BookShipmentsAsync(new List<TranssmartV2.Api.Models.Shipments.Shipment> { new TranssmartV2.Api.Models.Shipments.Shipment() });
                // A non-JSON error body is reported as the status code, reason phrase and raw body
                // in one string.
                Assert.Equal(new[] { "502 Bad Gateway - <html><body>Bad Gateway</body></html>" }, client.HandleErrorResult(booked));
            }
        }

        [Fact]
        public void AccountListsFallBackWhenThePlatformHasNoneOrCannotBeReached()
        {
            // A copy of the stub account with an empty incoterms list is written to a temp file
            // and served by a newly started stub server.
            var account = JObject.Parse(File.ReadAllText(Path.Combine(Platform.Root, "stubs", "TranssmartServer", "account.json")));
            account["incoterms"] = new JArray();
            var accountFile = Path.GetTempFileName();
            File.WriteAllText(accountFile, account.ToString());
            var noIncoterms = Platform.NewShipperAt(Platform.Start(accountFile));
            var incoterms = noIncoterms.Settings.GetValidValues("TranssmartV2IncoTerms");
            // When the account lists no incoterms, the valid values fall back to a single
            // "Delivered Duty Paid" entry.
            Assert.Equal("Delivered Duty Paid", Assert.Single(incoterms.Values.Cast<string>()));

            var unreachable = Platform.NewShipperAt("http://127.0.0.1:9");
            // Clearing the cache before and after keeps cached service levels from answering this
            // call and keeps the empty result from reaching other tests.
            unreachable.ClearCache();
            // An unreachable server gives a count of 0 and an empty list instead of an exception.
            Assert.Equal(0, unreachable.GetServiceLevels(out var services));
            Assert.Empty(services);
            unreachable.ClearCache();
        }
    }
}
