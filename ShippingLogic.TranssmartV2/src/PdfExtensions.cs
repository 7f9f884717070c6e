/*
 * Extension methods append every page of a PDF supplied as bytes to an open document, then
 * serialize that document into a byte array. SavePendingChanges closes the document, so it belongs
 * after all merges.
 */
using PdfEdit.Pdf;
using PdfEdit.Pdf.IO;
using System.IO;

namespace ShippingLogic.TranssmartV2
{
    internal static class PdfExtensions
    {
        internal static void MergeFrom(this PdfDocument pdfDocument, byte[] documentDataToImport)
        {
            using (var memoryStreamToImport = new MemoryStream(documentDataToImport))
            using (var documentToMergeFrom = PdfReader.Open(memoryStreamToImport, PdfDocumentOpenMode.Import))
            {
                foreach (var importPdfPage in documentToMergeFrom.Pages)
                {
                    pdfDocument.AddPage(importPdfPage);
                }
            }
        }

        internal static byte[] SavePendingChanges(this PdfDocument pdfDocument)
        {
            using (var memoryStream = new MemoryStream())
            {
                pdfDocument.Save(memoryStream);
                // Closing happens only after Save has written into the stream, whose bytes ToArray
                // still returns.
                pdfDocument.Close();
                return memoryStream.ToArray();
            }
        }
    }
}
