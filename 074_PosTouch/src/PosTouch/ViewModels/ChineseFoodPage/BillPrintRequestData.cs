/*
 * Holds four settable values for a bill print: paid amount, coupon unpaid amount, checkout flag
 * and refund flag.
 */
namespace PosTouch.ViewModels.ChineseFoodPage
{
    public class BillPrintRequestData
    {
        public decimal? PaidAmount { get; set; }
        public decimal? CouponUnapidAmount { get; set; }
        public bool IsCheckout { get; set; }
        public bool IsRefund { get; set; }
    }
}
