namespace TranssmartV2.Api.Models.Shipments
{
	/// <summary>
	/// Typed reference of a shipment or package, for example ORDER with the order numbers.
	/// </summary>
	public class Reference
	{
		public string Type { get; set; }
		public string Value { get; set; }
	}
}
