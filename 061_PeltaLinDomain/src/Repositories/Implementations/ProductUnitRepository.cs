/*
 * Looks up product units and unit exchanges in the main SQLite database and keeps an in-memory
 * cache of each product's base unit. GetBaseProductUnitByProductUId searches a static list of
 * cached units under a lock and falls back to GetBaseProductUnit. It then records the product uid
 * either on the entry for the matching unit or on a sentinel entry for products without a base
 * unit. RefreshCache clears the list so the next lookup rebuilds it. Errors inside the query
 * blocks are logged and turned into null or an empty result instead of being thrown.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Documents;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ProductUnitRepository : IProductUnitRepository, ICacheable
    {
        /// <summary>
        /// Static, so the cache and its lock are shared by every instance; null means the cache has
        /// not been built yet or was just cleared.
        /// </summary>
        private static List<ProductUnitWithMap> BaseProductUnitsCache = null;
        /// <summary>
        /// Sentinel entry flagged NullProductUnit; its ProductUids lists products already found to
        /// have no base unit. It is recreated each time the cache is rebuilt.
        /// </summary>
        private static ProductUnitWithMap NullProductUnit;
        private static object syncState = new object();
        /// <summary>
        /// Caps a uid list: once it holds more than 200 entries, the 100 oldest are removed.
        /// Example: adding a 201st uid leaves 101. Removed uids simply miss the cache later and are
        /// queried again.
        /// </summary>
        private void CleartUids(List<long> uids)
        {
            if (uids == null)
                return;
            if (uids.Count > 200)
            {
                uids.RemoveRange(0, 100);
            }
        }
        public ProductUnit GetBaseProductUnitByProductUId(long productUId)
        {
            lock (syncState)//获取主单位多线程线程处理
            {
                // Lazy rebuild on first use or after RefreshCache; the sentinel is always the
                // first entry.
                if (BaseProductUnitsCache == null)
                {
                    BaseProductUnitsCache = new List<ProductUnitWithMap>();

                    NullProductUnit = new ProductUnitWithMap() { NullProductUnit = true, ProductUids = new List<long>() };
                    BaseProductUnitsCache.Add(NullProductUnit);
                }


                //第一步从缓存中查询
                ProductUnitWithMap cachedProductUnit = null;

                // Linear search over every cached entry, sentinel included. A hit on the sentinel
                // returns null without querying the database again.
                if (BaseProductUnitsCache.TryGetValue(o => o.ProductUids != null && o.ProductUids.Contains(productUId), out cachedProductUnit))
                {
                    if (cachedProductUnit.NullProductUnit)
                    {
                        return null;
                    }
                    // A hit returns the cached ProductUnitWithMap, which carries only UId, Name,
                    // Enable and UserId copied when the unit was first loaded.
                    return cachedProductUnit;
                }

                //第二步从DB查询
                var qUnit = GetBaseProductUnit(productUId);
                // GetBaseProductUnit also returns null when its query fails, so such a product is
                // recorded here as having no base unit until RefreshCache runs.
                if (qUnit == null)
                {
                    NullProductUnit.ProductUids.Add(productUId);
                    CleartUids(NullProductUnit.ProductUids);
                }
                else if (BaseProductUnitsCache.TryGetValue(o => o.UId == qUnit.UId, out cachedProductUnit))
                {
                    // Several products can share one base unit, so the uid is attached to the
                    // existing entry with the same unit UId.
                    cachedProductUnit.ProductUids.Add(productUId);
                    CleartUids(cachedProductUnit.ProductUids);
                }
                else
                {
                    // A new entry starts with only this product uid, so no trim is needed.
                    ProductUnitWithMap newCachedUnit = new ProductUnitWithMap() { UId = qUnit.UId, Name = qUnit.Name, Enable = qUnit.Enable, UserId = qUnit.UserId, ProductUids = new List<long>(), NullProductUnit = false };
                    newCachedUnit.ProductUids.Add(productUId);
                    BaseProductUnitsCache.Add(newCachedUnit);
                }
                // On a miss the freshly queried unit is returned, not the cached copy.
                return qUnit;
            }


        }
        public ProductUnit GetBaseProductUnit(long productUId)
        {
            // NULL enable counts as 0 and passes; only -1 on either the unit or the exchange
            // excludes a row. isBase = 1 selects the base exchange.
            var cmdText = @"SELECT u.* FROM productUnit u INNER JOIN productUnitExchange e ON u.[uid] = e.[productUnitUid] WHERE e.[productUid] = @productUid And ifnull(u.enable, 0) <> -1 And ifnull(e.enable, 0) <> -1 And isBase = 1 ";
            try
            {
                DataTable dt;
                using (var conn = DBThreadConnection.GetThreadConnection(Databases.Main, timeout: 1000))
                {
                    dt = conn.GetDataTable(cmdText, new SQLiteParameter("@productUid", productUId));
                }
                return dt.FirstOrDefault<ProductUnit>(true, true, null);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取商品主单位时出错：" + ex.ToString());
                // Errors are logged and reported as null, the same value as no matching row.
                return null;
            }
        }
        public ProductUnit GetRequestProductUnitByProductUId(long productUId)
        {
            ProductUnit result = null;
            // Same filters as GetBaseProductUnit but with isRequest = 1; the result is null when
            // there is no row or the query fails.
            var cmdText = "SELECT u.* FROM productUnit u INNER JOIN productUnitExchange e ON u.[uid] = e.[productUnitUid] WHERE e.[productUid] = @productUid And IFNULL(u.enable, 0) <> -1 And IFNULL(e.enable, 0) <> -1 And isRequest = 1"; ;
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(cmdText, new SQLiteParameter("@productUid", productUId));
                }
                result = dt.FirstOrDefault<ProductUnit>(true, true, null);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取商品进货单位时出错：" + ex.ToString());
            }
            return result;
        }
        public IEnumerable<ProductUnit> GetAllProductUnits()
        {
            var result = new List<ProductUnit>() as IEnumerable<ProductUnit>;
            // Stricter than the other queries: only enable = 1 passes, so units with NULL or 0 are
            // excluded.
            var cmdText = "SELECT * FROM productUnit WHERE enable = 1";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(cmdText);
                }
                result = dt.ToObjects<ProductUnit>(true, null).ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有productUnit时出错：" + ex.ToString());
            }
            return result;
        }
        public void RefreshCache(string syncEntityName)
        {
            // syncEntityName is not used; any call drops the whole cache, including the sentinel's
            // uid list.
            lock (syncState)
            {
                BaseProductUnitsCache = null;//置空，触发重新加载
            }
        }
        public IEnumerable<ProductUnitExchange> GetProductUnitExchanges(IEnumerable<long> productUids)
        {
            var result = new List<ProductUnitExchange>() as IEnumerable<ProductUnitExchange>;
            // Null or empty input returns the empty list without querying, which also avoids
            // building an empty IN clause.
            if (productUids == null || productUids.Count() == 0)
                return result;
            // The ids are joined as numbers, e.g. [3, 7] gives IN (3,7); the unit's name is
            // returned as productUnitName.
            var cmdText = "SELECT e.*, u.name as productUnitName FROM productUnit u INNER JOIN productUnitExchange e ON u.uid = e.productUnitUid WHERE e.productUid IN (" + string.Join(",", productUids) + ") AND IFNULL(u.enable, 0) <> -1 AND IFNULL(e.enable, 0) <> -1 ";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.Main))
                {
                    dt = conn.GetDataTable(cmdText);
                }
                result = dt.ToObjects<ProductUnitExchange>(true, null);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("GetProductUnitExchanges出错：" + ex.ToString());
            }
            return result;
        }

        public Dictionary<long, string> GetAllBaseProductUnit(IEnumerable<long> productUids)
        {
            // Same enable and isBase filters as GetBaseProductUnit, returning only productUid and
            // the unit name, which become the dictionary's key and value.
            var cmdText = @"SELECT e.productUid,u.name FROM productUnit u INNER JOIN productUnitExchange e ON u.uid = e.productUnitUid WHERE 
                ifnull(u.enable, 0) <> -1 And ifnull(e.enable, 0) <> -1 And isBase = 1 And e.productUid IN (" + string.Join(",", productUids) + ")";
            try
            {
                DataTable dt;
                using (var conn = DBThreadConnection.GetThreadConnection(Databases.Main, timeout: 1000))
                {
                    dt = conn.GetDataTable(cmdText);
                }
                return dt.ToDictionary(row => row.GetValue<long>("productUid"), row => row.GetValue<string>("name"), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取商品主单位时出错：" + ex.ToString());
                // On error the result is null rather than an empty dictionary.
                return null;
            }
        }
    }
}
