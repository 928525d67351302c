using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A product's line of a price schedule with the schedule it belongs to (a row of the paged
    /// schedule-detail list): when the schedule runs, its state and the prices it sets.
    /// </summary>
    [Serializable]
    public class ProductPriceScheduleDetailDto
    {
        public long productPriceScheduleUid { get; set; }

        public DateTime executionTime { get; set; }

        public int state { get; set; }

        public long productUid { get; set; }

        public List<AdjustPrice> adjustPrices { get; set; }
    }
}
