/*
 * Looks up discounts for a pair of product category and customer category in a static dictionary
 * shared by all instances. The factory given to CacheHelper builds the dictionary from every
 * customercategorydiscount row, keyed by the two ids. GetCategoryDisCountByProductUId reads the
 * helper's Value. SetCategoryDisCountCache and RefreshCache both call Clear on the helper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ProductCategoryDisRepository : IProductCategoryDisRepository, ICacheable
    {
        /// <summary>
        /// The factory returns null if the query or row reading throws, so Value can be null;
        /// lookups then report no discount.
        /// </summary>
        private static CacheHelper<Dictionary<string, decimal?>> categoryDisCacheDicHelper =
            new CacheHelper<Dictionary<string, decimal?>>(() =>
            {
                Dictionary<string, decimal?> categoryDisCacheDic = new Dictionary<string, decimal?>();
                // isMaster is 1 only for rows whose userId equals the current account's parent
                // user, and the order by isMaster places those rows after all others.
                string cmdText = "SELECT productCategoryUid,customerCategoryUid,discount,case userId when @parentUserId then 1 else 0 end isMaster FROM customercategorydiscount order by isMaster,productCategoryUid";
                try
                {
                    DataTable dt = null;
                    using (var connection = DBConnectionFactory.Create(Databases.SYSTEM))
                    {
                        // The parent user id is read from SecurityContext when the dictionary is
                        // built, so the cached values follow the account that was active at that
                        // moment.
                        dt = connection.GetDataTable(cmdText, new SQLiteParameter("@parentUserId", SecurityContext.Account.ParentUserId));
                    }
                    foreach (DataRow row in dt.Rows)
                    {
                        // The key joins the two ids with a separator, so each pair gets its own
                        // entry. Rows
                        // sort by isMaster, so the parent user's rows come last and overwrite any
                        // others for the same pair.
                        categoryDisCacheDic[string.Concat(row.GetValue("productCategoryUid", 0L), "_", row.GetValue("customerCategoryUid", 0L))] = row.GetValue("discount", 0M);
                    }
                    return categoryDisCacheDic;
                }
                catch (Exception ex)
                {
                    LoggerFactory.GetLogger().ErrorAsync("获取商品分类折扣时出错：" + ex.ToString());
                }
                return null;
            });

        public decimal? GetCategoryDisCountByProductUId(long productCategoryUId,long customerCategoryUid)
        {
            decimal? discount = null;
            var cacheDic = categoryDisCacheDicHelper.Value;
            // The key is built exactly as in the factory: product category 12 with customer
            // category 3 gives "12_3". A pair with no row leaves discount null.
            if (cacheDic != null) cacheDic.TryGetValue(string.Concat(productCategoryUId, "_", customerCategoryUid), out discount);
            return discount;
        }

        private static object lockState = new object();

        public void SetCategoryDisCountCache()
        {
            categoryDisCacheDicHelper.Clear();
        }



        /// <summary>
        /// syncEntityName is ignored; every call clears the whole discount dictionary.
        /// </summary>
        public void RefreshCache(string syncEntityName)
        {
            categoryDisCacheDicHelper.Clear();
        }
    }
}
