namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// The promotion section; its total is the discount given (DiscountAmount), see
    /// HandOverReportSumPolicy.GetTotalAmount.
    /// </summary>
    public class HandOverReportPromotionPackage : HandOverReportPackage
    {
        protected HandOverReportPromotionPackage()
        {
        }

        public HandOverReportPromotionPackage(string caption, bool isShowSum)
            : base(caption, isShowSum)
        {
        }

        public decimal DiscountAmount { get; set; }
    }
}
