/*
 * One booking profile from the account: a code that names a default carrier, mail type, incoterms,
 * cost center and service levels.
 */
namespace TranssmartV2.Api.Models.Account
{
	public class BookingProfile
	{
		public string Code { get; set; }

		public string MailType { get; set; }
		public string Carrier { get; set; }
		public string Incoterms { get; set; }
		public string CostCenter { get; set; }
		public string Description { get; set; }
		public string ServiceLevelTime { get; set; }
		public string ServiceLevelOther { get; set; }

	}
}
