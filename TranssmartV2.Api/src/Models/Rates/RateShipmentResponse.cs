/*
 * Pairs one shipment's details with the rates quoted for it; Rates starts empty, while
 * ShipmentDetails stays null until set.
 */
using System.Collections.Generic;
using TranssmartV2.Api.Models.Shipments;

namespace TranssmartV2.Api.Models.Rates
{
	public class RateShipmentResponse
	{
		public RateShipmentDetails ShipmentDetails { get; set; }
		public List<Rate> Rates { get; set; }
		public RateShipmentResponse()
		{

			Rates = new List<Rate>();
		}
	}
}
