namespace TranssmartV2.Api.Models.Account
{
	/// <summary>
	/// Account defaults. Language, such as "nl-NL", is the fallback for shipments without one.
	/// </summary>
	public class DefaultSettings
	{
		public string Language { get; set; }
	}
}
