/*
 * Defines two types: a per-ticket row with customer details, ticket and customer uids, two times,
 * a remark and a serial, and a paged request model. The request inherits BaseApiModel and adds a
 * day count, a page number, a page size and a start time for filtering by next consumption.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class NeedRemindTicketSimpleInfo
    {
        public string customerNumber { get; set; }
        public string customerName { get; set; }
        public string customerTel { get; set; }
        public long id { get; set; }
        public int userid { get; set; }
        public long ticketuid { get; set; }
        public long customeruid { get; set; }
        public DateTime datetime { get; set; }

        /// <summary>
        /// 客户下次消费时间
        /// </summary>
        public DateTime nextconsumptiontime { get; set; }
        public string remark { get; set; }
        public string ticketSn { get; set; }
    }

    [Serializable]
    public class QueryNeedRemindTicketsRequestModel : BaseApiModel
    {
        public int days { get; set; }
        public int currentPage { get; set; }
        public int pageSize { get; set; }
        /// <summary>
        /// 客户下次消费时间
        /// </summary>
        public DateTime nextConsumptionTimeStart { get; set; }

    }
}
