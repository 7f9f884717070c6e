/*
 * One printable document for a single package: raw bytes in Data, described by FileFormat and
 * EncodingFormat, with printer hints and the package line and airwaybill it belongs to.
 */
using TranssmartV2.Api.Models.Prints.Enums;

namespace TranssmartV2.Api.Models.Prints
{
	public class PackageDocument
	{
		public int LineNo { get; set; }
		public byte[] Data { get; set; }
		public string  Sequence { get; set; }
		public string PrinterType { get; set; }
		public string PrinterName { get; set; }
		public string DocType { get; set; }
		public FileFormat FileFormat { get; set; }
		public string EncodingFormat { get; set; }

		public string ShipmentLineId { get; set; }
		public string AirwaybillNumber { get; set; }
	}
}
