using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;

namespace PeltaLin.Domain.Events
{
    public class RequestCustomerPassProductEvent : BaseEvent<RequestCustomerPassProductArgs>
    {
    }

    /// <summary>
    /// Request and reply share this object; customerPassProductUid and times are read back after
    /// the handler runs.
    /// </summary>
    public class RequestCustomerPassProductArgs : BaseWindowOwner
    {
        /// <summary>
        /// 次卡商品
        /// </summary>
        public PassProduct passProduct { get; set; }

        /// <summary>
        /// 客户次卡Uid 使用次卡时返回 其他为0
        /// </summary>
        public long customerPassProductUid { get; set; }

        /// <summary>
        /// 次数
        /// </summary>
        public decimal times { get; set; }

        /// <summary>
        /// 客户次卡列表
        /// </summary>
        public List<CustomerPassProductItem> customerPassProductItems { get; set; }

        /// <summary>
        /// 商品
        /// </summary>
        public List<Product> products { get; set; }
    }
}
