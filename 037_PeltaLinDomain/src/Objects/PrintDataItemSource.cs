/*
 * Settable implementation of IPrintDataItemSource whose three nullable totals stay null until
 * assigned.
 */
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Objects
{
    public class PrintDataItemSource : IPrintDataItemSource
    {
        #region Public Properties
        public decimal? TotalBusiDiscountMoney { get; set; }
        public decimal? TotalBusiMoney { get; set; }
        public decimal? TotalBusiPrice { get; set; }
        #endregion
    }
}
