/*
 * Requests the product module through the BaseEvent channel, with no shared instance. The args
 * choose a request kind and an inventory operation. They also carry a selected barcode, lists of
 * products and outbound stock products, a single product, and a string-keyed dictionary for extra
 * state, and all reference properties start as null.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;
using System.Collections.Generic;

namespace PeltaLin.Domain.Events
{
    public class RequestProductModuleEvent : BaseEvent<RequestProductModuleArgs> { }

    public class RequestProductModuleArgs : BaseWindowOwner
    {
        public RequestEnum RequestEnum { get; set; }
        /// <summary>
        /// 所选中的条码值
        /// </summary>
        public string SelectedBarCode { get; set; }
        /// <summary>
        /// 返回的Product对象集合体
        /// </summary>
        public List<Product> ProductList { get; set; }
        /// <summary>
        /// 返回的Product对象
        /// </summary>
        public Product Product { get; set; }
        /// <summary>
        /// 操作类型
        /// </summary>
        public ProductRequestInventoryEnum RequestInventoryEnum { get; set; }
        /// <summary>
        /// 出库商品
        /// </summary>
        public List<PurchaseStockProduct> ProductPurchaseStockList { get; set; }
        /// <summary>
        /// 存储状态
        /// </summary>
        public Dictionary<string, object> ArgsStatus { get; set; }
    }
}
