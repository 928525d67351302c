/*
 * Request and response for paging through a member's history tickets. The request carries the
 * member, the time range, two int flags and an optional product name to search for. The response
 * returns a list of tickets, a page size and a postBackParameter. Both sides use the same
 * PostBackParameter type, so the value received can be assigned straight into the next request.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class QueryCustomerHistoryTicketRequestModel : BaseApiModel
    {
        public QueryCustomerHistoryTicketRequestModel() { }

        public QueryCustomerHistoryTicketRequestModel(Owner user)
        {
            account = user.Account;
            password = user.Password;
        }

        /// <summary>
        /// 会员标识
        /// </summary>
        public long customerUid { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime startTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime endTime { get; set; }
        /// <summary>
        /// 是否查总消费统计
        /// </summary>
        public int queryAllStoreConsume { get; set; }

        public int queryFromTicketnextconsumptionreminder { get; set; }

        public PostBackParameter postBackParameter { get; set; }

        /// <summary>
        /// 商品名称 用于查找历史消费小票
        /// </summary>
        public string productName { get; set; }
    }

    [Serializable]
    class QueryCustomerHistoryTicketResponeModel : NewJsonResult
    {
        public QueryCustomerHistoryTicketResult data { get; set; }
    }

    [Serializable]
    class QueryCustomerHistoryTicketResult
    {
        public PostBackParameter postBackParameter { get; set; }
        /// <summary>
        /// Each ticket uses the nested TicketAddRequestModel.Ticket type.
        /// </summary>
        public List<TicketAddRequestModel.Ticket> result { get; set; }
        public int pageSize { get; set; }
    }
}
