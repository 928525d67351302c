using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects.Tickets
{
    /// <summary>
    /// Paged ticket query; startTime and endTime are both inclusive.
    /// </summary>
    public class QueryTicketPagesRequestModel : BaseApiModel
    {
        /// <summary>
        /// 按收银员和单号查询
        /// </summary>
        public string searchStr { get; set; }

        /// <summary>
        /// 查询大于或等于此时的单据
        /// </summary>
        public DateTime startTime { get; set; }

        /// <summary>
        /// 查询小于或等于此时的单据
        /// </summary>
        public DateTime endTime { get; set; }

        /// <summary>
        /// 是否传分页条件用，第一次为null， 需要根据结果的postBackParameter传值给下次请求
        /// </summary>
        public PostBackParameter postBackParameter { get; set; }

        /// <summary>
        /// 是否降序排列，默认查询条件已按时间来查询
        /// </summary>
        public int? orderByDesc { get; set; }

        /// <summary>
        /// 是否使服务端返回索引位置，0不，1是
        /// </summary>
        public int? searchIndex { get; set; }

        /// <summary>
        /// 开台模式返回开台时间，需要开台时间传1
        /// </summary>
        public int? needTicketOnTableOpeningTime { get; set; }
    }

    /// <summary>
    /// 分页查询小票的响应model
    /// </summary>
    public class QueryTicketPagesResponseModel
    {
        /// <summary>
        /// Send postBackParameter back on the next request to get the following page.
        /// </summary>
        public int pageSize { get; set; }
        public PostBackParameter postBackParameter { get; set; }
        public List<TicketPageModel> result { get; set; }
    }

    /// <summary>
    /// 一笔Ticket单的Model
    /// </summary>
    [Serializable]
    public class TicketPageModel
    {
        /// <summary>
        /// 服务器端的ticket的uid
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 减免优惠金额
        /// </summary>
        public decimal discount { get; set; }
        /// <summary>
        /// 零头抹零值
        /// </summary>
        public decimal rounding { get; set; }
        /// <summary>
        /// 优惠券金额
        /// </summary>
        public decimal couponFee { get; set; }
        /// <summary>
        /// 做单的时间，格式：2015-09-15 10:05:28
        /// </summary>
        public DateTime datetime { get; set; }
        /// <summary>
        /// 收银员名称(此字段弃用，请使用cashier.name)
        /// </summary>
        public Cashier cashier { get; set; }
        /// <summary>
        /// 收银员id(此字段弃用，请使用cashier.id)
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// 会员UID
        /// </summary>
        public long customerUid { get; set; }
        /// <summary>
        /// 本单的订单列表
        /// </summary>
        public List<TicketAddRequestModel.TicketItem> items { get; set; }
        /// <summary>
        /// 总金额
        /// </summary>
        public decimal totalAmount { get; set; }
        /// <summary>
        /// 总利润
        /// </summary>
        public decimal totalProfit { get; set; }
        /// <summary>
        /// 本单付款情况
        /// </summary>
        public List<TicketAddRequestModel.TicketPayment> payments { get; set; }
        /// <summary>
        /// 备注(此字段弃用，请使用 TicketOnTable.ticketRemark)
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 服务费，要求结账前添加
        /// </summary>
        public decimal serviceFee { get; set; }
        /// <summary>
        /// 单据编号。604323130
        /// </summary>
        public string sn { get; set; }
        /// <summary>
        /// 系统更新时间
        /// </summary>
        public DateTime sysUpdateTime { get; set; }
        /// <summary>
        /// 当ticketType为1时，ticketOntable才会有内容。
        /// </summary>
        public TicketAddRequestModel.TicketOnTable ticketOnTable { get; set; }
        /// <summary>
        /// ticket类型，目前分0：POS， 1: 餐饮
        /// </summary>
        public string ticketType { get; set; }
        /// <summary>
        /// 是否作废
        /// </summary>
        public int invalid { get; set; }

        /// <summary>
        /// 是否开启了开台模式且Ticket为PCC开台模式做单的额外信息
        /// </summary>
        public TicketSpendDetail ticketSpendDetail { get; set; }
        /// <summary>
        /// Meal fee and opening-time details; the opening time comes back only when
        /// needNeedTicketOnTableOpeningTime is set to 1.
        /// </summary>
        public TicketAddRequestModel.TicketMealFee ticketMealFee { get; set; }
        public TicketOnTableOpeningTime ticketOnTableOpeningTime { get; set; }
    }

    /// <summary>
    /// spendOutStore is 0 when unpaid and 1 when paid.
    /// </summary>
    [Serializable]
    public class TicketSpendDetail
    {
        /// <summary>
        /// 就餐人数
        /// </summary>
        public int peopleNum { get; set; }
        /// <summary>
        /// 是否买单 0-未买单，1-已买单
        /// </summary>
        public int spendOutStore { get; set; }
    }

    /// <summary>
    ///开台时间/落单时间/结账结单时间 任务--getTicketListByPage
    /// </summary>
    [Serializable]
    public class TicketOnTableOpeningTime
    {
        /// <summary>
        /// 开台时间
        /// </summary>
        public DateTime? openingTime { get; set; }

        /// <summary>
        /// 落单时间
        /// </summary>
        public DateTime? finishedTime { get; set; }
    }
}
