namespace PeltaLin.Domain.Objects
{
    public partial class TicketPayment
    {
        /// <summary>
        /// The part of an online payment covered by the pay platform's coupon (as a web order's pay info,
        /// SocketOrderPayinfos.couponFee); the ticketPayment table's couponFee column.
        /// </summary>
        public decimal? couponFee { get; set; }
    }
}
