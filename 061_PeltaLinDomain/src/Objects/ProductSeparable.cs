/*
 * Pairs a product with its split-unit settings, both read from one database row: the full product,
 * the split Uid, a cost-calculation flag and an optional normalized small-pack content.
 */
using PeltaLin.Infrastructure.Extensions;
using System.Data;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 可拆分的商品
    /// </summary>
    public class ProductSeparable
    {
        public static ProductSeparable CreateProduct(DataRow row)
        {
            // The product and the split fields come from the same row, so it must carry the
            // product's columns plus separateUid, IsCalcCost and fixedWeight. IsCalcCost is true
            // only when the column equals exactly 1.
            return new ProductSeparable()
            {
                CurrentProduct = Product.CreateProduct(row),
                SeparateUid = row.GetValue<long>("separateUid"),
                IsCalcCost = row.GetValue<int>("IsCalcCost") == 1,
                FixedWeight = row.GetValue<decimal?>("fixedWeight")
            };
        }
        /// <summary>
        /// 当前商品全部属性
        /// </summary>
        public Product CurrentProduct { get; set; }

        /// <summary>
        /// 拆零成本价标识
        /// </summary>
        public bool IsCalcCost { get; set; }

        /// <summary>
        /// 商品拆零Uid
        /// </summary>
        public long SeparateUid { get; set; }

        /// <summary>
        /// 归一化小包装含量
        /// </summary>
        public decimal? FixedWeight { get; set; }
    }
}
