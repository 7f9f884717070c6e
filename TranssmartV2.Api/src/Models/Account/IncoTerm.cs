/*
 * Incoterm lookup item: code, description and a default flag.
 */
namespace TranssmartV2.Api.Models.Account
{
	public class IncoTerm
	{
		public string Code { get; set; }
		public bool IsDefault { get; set; }
		public string Description { get; set; }
	}
}
