namespace PeltaLin.MessageCenterModule.ViewModels
{
    /// <summary>
    /// What the print history detail dialog offers for a failed job.
    /// </summary>
    public enum PrintHistoryOperateType
    {
        Retry,
        Ignore
    }
}
