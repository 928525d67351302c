namespace PosTouch.P
{
    /// <summary>
    /// The text-context half of DailySummaryTemp: the report prints only through its template fields (as
    /// DataTemp does), so there is no plain-text or driver context and no cached template to clear.
    /// </summary>
    partial class DailySummaryTemp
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
