namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Abnormal state of a ticket (its abnormalState column). PayFail is 2: the payment module's
    /// background refund (BackgroundTasks.StartRefund) refunds the tickets GetAbnormalTickets(2) returns.
    /// </summary>
    public enum AbnormalTypeEnum
    {
        PayFail = 2
    }
}
