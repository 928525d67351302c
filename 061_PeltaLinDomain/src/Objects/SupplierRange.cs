/*
 * Describes one supplier-to-product link: which supplier provides which product, how the link came
 * about, its last and current purchase prices, and whether it is the product's default supplier.
 * Supplier.CreateSupplier builds it from the same joined row as the supplier.
 */
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Objects
{
    public class SupplierRange
    {
        /// <summary>
        /// Not filled by Supplier.CreateSupplier, so it stays 0 unless the caller sets it.
        /// </summary>
        public long userId { get; set; }

        /// <summary>
        /// 商品Uid
        /// </summary>
        public long ProductUid { get; set; }

        /// <summary>
        /// 供应商Uid
        /// </summary>
        public long SupplierUid { get; set; }

        /// <summary>
        /// 商供应商对应商品的来源类型
        /// </summary>
        public int SourceType { get; set; }

        /// <summary>
        /// 上一次进价
        /// </summary>
        public decimal? LastBuyPrice { get; set; }
        /// <summary>
        /// 进价
        /// </summary>
        public decimal? BuyPrice { get; set; }
        /// <summary>
        /// 商品关联的供应商中是否是默认供应商
        /// </summary>
        public int IsDefault { get; set; }
    }
}
