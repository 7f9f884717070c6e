/*
 * Package line of a shipment: BasePackage plus delivery note, references and dangerous goods data,
 * with References starting empty.
 */
using System.Collections.Generic;
using TranssmartV2.Api.Models.SharedObject;

namespace TranssmartV2.Api.Models.Shipments
{
	public class ShipmentPackage:BasePackage
	{
		public DeliveryNote DeliveryNoteInfo { get; set; }
		public List<Reference> References { get; set; }
		public DangerousGoodsInformation DangerousGoodsInformation { get; set; }

		public ShipmentPackage()
		{
			References = new List<Reference>();

		}
	}
}
