namespace PeltaLin.Domain.Objects
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A section of the hand-over report (sales, payments, cash, held orders ...): its lines, and as a
    /// line itself the signed sum and the count of its lines.
    /// </summary>
    public class HandOverReportPackage : HandOverReportItem
    {
        protected HandOverReportPackage()
        {
            Items = new List<HandOverReportItem>();
        }

        public HandOverReportPackage(string caption, bool isShowSum)
            : base(1, caption, decimal.Zero, decimal.Zero)
        {
            Items = new List<HandOverReportItem>();
            IsShowSum = isShowSum;
        }

        public List<HandOverReportItem> Items { get; set; }

        /// <summary>
        /// The section shows a total row (see HandOverReportSumPolicy).
        /// </summary>
        public bool IsShowSum { get; set; }

        /// <summary>
        /// Adds a line and takes its signed amount and its count into the section's own.
        /// </summary>
        public void Add(HandOverReportItem item)
        {
            Items.Add(item);
            var total = GetOrderAmountWithFlag() + item.GetOrderAmountWithFlag();
            Flag = total < decimal.Zero ? -1 : 1;
            OrderAmount = Math.Abs(total);
            OrderCount += item.OrderCount;
        }
    }
}
