/*
 * Caches each product's nutrient list in a static dictionary guarded by a ReaderWriterLock. A
 * product's list is loaded from ProductNutrientService on its first request and kept until
 * ClearProductNutrient empties the whole cache.
 */
using System.Collections.Generic;
using PosTouch.DAL;
using PeltaLin.Domain.Objects;
using System.Threading;

namespace PosTouch
{
    /// <summary>
    /// 菜品营养成分缓存管理类
    /// </summary>
    public class ProductNutrientManager
    {
        //本地缓存
        private static Dictionary<long, List<ProductNutrient>> dicProductNutrients = new Dictionary<long, List<ProductNutrient>>();
        private static ReaderWriterLock rwLock = new ReaderWriterLock();

        private static ProductNutrientService _service = new ProductNutrientService();

        /// <summary>
        /// 获取菜品的营养成分列表
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        public static List<ProductNutrient> GetProductNutrients(long productUId)
        {
            rwLock.AcquireReaderLock(Timeout.Infinite);
            List<ProductNutrient> lstNutrient;
            try
            {
                dicProductNutrients.TryGetValue(productUId, out lstNutrient);
            }
            finally
            {
                rwLock.ReleaseReaderLock();
            }

            // The service call runs outside any lock, so two threads missing the same product may
            // both load it; the writer-lock check below keeps whichever list was stored first and
            // returns that one to both.
            if (lstNutrient == null)
            {
                lstNutrient = _service.GetProductNutrientList(productUId);

                rwLock.AcquireWriterLock(Timeout.Infinite);
                try
                {
                    List<ProductNutrient> lstNutrientTemp;
                    if (dicProductNutrients.TryGetValue(productUId, out lstNutrientTemp))
                    {
                        lstNutrient = lstNutrientTemp;
                    }
                    else
                    {
                        // A null service result is stored as an empty list, so products with no
                        // nutrients are not fetched again.
                        if (lstNutrient == null)
                        {
                            lstNutrient = new List<ProductNutrient>();
                        }
                        // The cached list instance itself is returned to callers, so changes they
                        // make to it show up for later readers.
                        dicProductNutrients[productUId] = lstNutrient;
                    }
                }
                finally
                {
                    rwLock.ReleaseWriterLock();
                }
            }
            return lstNutrient;
        }

        /// <summary>
        /// 清除菜品营养成分数据
        /// </summary>
        public static void ClearProductNutrient()
        {
            rwLock.AcquireWriterLock(Timeout.Infinite);
            try
            {
                dicProductNutrients.Clear();
            }
            finally
            {
                rwLock.ReleaseWriterLock();
            }
        }
    }
}
