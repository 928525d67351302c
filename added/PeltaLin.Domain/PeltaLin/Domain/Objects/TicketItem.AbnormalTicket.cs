namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The line totals the payment module's abnormal ticket summary (AbnormalTicketViewModel) adds
    /// up: the line's original amount (the stored original total, else sell price × quantity plus its
    /// attributes, as the host's receipt counts it) and its discount (original amount less what was
    /// charged).
    /// </summary>
    public partial class TicketItem
    {
        public decimal GetTotalOriginalSellAmount()
        {
            return TotalOriginalMoney ?? (SellPrice * Quantity + GetAttrPrice(isGetTaxFree: true));
        }

        public decimal GetTotalDiscountAmount()
        {
            return GetTotalOriginalSellAmount() - TotalAmount;
        }
    }
}
