namespace TranssmartV2.Api.Models.Shipments
{
	/// <summary>
	/// Hazard classes of a dangerous good, most important first.
	/// </summary>
	public class HazardClass
	{
		public string Primary { get; set; }
		public string Secondary { get; set; }
		public string Tertiary { get; set; }
	}
}
