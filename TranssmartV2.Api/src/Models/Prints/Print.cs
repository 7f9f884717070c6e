/*
 * Groups the documents for one shipment reference into package-level and shipment-level lists,
 * bound to the JSON names PackageDocs and ShipmentDocs.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using TranssmartV2.Api.Models.Prints.Enums;

namespace TranssmartV2.Api.Models.Prints
{
	public class Print
	{
		public string Reference { get; set; }
		public string AirwaybillNumber { get; set; }
		[JsonProperty("PackageDocs")]
		public List<PackageDocument> PackageDocuments { get; set; }
		[JsonProperty("ShipmentDocs")]
		public List<ShipmentDocument> ShipmentDocuments { get; set; }


		/// <summary>
		/// Both lists start empty, so they are not null when the JSON omits them.
		/// </summary>
		public Print()
		{
			PackageDocuments = new List<PackageDocument>();
			ShipmentDocuments = new List<ShipmentDocument>();

		}
	}
}
