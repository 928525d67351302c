/*
 * Declares the deposit event, with a lazily created shared instance, and its argument. The
 * argument takes the deposit operation in its constructor and carries the table, an optional
 * deposit id, the amount, customer, refund amount and page, plus a settable success flag.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.Domain.Events
{
    public class DepositModuleEvent : BaseEvent<DepositModuleEventArgs>
    {
        private static DepositModuleEvent current;

        public static DepositModuleEvent Current
        {
            get
            {
                if (current == null)
                    current = new DepositModuleEvent();
                return current;
            }
        }
    }

    public class DepositModuleEventArgs : BaseWindowOwner
    {

        /// <summary>
        /// The operation is the only required value; the others are set after construction and keep
        /// their default values until then.
        /// </summary>
        public DepositModuleEventArgs(DepositOperateEnum operateEnum)
        {
            OperateEnum = operateEnum;
        }
        /// <summary>
        /// 操作枚列
        /// </summary>
        public DepositOperateEnum OperateEnum { set; get; }
        /// <summary>
        /// 桌台label
        /// </summary>
        public long TableUid { get; set; }
        /// <summary>
        /// 订金UID
        /// </summary>
        public long? DepositUid { get; set; }
        /// <summary>
        /// 订金金额
        /// </summary>
        public decimal DepositAmount { get; set; }
        /// <summary>
        /// 顾客实体
        /// </summary>
        public Customer Customer { get; set; }
        public bool IsSuccessed { get; set; }
        /// <summary>
        /// 退款金额
        /// </summary>
        public decimal? RefundAmount { get; set; }

        public DepositPage DepositPage { get; set; }
    }
}
