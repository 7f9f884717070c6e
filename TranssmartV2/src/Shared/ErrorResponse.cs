using System.Collections.Generic;

namespace TranssmartV2.Shared
{
    /// <summary>
    /// Error body of a failed platform call: one detail per rejected shipment.
    /// </summary>
    public class ErrorResponse
    {
        public List<ErrorDetail> Details { get; set; } = new List<ErrorDetail>();
    }

    public class ErrorDetail
    {
        public string Reference { get; set; }
        public string ErrorTitle { get; set; }
        public string ErrorDescription { get; set; }
        public List<ValidationError> ValidationErrors { get; set; } = new List<ValidationError>();
    }

    public class ValidationError
    {
        public string Field { get; set; }
        public string Message { get; set; }
    }
}
