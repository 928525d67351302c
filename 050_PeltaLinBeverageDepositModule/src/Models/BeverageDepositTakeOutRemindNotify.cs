using System.Collections.Generic;

namespace PeltaLin.BeverageDepositModule.Models
{
    /// <summary>
    /// Payload of a self-service take-out alert, filled from sync fields plus the matched deposit
    /// order uid.
    /// </summary>
    internal class BeverageDepositTakeOutRemindNotify
    {
        /// <summary>
        /// 订单号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 桌号
        /// </summary>
        public long tableNo { get; set; }

        /// <summary>
        /// 存酒订单UID
        /// </summary>
        public long beverageDepositOrderUid { get; set; }

        /// <summary>
        /// 可兑换商品列表
        /// </summary>
        public List<TakeOutProduct> products { get; set; }
    }

    /// <summary>
    /// One drink line of the alert; quantity is decimal so partial amounts can be represented.
    /// </summary>
    internal class TakeOutProduct
    {
        /// <summary>
        /// 商品UID
        /// </summary>
        public long productUid { get; set; }

        /// <summary>
        /// 取酒数量
        /// </summary>
        public decimal quantity { get; set; }
    }

}
