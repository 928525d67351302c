using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 小票商品关联的实际商品
    /// </summary>
    [Serializable]
    public class TicketItemRelateRealProduct
    {
        /// <summary>
        /// 商品Uid
        /// </summary>
        public long productUid { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal quantity { get; set; }
    }
}
