/*
 * Request and response shapes for daily summaries. The request derives from BaseApiModel and
 * leaves both dates optional, while the response returns a non-nullable date range and lists
 * totals per DailySettleStaticsBigType, each split into sub-type counts and amounts. staticsData
 * is declared as a public field rather than a property.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryDailySummariesByTypeRequset  : BaseApiModel
    {
        public DateTime? startDate { get; set; }
        public DateTime? endDate { get; set; }
    }
    [Serializable]
    public class DailySummariesResponse
    {
        public List<DailySummariesStaticsData> staticsData;
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }

    }
    
    [Serializable]
    public class DailySummariesStaticsData
    {
        public DailySettleStaticsBigType type { get; set; }
        public string name { get; set; }
        public string remark { get; set; }
        public decimal? totalAmount { get; set; }
        public List<DailySummariesSubStaticsData> subTypeStatisticData { get; set; }

    }

    [Serializable]
    public class DailySummariesSubStaticsData
    {
        public int? type { get; set; }
        public string name { get; set; }
        public int? numbers { get; set; }
        public decimal? amount { get; set; }
    }
}
