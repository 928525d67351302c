using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects.TicketAddRequestModel;

namespace PosTouch
{
    /// <summary>
    /// 根据流水单号查询退货单请求返回结果
    /// </summary>
    [Serializable]
    class QueryRefunTicketsBySellTicketResult : NewJsonResult
    {
        /// <summary>
        /// 退货单返回结果
        /// </summary>
        public QueryRefunTicketsBySellTicketData data { get; set; }
    }

    /// <summary>
    /// 根据流水单号查询退货单返回结果
    /// </summary>
    [Serializable]
    class QueryRefunTicketsBySellTicketData
    {
        /// <summary>
        /// 销售单
        /// </summary>
        public Ticket ticket { get; set; }
        /// <summary>
        /// 退货单
        /// </summary>
        public List<Ticket> refundTickets { get; set; }
    }
}
