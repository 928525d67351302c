/*
 * Builds the link between an exemption and a product from one data row through the static Create
 * factory, which reads each column by name with the GetValue extension from the infrastructure
 * extensions namespace.
 */
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 豁免菜品-关联商品模型
    /// </summary>
    public class PassProductPromotion
    {
        /// <summary>
        /// Uid
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 豁免ID
        /// </summary>
        public long passProductUid { get; set; }
        /// <summary>
        /// 商品ID
        /// </summary>
        public long productUid { get; set; }
        /// <summary>
        /// 状态（0-无效，1-有效）
        /// </summary>
        public int enable { get; set; }

        public static PassProductPromotion Create(System.Data.DataRow row)
        {
            // The row must carry the columns enable, passProductUid, productUid and uid, and the
            // generic argument sets each column's target type.
            return new PassProductPromotion
            {
                enable = row.GetValue<int>("enable"),
                passProductUid = row.GetValue<long>("passProductUid"),
                productUid = row.GetValue<long>("productUid"),
                uid = row.GetValue<long>("uid")
            };
        }
    }
}
