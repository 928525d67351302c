using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.DailyCashiserSummariesPage
{
    /// <summary>
    /// 日结缴费
    /// </summary>
    public class DailyCashierSummariesOrder
    {
        /// <summary>
        /// 流水号
        /// </summary>
        public long OrderUid { get; set; }

        /// <summary>
        /// 自定义订单号
        /// </summary>
        public string OrderSN { get; set; }

        /// <summary>
        /// 总金额
        /// </summary>
        public decimal OrderAmount { get; set; }


        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// 订单备注
        /// </summary>
        public String Remark { get; set; }

        /// <summary>
        /// 支付明细
        /// </summary>
        public IEnumerable<TicketPayment> Paymemts { get; set; }
    }
}
