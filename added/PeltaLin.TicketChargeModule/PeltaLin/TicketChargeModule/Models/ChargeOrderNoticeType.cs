namespace PeltaLin.TicketChargeModule.Models
{
    /// <summary>
    /// Kinds of credit-order reminder kept in ChargeOrderNoticeHistory.noticeType; the values are
    /// those IChargeOrderRepository.CheckNotice(int) reads: 0 checks from today, 1 from the first
    /// of the month.
    /// </summary>
    internal static class ChargeOrderNoticeType
    {
        public const int DayExpired = 0;

        public const int MonthExpired = 1;
    }
}
