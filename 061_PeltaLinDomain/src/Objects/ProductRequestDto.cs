/*
 * Serializable API request carrying a list of products with coverUnits, coverProductAttributes and
 * a cashier uid; coverProductAttributes starts at 1 unless set.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [System.Serializable]
    public class ProductRequestDto: BaseApiModel
    {
        public List<Product> sdkProducts { get; set; }

        public int coverUnits { get; set; }

        /// <summary>
        /// 1：根据cashierUid获取；2：根据用户所有的cashier获取
        /// </summary>
        public int coverProductAttributes { get; set; } = 1;

        public long cashierUid { get; set; }
    }
}
