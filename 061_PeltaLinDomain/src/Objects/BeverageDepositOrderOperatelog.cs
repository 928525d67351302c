/*
 * Records one operation on a beverage deposit order, with its type, time, table, cashier and
 * guider, plus item-level entries in logItems.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 开始存酒订单日志 Model
    /// </summary>
    public class BeverageDepositOrderOperatelog
    {
        /// <summary>
        /// An array, not a list, matching the arrays used in BeverageDepositOrder.
        /// </summary>
        public BeverageDepositOrderLogitem[] logItems { get; set; }
        public int id { get; set; }
        public int userId { get; set; }
        public long uid { get; set; }
        public long beveragedepositorderUid { get; set; }
        public int operateType { get; set; }
        public DateTime operateDateTime { get; set; }
        public string tableNo { get; set; }
        public string tableCardNo { get; set; }
        public long cashierUid { get; set; }
        public long guiderUid { get; set; }
        public string remark { get; set; }
    }
}
