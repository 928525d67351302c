using System;
using System.Collections.Generic;

namespace cn.dalrerio.peltalin.checkout.vo
{
    /// <summary>
    /// How far a customer has used one of its pass products, as the server reported it.
    /// </summary>
    [Serializable]
    public class CustomerPassProductUsage
    {
        public int? availableTimes { get; set; }

        public string canNotUseReason { get; set; }

        public int canUse { get; set; }

        public DateTime? countStartTime { get; set; }

        public long customerPassproductUid { get; set; }

        public int? usageLimitTimes { get; set; }

        public int? usageLimitType { get; set; }

        public int? useTimesFromCountStartTime { get; set; }
    }
}
