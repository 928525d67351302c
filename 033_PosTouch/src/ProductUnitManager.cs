/*
 * Exposes product unit lookups by passing them straight to ProductUnitService, and converts
 * quantities with an in-memory table of unit exchange rates. The table is keyed as
 * "productUId-unitUId" and loaded on the first read of ProductUnitExchange. Assigning any value to
 * that property discards the table, so the next read reloads it. GetQtyByProductUnitExchange and
 * IsExistsProductUnit both read through that property.
 */
using System ;
using System.Collections.Generic ;
using PosTouch.DAL ;
using PeltaLin.Domain.Repositories ;
using PeltaLin.Infrastructure ;
using PeltaLin.Domain.Objects ;
using PeltaLin.Core ;

namespace PosTouch
{
    /// <summary>
    /// 商品单位管理类
    /// </summary>
    internal class ProductUnitManager
    {
        #region ProductUnit管理

        /// <summary>
        /// 根据UId查找商品单位
        /// </summary>
        /// <param name="productUnitUId"></param>
        /// <returns></returns>
        public static ProductUnit GetProductUnitByUId(long productUnitUId)
        {
            return ProductUnitService.GetProductUnitByUId(productUnitUId);
        }

        /// <summary>
        /// 根据商品编号查找商品数量单位
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        public static List<ProductUnit> GetProductUnitByProductUId(long productUId, bool isRequest = false)
        {
            return ProductUnitService.GetProductUnitByProductUId(productUId, isRequest);
        }

        /// <summary>
        /// 根据商品编号查找商品数量单位（盘点专用）
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        public static List<ProductUnit> GetStockTakingProductUnitByProductUId(long productUId)
        {
            return ProductUnitService.GetStockTakingProductUnitByProductUId(productUId);
        }

        /// <summary>
        /// 根据商品编号查找基础的商品单位
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        public static ProductUnit GetBaseProductUnitByProductUId(long productUId)
        {
            return ProductUnitService.GetBaseProductUnitByProductUId(productUId);
        }

        /// <summary>
        /// 根据商品编号查找请货的商品单位
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        public static ProductUnit GetRequestProductUnitByProductUId(long productUId)
        {
            return ProductUnitService.GetRequestProductUnitByProductUId(productUId);
        }

        /// <summary>
        /// 获取所有用于请货的商品单位
        /// </summary>
        /// <returns></returns>
        public static IList<ProductUnit4Request> GetAllRequestProductUnit()
        {
            return ProductUnitService.GetAllRequestProductUnit();
        }

        static bool isExistsProductUnit;

        //暂时缓存在内存，一旦做了数量单位的增删改，必须清空集合
        static Dictionary<string, decimal> dicProductUnitExchange;
        /// <summary>
        /// The getter loads the table from ProductUnitService only when none is held. The setter
        /// ignores the value assigned and only drops the current table.
        /// </summary>
        public static Dictionary<string, decimal> ProductUnitExchange
        {
            get
            {
                if (dicProductUnitExchange == null)
                {
                    dicProductUnitExchange = ProductUnitService.GetProductUnitExchange(out isExistsProductUnit);
                }
                return dicProductUnitExchange;
            }
            set
            {
                if (dicProductUnitExchange != null)
                {
                    dicProductUnitExchange.Clear();
                    dicProductUnitExchange = null;
                }
            }
        }

        /// <summary>
        /// 通过单位转化率得到数量
        /// </summary>
        /// <param name="productUId"></param>
        /// <param name="ProductUnitUid"></param>
        /// <param name="qty"></param>
        /// <returns></returns>
        public static decimal GetQtyByProductUnitExchange(long productUid, long ProductUnitUid, decimal qty)
        {
            // For example, product 100 with unit 5 gives the key "100-5".
            string key = productUid.ToString() + "-" + ProductUnitUid.ToString();
            if (ProductUnitExchange.ContainsKey(key))
            {
                decimal exchange = ProductUnitExchange[key];
                // Divides by the rate: a rate of 12 turns qty 24 into 2. A zero rate, or no entry
                // for the key, returns qty unchanged.
                qty = exchange.Equals(decimal.Zero) ? qty : qty / exchange;
            }            
            return qty;
        }

        /// <summary>
        /// 是否存在商品数量单位(基本单位除外)
        /// </summary>
        /// <returns></returns>
        public static bool IsExistsProductUnit
        {
            get
            {
                // Reads the count of the exchange table, loading it first if none is held; any
                // entry at all makes this true.
                return ProductUnitExchange.Count > 0 ? true : false ;
            }
        }

    }
    #endregion ProductUnit管理
}
