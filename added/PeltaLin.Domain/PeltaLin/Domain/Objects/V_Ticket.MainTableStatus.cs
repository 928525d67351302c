namespace PeltaLin.Domain.Objects
{
    public partial class V_Ticket
    {
        /// <summary>
        /// The uid of the main table status (the dining area's table) the ticket is paid for when
        /// several payments are allowed before checkout; null when the ticket is tied to none.
        /// </summary>
        public long? MainTableStatusUid { get; set; }

        /// <summary>
        /// True when the table's order may be paid in several payments before checkout: the payment only pays
        /// (PaymentContext_ChineseFood_OnlyPay), the table is checked out later.
        /// </summary>
        public bool AllowMultiplePayBeforeCheckout { get; set; }
    }
}
