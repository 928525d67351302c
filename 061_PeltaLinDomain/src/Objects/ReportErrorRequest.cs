/*
 * Request payload carrying a single content string for error reports.
 */
namespace PeltaLin.Domain.Objects
{
    public class ReportErrorRequest
    {
        public string content { get; set; }
    }
}
