/*
 * Regulation entry with a level and a type, both plain strings.
 */
namespace TranssmartV2.Api.Models.Shipments
{
	public class Regulation
	{
		public string Level { get; set; }

		public string Type { get; set; }
	}
}
