namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One line of the hand-over report: a caption with an order count and an amount. The amount is kept
    /// without its sign, which Flag (1 or -1) carries, as HandOverReportSumPolicy builds its total row.
    /// </summary>
    public class HandOverReportItem
    {
        /// <summary>
        /// For HandOverReportItemJsonConverter, which fills a stored line back in.
        /// </summary>
        protected HandOverReportItem()
        {
            Flag = 1;
        }

        public HandOverReportItem(int flag, string caption, decimal orderAmount, decimal orderCount)
        {
            Flag = flag;
            Caption = caption;
            OrderAmount = orderAmount;
            OrderCount = orderCount;
        }

        public int Flag { get; set; }

        public string Caption { get; set; }

        public decimal OrderAmount { get; set; }

        public decimal OrderCount { get; set; }

        /// <summary>
        /// The line shows no count (e.g. the total row).
        /// </summary>
        public bool IsHideCount { get; set; }

        /// <summary>
        /// The amount with its sign: -25.5 for Flag -1 and OrderAmount 25.5.
        /// </summary>
        public decimal GetOrderAmountWithFlag()
        {
            return OrderAmount * Flag;
        }
    }
}
