/*
 * One printable document for a whole shipment: raw bytes with their format and encoding, printer
 * hints, document type and template id.
 */
using TranssmartV2.Api.Models.Prints.Enums;

namespace TranssmartV2.Api.Models.Prints
{
	public class ShipmentDocument
	{
		public byte[] Data { get; set; }
		public string Sequence { get; set; }
		public string PrinterType { get; set; }
		public string PrinterName { get; set; }
		public string DocType { get; set; }		
		public string EncodingFormat { get; set; }
		public FileFormat FileFormat { get; set; }
		public string TemplateId { get; set; }
	}
}
