namespace TranssmartV2.Api.Models.Account
{
	/// <summary>
	/// Package type defined on the account.
	/// </summary>
	public class AccountPackage
	{
		public string Code { get; set; }
		public string Description { get; set; }
	}
}
