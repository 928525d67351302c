using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// What the pass product detail of the till shows (PosTouch PassProductDetailViewModel): its use limit per
    /// day/week/month (UsageLimitType 0 none, 1 daily, 2 weekly, 3 monthly, UsageLimitTimes uses each), its term
    /// (timeLimitType 0 permanent, 1 Durationindays days from opening, 2 limitBeginDateTime to limitEndDateTime) and
    /// the products it covers (passProductItems, read once and kept). Columns of passProduct named as the members.
    /// </summary>
    public partial class PassProduct
    {
        public int UsageLimitType { get; set; }

        public int? UsageLimitTimes { get; set; }

        public int timeLimitType { get; set; }

        public int? Durationindays { get; set; }

        public DateTime? limitBeginDateTime { get; set; }

        public List<PassProductItem> passProductItems { get; set; }
    }
}
