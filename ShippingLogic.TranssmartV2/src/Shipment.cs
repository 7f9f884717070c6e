/*
 * Books this shipment through the Transsmart V2 API and copies the results back onto the WMS
 * shipment and its packages. Process builds the API shipment and books it. It then reads the
 * booked shipment for its charge, writes AWB and tracking URL onto the packages, and fetches the
 * prints. Label bytes go onto packages, shipment documents become attachments, and both go to the
 * DocumentPrinter. GetPossibleServices can price the service levels with rate calls. Each async
 * API call runs on the thread pool and is waited on with Result, so every method here blocks its
 * caller.
 */
using ShippingLogic.TranssmartV2.Helpers;
using ShippingLogic.TranssmartV2.ObjectConstructors;
using ShippingLogic.TranssmartV2.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TranssmartV2.Api;
using TranssmartV2.Api.Models.Prints;
using TranssmartV2.Api.Models.Rates;
using TranssmartV2.Api.Models.ResultObject;
using TranssmartV2.Api.Models.Shipments;
using TranssmartV2.Extensions;
using Wms.RemotingObjects.DataFlow;
using Wms.RemotingObjects.DocumentQueue;
using Wms.RemotingObjects.ExtensionMethods;
using Wms.RemotingObjects.ShippingLayers;
using Wms.RemotingObjects.ShippingLayers.Abstract;
using Wms.RemotingObjects.ShippingLayers.Exceptions;
using PackageBase = Wms.RemotingObjects.ShippingLayers.Abstract.PackageBase;
using Polly;

namespace ShippingLogic.TranssmartV2
{
    public class Shipment : ShipmentBase
    {
        /// <summary>
        /// Only package documents whose DocType matches this, ignoring case, are stored as package
        /// labels.
        /// </summary>
        private const string DOCUMENT_TYPE_LABEL = "LABEL";
        private readonly DocumentPrinter _documentPrinter;

        public override string PhoneNumber
        {
            get => base.PhoneNumber;
            // Spaces are stripped before Truncate(32), so the limit counts only non-space
            // characters, e.g. "+31 20 123 45 67" becomes "+31201234567"; a null value stays null.
            set => base.PhoneNumber = value?.Replace(" ", "").Truncate(32);
        }

        public Charge TotalCashAmount
        {
            get
            {
                // Defaults to 0 EUR. Packages without a currency are skipped, amounts are added
                // without conversion, and the last package's currency wins: 10 USD, 5 with no
                // currency and 2.5 "eur" give 12.5 EUR.
                var totalCashAmount = new Charge(0.0M, "EUR", string.Empty);
                if (Packages.IsNullOrEmpty())
                    return totalCashAmount;

                foreach (var p in Packages)
                {
                    if (string.IsNullOrEmpty(p.CashCurrency))
                        continue;

                    totalCashAmount.Amount += p.CashAmount;
                    totalCashAmount.CurrencyCode = p.CashCurrency.ToUpper();
                }
                return totalCashAmount;
            }
        }

        /// <summary>
        /// Stays Charge.Empty until Process reads the booked shipment back.
        /// </summary>
        public override Charge TotalCharge { get; protected set; } = Charge.Empty;

        public Shipment(ShipperBase shipper, string internalReference, IAddPrintJob printer, Wms.RemotingObjects.Printing.LicenseOptions licenseOptions)
        {
            Shipper = shipper;
            Reference = internalReference;
            // One printer per shipment, holding this instance so it can reach the shipment's data
            // when printing.
            _documentPrinter = new DocumentPrinter(licenseOptions, shipper, this, printer);
        }

        public override DataFlowObject<ProcessShipmentArgs> Process(DataFlowObject<ProcessShipmentArgs> dfObject)
        {
            V2Settings v2Settings = null;
            ApiResultObject<List<Book>> bookShipmentResult;

            try
            {
                v2Settings = (V2Settings)Shipper.GetSettingsDirect();
                var shipmentConstructor = new ShipmentConstructor(Shipper as Shipper);

                var shipmentToBook = shipmentConstructor.CreateShipment(this);

                LogSink.Write($"Booking shipment with reference {shipmentToBook.Reference}.", LogSinkMessageTypes.Reporter);

                var bookShipmentTask = Task.Run(() =>
                {
                    var apiClient = Helper.GetApiClient(v2Settings);
                    return apiClient.BookShipmentsAsync(new List<global::TranssmartV2.Api.Models.Shipments.Shipment> { shipmentToBook }, v2Settings.TranssmartV2Origin);
                });

                // Result blocks; a failed call throws AggregateException, which the catch below
                // reports with its own message.
                bookShipmentResult = bookShipmentTask.Result;

                // An empty or null Value means booking failed; control then leaves the try and the
                // API error result is reported at the end.
                if (!bookShipmentResult.Value.IsNullOrEmpty())
                {
                    LogSink.Write($"Booked shipment with reference {shipmentToBook.Reference}.", LogSinkMessageTypes.Reporter);
                    var book = bookShipmentResult.Value.First();

                    // The reference returned by the booking replaces the internal one and is used
                    // from here on for CustomData, documents and error messages.
                    Reference = book.Reference;

                    // A missing part shows as "-", so a carrier with no service level time reads
                    // "<carrier> -".
                    var carrierServiceLevelTime = (book.Carrier ?? "-") + " " + (book.ServiceLevelTime ?? "-");

                    // CostCenter and MailType are kept from the current Service, which must be a
                    // Service for these casts to work.
                    Service = new Service(book.Carrier ?? "", book.ServiceLevelTime ?? "", ((Service)Service).CostCenter, book.IncoTerms ?? "", "", carrierServiceLevelTime, "", ((Service)Service).MailType);

                    var getShipmentTask = Task.Run(() =>
                    {
                        var apiClient = Helper.GetApiClient(v2Settings);
                        // The booked shipment is read back by the reference that was sent, not by
                        // the one the booking returned.
                        return apiClient.GetShipmentAsync(shipmentToBook.Reference);
                    });

                    var shipment = getShipmentTask.Result;
                    TotalCharge = CreateCharge(shipment);

                    UpdatePackagesWithResponse(bookShipmentResult.Value);

                    // Checked after the packages are updated, so packages may already carry AWBs
                    // when this error is returned.
                    if (Reference == null)
                        return dfObject.AddError(string.Format(Properties.Resources.MsgErrorTranssmart, string.Empty, Properties.Resources.MsgShipmentHasNoReference));

                    // Encoding.ASCII turns any non-ASCII character of the reference into '?'.
                    CustomData = Encoding.ASCII.GetBytes(Reference);

                    GetAndProcessDocuments(Reference, v2Settings);

                    return dfObject.SetSuccessResult();
                }
            }
            catch (Exception ex)
            {
                // Also hit when the settings cast fails, since the variable is still null then.
                if (v2Settings is null)
                    return dfObject.AddError(Properties.Resources.MsgNoV2Shipper);

                // Reference is set in the constructor, so this branch usually runs before the
                // ShipperFatalException one whenever the shipment had a reference.
                if (!string.IsNullOrWhiteSpace(Reference))
                {
                    var errMsg = string.Format(Properties.Resources.MsgShipmentWithReferenceHasError, Reference);
                    return dfObject.AddError(string.Format(Properties.Resources.MsgErrorTranssmart, errMsg, Properties.Resources.MsgErrorInDetails), ex.Message);
                }

                if (ex is ShipperFatalException sfe)
                    return sfe.InnerException != null ? dfObject.AddError(sfe.Message, sfe.InnerException.Message) : dfObject.AddError(sfe.Message);

                return dfObject.AddError(Properties.Resources.MsgUnknownShipmentError, ex.Message);
            }

            // The API client turns the failed result into message lines, joined with CRLF; no
            // lines gives the generic unknown-error text.
            var errorResult = Helper.GetApiClient(v2Settings).HandleErrorResult(bookShipmentResult);

            return errorResult.IsNullOrEmpty()
                ? dfObject.AddError(string.Format(Properties.Resources.MsgErrorTranssmart, string.Empty, Properties.Resources.MsgUnknownShipmentError))
                : dfObject.AddError(string.Format(Properties.Resources.MsgErrorTranssmart, string.Empty, Properties.Resources.MsgErrorInDetails), string.Join("\r\n", errorResult));
        }

        private static Charge CreateCharge(global::TranssmartV2.Api.Models.Shipments.Shipment shipment)
        {
            return new Charge(shipment.Value, shipment.SalesPrice, shipment.Currency, shipment.Reference);
        }

        private void UpdatePackagesWithResponse(IReadOnlyList<Book> shipments)
        {
            // Used after a successful booking; an empty list here throws, and Process reports that
            // as a fatal error.
            if (!shipments.HasAny())
                throw new ShipperFatalException(Properties.Resources.MsgErrorUpdatePackages);

            for (var i = 0; i <= Packages.Count - 1; i++)
            {
                // A package is matched to the booking that holds a package whose ShipmentLineId
                // equals the package's OuterReference; any package without a match stops the
                // update with a fatal exception.
                var shipment = shipments.FirstOrDefault(x => x.Packages.Any(p => p.ShipmentLineId.Equals(Packages[i].OuterReference))) ?? throw new ShipperFatalException(Properties.Resources.MsgErrorFindingPackages);

                Packages[i].YourReference = shipment.Awb;
                Packages[i].TrackingUrl = shipment.TrackingUrl;
            }
        }

        public override Services GetPossibleServices()
        {
            Shipper.GetServiceLevels(out var services);

            try
            {
                var v2Settings = Shipper.GetSettingsDirect() as V2Settings;
                // Rates are requested only for V2 settings, when the shipper supports rates and
                // the setting asks for rates to fetch service levels; otherwise services come back
                // without charges.
                if (!(v2Settings is null) && Shipper.SupportsRates && v2Settings.TranssmartV2UserRatesServiceToGetServiceLevels)
                {
                    var rateShipmentConstructor = new RateShipmentConstructor(Shipper as Shipper);

                    var rateShipments = services.Select(service => rateShipmentConstructor.CreateShipment(this, service as Service)).ToList();

                    var apiClient = Helper.GetApiClient(v2Settings);
                    // The responses are read by index, so they must come back in the same order as
                    // the services sent.
                    var rateShipmentResponseList = Task.Run(() => apiClient.CalculateRatesAsync(rateShipments)).Result;

                    if (!rateShipmentResponseList.IsNullOrEmpty())
                    {
                        for (var i = 0; i < services.Count; i++)
                        {
                            var rateShipmentResponse = rateShipmentResponseList[i];
                            if ((services[i] as Service) is null || rateShipmentResponse is null || rateShipmentResponse.Rates.IsNullOrEmpty())
                                continue;

                            // The highest price is taken, e.g. rates of 7.50 and 9.95 give 9.95.
                            var rate = rateShipmentResponse.Rates.OrderByDescending(e => e.Price).First();
                            if (!(rate is null))
                                ((Service)services[i]).TotalCharge = new Charge(rate.Price, rate.Currency, rate.Description);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, a short response list included, is only logged; services priced
                // before it keep their charges.
                LogSink.Write(e.Message);
            }

            return services;
        }

        private void GetAndProcessDocuments(string reference, V2Settings settings)
        {
            var apiClient = Helper.GetApiClient(settings);

            LogSink.Write($"Getting the prints for shipment associated with reference {reference}.", LogSinkMessageTypes.Reporter);

            // An empty or null result is retried up to six times after the first call, waiting the
            // square root of the retry number in seconds: 1, 1.41, 1.73, 2, 2.24 and 2.45 s, about
            // 10.8 s in all.
            var prints = Policy
                .HandleResult<List<Print>>(e => e.IsNullOrEmpty())
                .WaitAndRetry(6, e => TimeSpan.FromSeconds(Math.Pow(e, 0.5)))
                .Execute(() =>
                {
                    return Task.Run(() => apiClient.GetShipmentPrintsAsync(reference)).Result;
                });

            // Still empty after the retries, this throws, and Process reports it under the new
            // reference.
            if (prints.IsNullOrEmpty())
                throw new ShipperFatalException(string.Format(Properties.Resources.MsgErrorNoPrints, reference));

            // Only the first print is used; its package and shipment documents are handled
            // separately.
            var print = prints?.FirstOrDefault();
            if (print?.PackageDocuments?.IsNullOrEmpty() == false)
                SaveAndPrintPackageDocuments(print.PackageDocuments);

            if (print?.ShipmentDocuments?.IsNullOrEmpty() == false)
                SaveAndPrintShipmentDocuments(print.ShipmentDocuments);
        }

        private void SaveAndPrintPackageDocuments(List<global::TranssmartV2.Api.Models.Prints.PackageDocument> packageDocuments)
        {
            SetPackagesLabels(packageDocuments);
            _documentPrinter.PrintPackageDocuments(packageDocuments);
        }

        private void SetPackagesLabels(List<global::TranssmartV2.Api.Models.Prints.PackageDocument> packageDocuments)
        {
            foreach (var packageDocument in packageDocuments)
                SetPackageLabel(packageDocument);
        }

        private void SetPackageLabel(global::TranssmartV2.Api.Models.Prints.PackageDocument packageDocument)
        {
            if (!packageDocument.DocType.Equals(DOCUMENT_TYPE_LABEL, StringComparison.OrdinalIgnoreCase))
                return;

            // LineNo is used directly as the index into Packages, so it must fall in the range of
            // that list.
            var current = packageDocument.LineNo;

            if (Packages[current].Label is null)
            {
                Packages[current].Label = packageDocument.Data;
                Packages[current].LabelDuplicate = packageDocument.Data;
                return;
            }

            // A second label for the same package is appended to the first, so Label and
            // LabelDuplicate hold every label's bytes in arrival order.
            Packages[current].Label = Combine(Packages[current].Label, packageDocument.Data);
            Packages[current].LabelDuplicate = Combine(Packages[current].LabelDuplicate, packageDocument.Data);
        }

        /// <summary>
        /// Concatenates two byte arrays: 3 bytes then 2 bytes give 5 bytes, with the second array
        /// starting at offset 3.
        /// </summary>
        public static byte[] Combine(byte[] first, byte[] second)
        {
            var ret = new byte[first.Length + second.Length];
            Buffer.BlockCopy(first, 0, ret, 0, first.Length);
            Buffer.BlockCopy(second, 0, ret, first.Length, second.Length);
            return ret;
        }

        private void SaveAndPrintShipmentDocuments(List<global::TranssmartV2.Api.Models.Prints.ShipmentDocument> shipmentDocuments)
        {
            // Each shipment document is also kept as an attachment, its type taken from the
            // printer's file-format mapping.
            foreach (var shipmentDocument in shipmentDocuments)
                Documents.Add(new Attachment
                {
                    Document = shipmentDocument.Data,
                    DocumentType = _documentPrinter.ConvertFileFormat(shipmentDocument.FileFormat)
                });

            _documentPrinter.PrintShipmentDocuments(shipmentDocuments);
        }

        public override PackageBase NewPackage()
        {
            // The package is bound to this shipment and appended, so its index in Packages follows
            // creation order.
            var package = new Package(this);
            Packages.Add(package);
            return package;
        }
    }
}
