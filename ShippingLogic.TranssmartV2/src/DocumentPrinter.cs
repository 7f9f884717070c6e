/*
 * Sends a shipment's carrier documents to a print queue as print jobs. A caller builds one
 * instance per shipment from its shipper, print-job sink and license options, then passes lists of
 * package or shipment documents. Package documents become a single job: several PDFs are merged
 * into one file, while label data is joined byte for byte in list order. Shipment documents become
 * one job each, sent in list order. In both paths the file type comes from the first document, and
 * failures while building or adding a job are logged and rethrown as ShipperFatalException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PdfEdit.Pdf;
using PdfEdit.Pdf.IO;
using Wms.RemotingObjects;
using Wms.RemotingObjects.DocumentQueue;
using Wms.RemotingObjects.Printing;
using Wms.RemotingObjects.ShippingLayers;
using Wms.RemotingObjects.ShippingLayers.Abstract;
using Wms.RemotingObjects.ShippingLayers.Exceptions;
using IDocumentSource = TranCon.Printing.Interface.IDocumentSource;
using DocumentTypeEnum = TranCon.Printing.Interface.DocumentTypeEnum;
using FileFormat = TranssmartV2.Api.Models.Prints.Enums.FileFormat;
using ShipmentDocument = TranssmartV2.Api.Models.Prints.ShipmentDocument;
using PackageDocument = TranssmartV2.Api.Models.Prints.PackageDocument;
using ByteArrayDocumentSource = TranCon.Printing.Interface.ByteArrayDocumentSource;

namespace ShippingLogic.TranssmartV2
{
    /// <summary>
    /// Holds only the four read-only values given to the constructor, so one instance can serve
    /// several print calls for the same shipment; each job's label and attributes are built from
    /// that shipment and shipper.
    /// </summary>
    public class DocumentPrinter
    {
        #region Private Fields

        /// <summary>
        ///     The shipment.
        /// </summary>
        private readonly Shipment _shipment;

        /// <summary>
        ///     The shipper.
        /// </summary>
        private readonly ShipperBase _shipper;

        /// <summary>
        ///     The transport document print job.
        /// </summary>
        private readonly IAddPrintJob _printer;

        /// <summary>
        ///     License options.
        /// </summary>
        private readonly LicenseOptions _licenseOptions;

        #endregion

        /// <summary>
        ///     Initialize object of type <see cref="DocumentPrinter" />.
        /// </summary>
        /// <param name="licenseOptions"> The license options. </param>
        /// <param name="shipper"> The shipper. </param>
        /// <param name="shipment"> The shipment. </param>
        /// <param name="printer"> The printer. </param>
        public DocumentPrinter
        (
            LicenseOptions licenseOptions,
            ShipperBase shipper,
            Shipment shipment,
            IAddPrintJob printer
        )
        {
            // Values are stored without null checks; a null shipment, shipper or printer fails
            // only later, when a job is built or added inside the print methods' try blocks.
            _shipper = shipper;
            _printer = printer;
            _shipment = shipment;
            // The license options are read only when two or more PDF package documents have to be
            // merged.
            _licenseOptions = licenseOptions;
        }

        /// <summary>
        ///     Print package documents.
        /// </summary>
        /// <param name="packageDocuments"> Print transport package documents. </param>
        public void PrintPackageDocuments(List<PackageDocument> packageDocuments)
        {
            // Declared outside the try block but assigned inside it, so converting the first
            // document's format is covered by the catch below.
            DocumentTypeEnum documentType;

            try
            {
                // The first document's format sets the type for the whole list, so a list whose
                // first entry is PDF is merged as PDF even if later entries differ. An empty list
                // makes First throw, and the catch turns that into ShipperFatalException.
                documentType = ConvertFileFormat(packageDocuments.First().FileFormat);

                // The job runs on a background task that is waited on, so a failure inside
                // AddPrintJob or in merging reaches this catch block with its own message.
                Task.Run
                (
                    () => _printer
                        .AddPrintJob
                        (
                            new AddPrintJob
                            {
                                DocumentType = documentType,
                                Label = string.Format
                                (
                                    Properties.Resources
                                        .PrintJobDescriptionTransportPackageLabel,
                                    _shipment.Name,
                                    _shipment.Reference
                                ),
                                JobType = nameof(PrintJobType.PrintJobTypeShippingLabel),
                                DocumentSource = new ByteArrayDocumentSource
                                (
                                    documentType == DocumentTypeEnum.Pdf
                                        ? MergePdfDocuments(packageDocuments)
                                        : MergeLabels(packageDocuments)
                                ),
                                Attributes = new SerializableDictionary<string, string>
                                {
                                    { "Shipper", _shipper.Name },
                                    { "ShipperId", _shipper.UniqueId },
                                    { "ServiceLevelId", _shipment.Service.Id },
                                    { "ServiceLevelName", _shipment.Service.Name },
                                    { "ServiceLevelDescription", _shipment.Service.Description },
                                    { "ShipmentReference", _shipment.Reference },
                                    {
                                        "YourReference",
                                        _shipment.Packages.FirstOrDefault()?.YourReference
                                    },
                                    { "CountryCode", _shipment.CountryCode },
                                    { "CountryName", _shipment.CountryName },
                                    { "IsCod", _shipment.IsCod.ToString() },
                                    {
                                        "FileType",
                                        documentType
                                            .ToString()
                                    },
                                    {
                                        "JobType",
                                        nameof(PrintJobType
                                            .PrintJobTypeShippingLabel)
                                    }
                                }
                            }
                        )
                ).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                LogSink.Write
                    ("An error occured while printing ZPL labels.");
                LogSink.Write(e.Message);

                // The caught exception is not passed on, so callers get only this fixed message
                // and the detail exists only in the log lines above.
                throw new ShipperFatalException("Could not print the package documents.");
            }
        }

        /// <summary>
        ///     Print shipment documents.
        /// </summary>
        /// <param name="shipmentDocuments"> Print transport shipment documents. </param>
        public void PrintShipmentDocuments(List<ShipmentDocument> shipmentDocuments)
        {
            // This runs before the loop and outside any try block, so an empty or null list throws
            // its own exception here rather than ShipperFatalException. The first document's
            // format is then used for every job in the loop.
            var documentType = ConvertFileFormat(shipmentDocuments.First().FileFormat);

            // Documents are sent one at a time in list order. The first failure ends the loop, and
            // nothing here withdraws the jobs already added for earlier documents.
            foreach (var shipmentDocument in shipmentDocuments)
                try
                {
                    // Each job is waited on before the loop moves on, so a failure in AddPrintJob
                    // reaches the catch block below.
                    Task.Run
                    (
                        () => _printer
                            .AddPrintJob
                            (
                                new AddPrintJob
                                {
                                    DocumentType = documentType,
                                    JobType =
                                        "PrintJobTypeTranssmartDocument",
                                    DocumentSource =
                                        new ByteArrayDocumentSource(shipmentDocument.Data),
                                    Label = string.Format
                                    (
                                        Properties.Resources
                                            .PrintJobDescriptionTransportPackageDocument,
                                        _shipment.Name,
                                        _shipment.Reference
                                    ),
                                    Attributes = new SerializableDictionary<string, string>
                                    {
                                        { "ShipmentName", _shipment.Name },
                                        { "Shipper", _shipper.Name },
                                        { "ServiceLevelId", _shipment.Service.Id },
                                        { "ServiceLevelName", _shipment.Service.Name },
                                        {
                                            "ServiceLevelDescription",
                                            _shipment.Service.Description
                                        },
                                        { "ShipmentReference", _shipment.Reference },
                                        { "CountryCode", _shipment.CountryCode },
                                        { "CountryName", _shipment.CountryName },
                                        { "IsCod", _shipment.IsCod.ToString() },
                                        {
                                            "TranssmartTemplateId",
                                            (_shipment.Service as Service)?.MailType
                                            .ToString()
                                        },
                                        {
                                            "TranssmartDocumentType", shipmentDocument.DocType
                                        },
                                        {
                                            "FileType",
                                            documentType
                                                .ToString()
                                        },
                                        {
                                            "JobType",
                                            "PrintJobTypeTranssmartDocument"
                                        }
                                    }
                                }
                            )
                    ).GetAwaiter().GetResult();
                }
                catch (Exception e)
                {
                    // The log names the file type shared by all the documents, not which document
                    // in the list failed.
                    LogSink.Write
                        (string.Format
                         ("Failed to print the {0} shipment document.",
                          documentType));
                    LogSink.Write(e.Message);

                    throw new ShipperFatalException("Could not print the shipment documents.");
                }
        }

        /// <summary>
        ///     Convert the file format.
        /// </summary>
        /// <param name="fileFormat"> The file format. </param>
        /// <returns> The <see cref="DocumentTypeEnum" />. </returns>
        public DocumentTypeEnum ConvertFileFormat(FileFormat fileFormat)
        {
            // Only PDF maps to PDF; every other file format value is printed as ZPL.
            if (fileFormat == FileFormat.Pdf) return DocumentTypeEnum.Pdf;

            return DocumentTypeEnum.Zpl;
        }

        /// <summary>
        ///     Merge multiple PDF documents ito a single document.
        /// </summary>
        /// <param name="packageDocuments"> The package documents. </param>
        /// <returns> The array of bytes. </returns>
        private byte[] MergePdfDocuments(List<PackageDocument> packageDocuments)
        {
            // Return document if it's the only one.
            if (packageDocuments.Count == 1) return packageDocuments.First().Data;

            // Reached for two or more documents. An empty list would give a document with no
            // pages, but PrintPackageDocuments never passes one because its First call throws
            // earlier.
            var outputDocument = new PdfDocument();
            outputDocument.SetLicenseInfo(_licenseOptions.PdfPrintNetCompany, _licenseOptions.PdfPrintNetLicenseKey);

            // One memory stream is reused, first as the input buffer for each source document in
            // turn and finally as the target for the merged output.
            using (var stream = new MemoryStream())
            {
                foreach (var packageDocument in packageDocuments)
                {
                    // Writing starts at position zero for each document because the previous
                    // iteration rewinds and truncates the stream.
                    stream.Write(packageDocument.Data, 0, packageDocument.Data.Length);
                    // The stream is rewound so the reader parses from the first byte just written
                    // rather than from the end of the stream.
                    stream.Position = 0;

                    using (var inputDocument = PdfReader.Open(stream, PdfDocumentOpenMode.Import))
                    {
                        // Pages are appended in list order. For example, a one-page document
                        // followed by a two-page document gives three pages: the first document's
                        // page, then the second document's two pages.
                        foreach (var page in inputDocument.Pages) outputDocument.AddPage(page);
                    }

                    stream.Position = 0;
                    // Truncating as well as rewinding matters when a shorter file follows a longer
                    // one. If a 3000-byte file were written after a 5000-byte file without
                    // SetLength(0), the last 2000 bytes of the first file would remain behind the
                    // new data.
                    stream.SetLength(0);
                }

                // After the last truncation the stream is empty, so it ends up holding only the
                // merged PDF.
                outputDocument.Save(stream);
                outputDocument.Close();

                // ToArray copies the whole stream regardless of Position, so no rewind is needed
                // before returning.
                return stream.ToArray();
            }
        }

        /// <summary>
        ///     Merge multiple labels into a single document.
        /// </summary>
        /// <param name="packageDocuments"> The package documents. </param>
        /// <returns> The array of bytes. </returns>
        private byte[] MergeLabels(List<PackageDocument> packageDocuments)
            => packageDocuments.SelectMany(e => e.Data).ToArray();
    }
}
