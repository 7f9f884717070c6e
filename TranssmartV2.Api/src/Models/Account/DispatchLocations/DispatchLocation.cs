namespace TranssmartV2.Api.Models.Account.DispatchLocations
{
	/// <summary>
	/// An address the account ships from; its Id is what the sender and third-party settings store.
	/// </summary>
	public class DispatchLocation
	{
		public string Id { get; set; }
		public string Name { get; set; }
		public string AddressLine1 { get; set; }
		public string AddressLine2 { get; set; }
		public string HouseNumber { get; set; }
		public string City { get; set; }
		public string ZipCode { get; set; }
		public string Country { get; set; }
		public string AccountNumber { get; set; }
		public string VatNumber { get; set; }
		public string EoriNumber { get; set; }
		public Contact Contact { get; set; } = new Contact();
	}

	public class Contact
	{
		public string Name { get; set; }
		public string Phone { get; set; }
		public string Fax { get; set; }
		public string Email { get; set; }
	}
}
