/*
 * One card usage row: ticket item, decimal useTime, cost date, cashier and guider uids. Unlike
 * many responses, it has no ApiResult base.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryCardUsagePageResponseModel
    {
        public QueryCardUsagePageResponseModel() { }

        public long ticketItemId { get; set; }
        public decimal useTime { get; set; }
        public DateTime costDate { get; set; }
        public long cashierUid { get; set; }
        public List<long> guiderUids { get; set; }
    }
}
