/*
 * Carrier available on the account, with flags for location selection and manifesting.
 */
using Newtonsoft.Json;

namespace TranssmartV2.Api.Models.Account
{
	public class Carrier
	{
		public string Code { get; set; }

		public string Name { get; set; }
		public bool LocationSelect { get; set; }
		public bool NeedsManifesting { get; set; }
	}
}
