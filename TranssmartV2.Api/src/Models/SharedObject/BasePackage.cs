/*
 * Fields shared by package descriptions: line number, quantity, stacking, type, description,
 * shipment line id and measurements; ShipmentPackage builds on it.
 */
namespace TranssmartV2.Api.Models.SharedObject
{
	public class BasePackage
	{
		public int LineNo { get; set; }
		public int Quantity { get; set; }
		public bool Stackable { get; set; }
		public int StackHeight { get; set; }
		public string PackageType { get; set; }
		public string Description { get; set; }
		public string ShipmentLineId { get; set; }
		public Measurements Measurements { get; set; }
	}
}
