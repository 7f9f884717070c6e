// Stand-in for the PdfEdit PDF library: the calls the plug-in makes, handed on to PDFsharp.
using System;
using System.IO;

namespace PdfEdit.Pdf
{
    public class PdfDocument : IDisposable
    {
        internal PdfDocument(PdfSharp.Pdf.PdfDocument document)
        {
            Document = document;
        }

        public PdfDocument() : this(new PdfSharp.Pdf.PdfDocument())
        {
        }

        internal PdfSharp.Pdf.PdfDocument Document { get; }

        /// <summary>Kept as given; this stand-in makes and checks no key.</summary>
        public string LicenseCompany { get; private set; }
        public string LicenseKey { get; private set; }

        public PdfSharp.Pdf.PdfPages Pages => Document.Pages;

        public void SetLicenseInfo(string company, string key)
        {
            LicenseCompany = company;
            LicenseKey = key;
        }

        public PdfSharp.Pdf.PdfPage AddPage(PdfSharp.Pdf.PdfPage page) => Document.AddPage(page);

        public void Save(Stream stream) => Document.Save(stream, false);

        public void Close() => Document.Close();

        public void Dispose() => Document.Dispose();
    }
}

namespace PdfEdit.Pdf.IO
{
    public enum PdfDocumentOpenMode
    {
        Import
    }

    public static class PdfReader
    {
        public static PdfDocument Open(Stream stream, PdfDocumentOpenMode openMode) =>
            new PdfDocument(PdfSharp.Pdf.IO.PdfReader.Open(stream, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import));
    }
}
