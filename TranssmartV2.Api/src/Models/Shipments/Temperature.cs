/*
 * Temperature data: flash, control and emergency values sharing the unit in TemperatureUom.
 */
namespace TranssmartV2.Api.Models.Shipments
{
	public class Temperature
	{
		public decimal FlashPoint { get; set; }
		public decimal ControlTemperature { get; set; }
		public decimal EmergencyTemperature { get; set; }
		public string TemperatureUom { get; set; }
	}
}
