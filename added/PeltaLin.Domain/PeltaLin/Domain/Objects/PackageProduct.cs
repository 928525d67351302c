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
    }
}
