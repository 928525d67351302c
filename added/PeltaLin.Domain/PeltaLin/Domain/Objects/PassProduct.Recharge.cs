using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A pass card's time limit and products, as the member recharge screen shows a card on sale (054
    /// PassProductRechargeItem): timeLimitType 0 for ever, 1 a number of days from the purchase (Durationindays),
    /// 2 a fixed range (limitBeginDateTime to limitEndDateTime); passProductItems the products it covers.
    /// </summary>
    public partial class PassProduct
    {
        public int? timeLimitType { get; set; }

        public int? Durationindays { get; set; }

        public DateTime? limitBeginDateTime { get; set; }

        public List<PassProductItem> passProductItems { get; set; }
    }
}
