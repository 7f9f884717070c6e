/*
 * Carries a call's result in Value next to an ErrorResponse that starts as a new object rather
 * than null.
 */
using TranssmartV2.Shared;

namespace TranssmartV2.Api.Models.ResultObject
{
	public class ApiResultObject<T> where T : class
	{

		public T Value { get; set; }
		public ErrorResponse ErrorResponse { get; set; } = new ErrorResponse();
	}
}
