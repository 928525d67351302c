/*
 * Declares overridable stock queries, by product Uids and by order number with product Uids. The
 * base versions shown read no data: one returns an empty list, the other reports no result.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using System.Data.Common;
using PeltaLin.Persistence;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Common;
using QueryStockOccupationResponseModel = PeltaLin.Domain.Objects.QueryStockOccupationResponseModel;

namespace PeltaLin.HostExtension
{
    public class ProductServices : BaseDataService
    {
        /// <summary>
        /// 根据商品UID查询商品库存
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="productUids"></param>
        /// <returns></returns>
        public virtual List<ProductStock> QueryStockByProductUids(int userId, List<long> productUids)
        {
            //仅供子类扩展使用
            return new List<ProductStock>();
        }

        /// <summary>
        /// 商品库存占用查询
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="orderSN"></param>
        /// <param name="productUIds"></param>
        /// <param name="responseData"></param>
        /// <returns></returns>
        public virtual bool QueryStockOccupation(int userId, string orderSN, List<long> productUIds,out QueryStockOccupationResponseModel responseData)
        {
            // Callers must check the false return before using responseData, which is null here.
            responseData = null;
            return false;
            
        }

    }
}
