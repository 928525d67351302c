namespace PeltaLin.Domain.Objects
{
    using System;

    /// <summary>
    /// Print job for the table bill slip; PrintCount starts at 1, so a job built without setting it
    /// still prints one copy.
    /// </summary>
    public class ClientPrintData_BillPrint : IClientPrintData
    {
        public string GetPrintTypeInfo()
        {
            // Fixed label for this job type.
            return "压桌单小票";
        }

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
        /// 打印份数
        /// </summary>
        public int PrintCount { get; set; } = 1;

        /// <summary>
        /// 单据操作员
        /// </summary>
        public string OrderOperationName { get; set; }
        /// <summary>
        /// 是否是反扫
        /// </summary>
        public bool IsRefund { get; set; }
        /// <summary>
        /// 退款时间
        /// </summary>
        public DateTime? RefundTime { get; set; }

    }
}
