/*
 * Thin static front over PassProductService for pass products: each query and the enable-state
 * update forward straight to the service, and the only state kept here is a lazily loaded flag
 * telling whether any pass product exists.
 */
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PosTouch.DAL;

namespace PosTouch
{
    class PassProductManager
    {
        /// <summary>
        /// Null means not yet loaded; the getter fills it from the service on first read and reuses
        /// it after that.
        /// </summary>
        private static bool? isExistsPassProduct = null;
        public static bool IsExistsPassProduct
        {
            get
            {
                if (!isExistsPassProduct.HasValue)
                {
                    isExistsPassProduct = PassProductService.IsExistPassProduct();
                }
                return isExistsPassProduct.Value;
            }
            // The assigned value is ignored; assigning only resets the cached flag, so the next
            // read queries the service again.
            set
            {
                isExistsPassProduct = null;
            }
        }
        /// <summary>
        /// 获得指定顾客称量的所有商品，分页显示
        /// </summary>
        /// <param name="recordCount">商品总记录数</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="pageSize">页大小</param>
        /// <returns></returns>
        internal static List<PassProduct> GetPassProductListPager(ref int recordCount, int pageIndex, int pageSize)
        {
            // recordCount is passed by reference so the service can write back the total row count
            // alongside the requested page.
            return PassProductService.GetPassProductListPager(ref recordCount, pageIndex, pageSize);
        }

        public static List<PassProduct> GetAllPassProduct()
        {
            return PassProductService.GetAllPassProduct();
        }

        public static List<PassProduct> GetAllPassProductWithoutFilter()
        {
            return PassProductService.GetAllPassProductWithoutFilter();
        }

        /// <summary>
        /// 根据UID列表获取产品列表
        /// </summary>
        /// <param name="lstUId"></param>
        /// <returns></returns>
        internal static List<PassProduct> GetPassProduct(List<long> lstUId)
        {
            return PassProductService.GetPassProduct(lstUId);
        }

        /// <summary>
        /// 根据UID查询产品
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        internal static PassProduct GetPassProductByUId(long uid)
        {
            // Non-positive UIDs skip the service and yield an empty PassProduct, so callers get a
            // non-null object rather than a lookup result.
            if (uid <= 0)
            {
                return new PassProduct();
            }

            return PassProductService.GetPassProductByUId(uid);
        }

        /// <summary>
        /// 修改产品的可用状态
        /// </summary>
        /// <param name="uid">商品UID</param>
        /// <param name="enable">是否启用</param>
        /// <returns></returns>
        public static bool ModifyPassProductByUId(long uid, int enable)
        {
            return PassProductService.ModifyPassProductByUId(uid, enable);
        }
    }
}
