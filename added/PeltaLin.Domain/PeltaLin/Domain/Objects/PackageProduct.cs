using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// A product a package coupon can be used for, as the coupon service lists it.
    /// </summary>
    [Serializable]
    public class PackageProduct
    {
        /// <summary>
        /// 商品名称
        /// </summary>
        public string goodName { get; set; }

        /// <summary>
        /// 商品总价 (the price the coupon gives for one of the product)
        /// </summary>
        public decimal totalPrice { get; set; }
    }
}
