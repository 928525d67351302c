namespace PeltaLin.PaymentModule.Implementations
{
    /// <summary>
    /// ticketPayment.operateType of a payment line. Held in no part: the payments write 1 for a
    /// payment (JavaThirdPayPosScanCode sets OperateType = 1); the card and customer-scan payments name it.
    /// </summary>
    public enum TicketPaymentOperateType : short
    {
        Pay = 1,
    }
}
