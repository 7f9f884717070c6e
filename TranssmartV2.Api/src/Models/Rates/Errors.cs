/*
 * Error entry in a rate response: code, message and timestamp.
 */
using System;
using Newtonsoft.Json;

namespace TranssmartV2.Api.Models.Rates
{
	public class Errors
	{

		public string Code { get; set; }
		public string Message { get; set; }
		public DateTime Timestamp { get; set; }

	}
}
