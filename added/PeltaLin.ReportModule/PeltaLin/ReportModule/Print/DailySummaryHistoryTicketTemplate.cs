namespace PeltaLin.ReportModule.Print
{
    /// <summary>
    /// The template members BaseTemp asks of each print template (046's template lacks them): it keeps
    /// no loaded template text, so there is nothing to clear and no stored context, as 033's DataTemp.
    /// </summary>
    public partial class DailySummaryHistoryTicketTemplate
    {
        internal override bool ClearTemplate()
        {
            return true;
        }

        internal override string GetCurrentContext()
        {
            return null;
        }

        internal override string GetDriveContext()
        {
            return null;
        }
    }
}
