/*
 * Error record in the print models, given as code, title and description.
 */
namespace TranssmartV2.Api.Models.Prints
{
	public class Error
	{
		public string ErrorCode { get;set; }
		public string ErrorTitle { get; set; }
		public string ErrorDescription { get; set; }
	}
}
