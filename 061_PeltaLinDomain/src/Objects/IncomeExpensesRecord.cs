using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Cash paid into or out of the till during a shift.
    /// </summary>
    public class IncomeExpensesRecord
    {
        /**
         * 本地用,不保存服务器
         */
        public long Id { get; set; }
        /// <summary>
        /// 收银员 uid
        /// </summary>
        public long CashierUid { get; set; }
        /// <summary>
        /// 收支金额
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime Datetime { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 收支零钱的付款方式,预留,目前用不到,都当作现金处理
        /// </summary>
        public int PayMethodCode { get; set; }
        /// <summary>
        /// 收支类型,客户端需要拉回一个收支类型类的列表或者字典,存储时作为收支类型uid
        /// </summary>
        public long TypeUid { get; set; }
        /// <summary>
        /// 本地用,不保存服务器
        /// </summary>
        public bool IsUpload { get; set; }
    }
}
