/*
 * Service level lookup item: code, description and a default flag.
 */
namespace TranssmartV2.Api.Models.Account
{
	public class ServiceLevelOther
	{
		public string Code { get; set; }
		public bool IsDefault { get; set; }
		public string Description { get; set; }
	}
}
