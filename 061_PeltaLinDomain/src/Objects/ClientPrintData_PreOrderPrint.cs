namespace PeltaLin.Domain.Objects
{
    using System.Collections.Generic;

    /// <summary>
    /// Print job for the pre-settlement slip; unlike the bill slip, PrintCount defaults to 0 here,
    /// so callers must set it.
    /// </summary>
    public class ClientPrintData_PreOrderPrint : IClientPrintData
    {
        public string GetPrintTypeInfo()
        {
            // Fixed label for this job type.
            return "预结单小票";
        }

        /// <summary>
        /// 打印份数
        /// </summary>
        public int PrintCount { get; set; }

        /// <summary>
        /// 账单对象
        /// </summary>
        public object BillTemp { get; set; }

        /// <summary>
        /// 收银员uid
        /// </summary>
        public long CashierUid { get; set; }

        /// <summary>
        /// 顾客uid
        /// </summary>
        public long CustomerUid { get; set; }

        /// <summary>
        /// 服务费
        /// </summary>
        public decimal ServiceFee { get; set; }

        /// <summary>
        /// 桌号
        /// </summary>
        public string Tablet { get; set; }

        /// <summary>
        /// 已支付
        /// </summary>
        public bool IsPaid { get; set; }

        /// <summary>
        /// 预结单总金额
        /// </summary>
        public decimal TotalAmount { get; set; }

        /// <summary>
        /// 预结单节省金额
        /// </summary>
        public decimal SavingPrice { get; set; }

        /// <summary>
        /// 单据标题（空时为“预结单”）
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public string Paymenthod { get; set; }

        /// <summary>
        /// 优惠详情
        /// </summary>
        public List<Ticket.TicketDiscountDetail> DiscountDetails { get; set; }


        /// <summary>
        /// 优惠
        /// </summary>
        public decimal TotalDiscount { get; set; }


        /// <summary>
        /// 需支付
        /// </summary>
        public decimal BalancePayment { get; set; }


        /// <summary>
        /// 本次支付
        /// </summary>
        public decimal PartialPayment { get; set; }

        /// <summary>
        /// 餐厅信息
        /// </summary>
        public string LorroDorTableInfo { get; set; }

        /// <summary>
        /// Kept as a plain string; nothing here checks that it is a full domain.
        /// </summary>
        public string StoreWebSizeFullDomain { get; set; }
        /// <summary>
        /// 定金
        /// </summary>
        public decimal? Deposit { get; set; }




    }
}
