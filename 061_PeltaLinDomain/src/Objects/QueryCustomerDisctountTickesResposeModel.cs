/*
 * Paged discount ticket response: currPage, pageSize, totalSize and sortBy describe the page, and
 * result holds the rows. It does not extend ApiResult. Each row's datetime is nullable, so a row
 * with no time keeps null instead of DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryCustomerDisctountTicketsResponseModel
    {
        public int currPage { get; set; }
        public int pageSize { get; set; }
        public List<QueryCustomerDisctountTicket> result { get; set; }
        public int totalSize { get; set; }
        public string sortBy { get; set; }
    }

    [Serializable]
    public class QueryCustomerDisctountTicket
    {
        public string activityName { get;set; }
        public int activityType { get; set; }
        public string consumeStoreName { get; set; }
        public long customerCategoryUid { get; set; }
        public long customerUserId { get; set; }
        public DateTime? datetime { get; set; }
        public decimal discountTotalAmount { get; set; }
        public int id { get; set; }
        public int state { get; set; }
        public long ticketUid { get; set; }
        public int userId { get; set; }
    }
}
