/*
 * Format of a document's data; Zpl is the zero value, so an unset FileFormat reads as Zpl.
 */
namespace TranssmartV2.Api.Models.Prints.Enums
{
	public enum FileFormat
	{
		Zpl,
		Pdf
	}
}
