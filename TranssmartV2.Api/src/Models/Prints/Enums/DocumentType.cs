/*
 * Names three document kinds; implicit values run Cmr 0, Label 1, ProformaInvoice 2.
 */
namespace TranssmartV2.Api.Models.Prints.Enums
{
    public enum DocumentType
    {
        Cmr,
        Label,
        ProformaInvoice
    }
}
