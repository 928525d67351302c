using System;

namespace PosTouch.Printer.PrintDataReader.RechargeTicket
{
    //会员充值打印对象
    [Serializable]
    public class RechargeTicketPrintModel
    {
        /// <summary>
        /// 门店名称
        /// </summary>
        public string Company { get; set; }
        /// <summary>
        /// 店员工号
        /// </summary>
        public string JobNumber { get; set; }
        /// <summary>
        /// 导购员
        /// </summary>
        public string GuidersNames { get; set; }
        /// <summary>
        /// 交易时间
        /// </summary>
        public string TradingTime { get; set; }
        /// <summary>
        /// 会员编号
        /// </summary>
        public string CustomerNumber { get; set; }
        /// <summary>
        /// 会员姓名
        /// </summary>
        public string CustomerName { get; set; }
        /// <summary>
        /// 充值金额
        /// </summary>
        public string RechargeMoney { get; set; }
        /// <summary>
        /// 可用余额
        /// </summary>
        public string CustomerMoney { get; set; }
        /// <summary>
        /// 持有积分
        /// </summary>
        public string CustomerPoint { get; set; }
        /// <summary>
        /// 赠送明细
        /// </summary>
        public string GiftContent { get; set; }
        /// <summary>
        /// 优惠政策明细
        /// </summary>
        public string GiftCouponContent { get; set; }
        /// <summary>
        /// 持有卡券
        /// </summary>
        public string ShoppingCardsContent { get; set; }

        /// <summary>
        /// 会员充值是否删除
        /// </summary>
        public bool IsDelete { get; set; }
    }
}
