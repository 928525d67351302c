using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 【PP4-36188】加载收银员日统计报表
    /// </summary>
    [Serializable]
    public class LoadCashierDailySummaryLogsRequest : BaseApiModel
    {
        /// <summary>
        /// 开始时间 时间格式：2017-12-01 00:00:00
        /// </summary>
        public string beginDateTime { get; set; }
        /// <summary>
        /// 结束时间 时间格式：2017-12-11 00:00:00
        /// </summary>
        public string endDateTime { get; set; }
        /// <summary>
        /// 当前page
        /// </summary>
        public int currPage { get; set; }
        /// <summary>
        /// 每页页数
        /// </summary>
        public int pageSize { get; set; }
        /// <summary>
        /// 收银员编号
        /// </summary>
        public long? cashierUid { get; set; }
    }

    /// <summary>
    /// One page of results: result holds at most pageSize rows, and totalSize counts every row
    /// across all pages.
    /// </summary>
    [Serializable]
    public class CashierDailySummaryLogsResponse
    {
        public int currPage { get; set; }
        public int pageSize { get; set; }
        public int totalSize { get; set; }
        public List<CashierDailySummaryLog> result { get; set; }
        public string sortBy { get; set; }
    }
    /// <summary>
    /// 收银员日统计报表返回对象CashierDailySummaryLog
    /// </summary>
    [Serializable]
    public class CashierDailySummaryLog
    {
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime startDate { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime endDate { get; set; }
        /// <summary>
        /// 收银员UID
        /// </summary>
        public long cashierUid { get; set; }
        /// <summary>
        /// 收银员工号
        /// </summary>
        public string cashierJobNumber { get; set; }
        /// <summary>
        /// 收银员名称
        /// </summary>
        public string cashierName { get; set; }

        /// <summary>
        /// 总营业额
        /// </summary>
        public decimal totalAmount { get; set; }
        /// <summary>
        /// 现金营业额
        /// </summary>
        public decimal totalAmountCash { get; set; }
        /// <summary>
        /// 银行卡营业额
        /// </summary>
        public decimal totalAmountCard { get; set; }
        /// <summary>
        /// 储值卡营业额
        /// </summary>
        public decimal totalAmountSavingCard { get; set; }
        /// <summary>
        /// 微订单营业额
        /// </summary>
        public decimal totalAmountWebOrder { get; set; }
        /// <summary>
        /// 计次卡营业额
        /// </summary>
        public decimal totalAmountPassProduct { get; set; }
        /// <summary>
        /// 储值充值额
        /// </summary>
        public decimal totalRechargeMoney { get; set; }
        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal totalGiftMoney { get; set; }
        /// <summary>
        /// 净销售额(营业额-充值额-服务费-小费)
        /// </summary>
        public decimal netSales { get; set; }

        /// <summary>
        /// 总利润 （营业额-成本)
        /// </summary>
        public decimal totalProfit { get; set; } 
        /// <summary>
        /// 商品总数量
        /// </summary>
        public decimal  totalQuantity { get;set;}
        /// <summary>
        /// 堂食订单数
        /// </summary>
        public int inStoreTicketCount { get; set; }
        /// <summary>
        /// 外带订单数
        /// </summary>
        public int outStoreTicketCount { get; set; }
        /// <summary>
        /// 堂食消费总额
        /// </summary>
        public decimal inStoreSpendTotalAmount { get; set; }
        /// <summary>
        /// 堂食就餐人数
        /// </summary>
        public int inStorePeopleCount { get; set; }
        /// <summary>
        /// 堂食平均消费
        /// </summary>
        public decimal inStoreAverageSpend { get; set; }
        /// <summary>
        /// 付款方式统计列表
        /// </summary>
        public List<CashierDailySummaryPayMethod> exts { get; set; }
    }
    /// <summary>
    /// 收银员日统计报表 付款方式统计
    /// </summary>
    [Serializable]
    public class CashierDailySummaryPayMethod
    {
        /// <summary>
        /// 付款方式code
        /// </summary>
        public int payMethodCode { get; set; }
        /// <summary>
        /// 总额
        /// </summary>
        public decimal totalAmount { get; set; }
        /// <summary>
        /// 付款方式名称
        /// </summary>
        public string payMethodName { get; set; }
    }

}
