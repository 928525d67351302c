/*
 * Stores and reads recommendation rule items in the Indicator SQLite database. A process-wide
 * cache holds single items keyed by the pair ruleUserId and ruleUid. Lookups by that pair go
 * through the cache and fill it on a miss, while the list queries always read the database. Every
 * write that touches the pair removes the matching cache entries after its statement runs, and
 * RefreshCache empties the whole cache. Write methods log exceptions and return false, while read
 * methods log and rethrow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using System.Data;
using System.Data.Common;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 智能促销推荐规则项
    /// </summary>
    public class IntelligentPromotionRecommendRuleItemRepository : IIntelligentPromotionRecommendRuleItemRepository, ICacheable
    {
        /// <summary>
        /// Static, so one cache is shared by every instance of the repository, and it is only
        /// touched while holding the lock object below. A present key counts as a hit whatever
        /// value it holds, so a stored lookup result is served until an entry is removed or the
        /// cache is cleared.
        /// </summary>
        private static Dictionary<string, IntelligentPromotionRecommendRuleItem> intelligentPromotionRecommendRuleItemCache = new Dictionary<string, IntelligentPromotionRecommendRuleItem>();
        private static object intelligentPromotionRecommendRuleItemCacheSyncState = new object();

        /// <summary>
        /// 构造复合主键的缓存键
        /// </summary>
        private string GetCacheKey(int ruleUserId, long ruleUid)
        {
            // Example: ruleUserId 7 and ruleUid 1001 give "7_1001". Add and Modify build the same
            // string inline, so the format must stay identical in all three places. The
            // delete-by-ruleUid method also depends on the uid being the text after the
            // underscore.
            return string.Format("{0}_{1}", ruleUserId, ruleUid);
        }

        /// <summary>
        /// 新增智能促销推荐规则项
        /// </summary>
        public bool AddIntelligentPromotionRecommendRuleItem(IntelligentPromotionRecommendRuleItem ruleItem, ISqliteUnitOfWork unitOfWork = null)
        {
            bool result = false;
            string statementText = "INSERT INTO intelligentPromotionRecommendRuleItem (ruleUserId, ruleUid, promotionRuleUserId, promotionRuleUid, promotionCouponUid) VALUES (@ruleUserId, @ruleUid, @promotionRuleUserId, @promotionRuleUid, @promotionCouponUid)";

            try
            {
                var parameter1 = new SQLiteParameter("@ruleUserId", ruleItem.ruleUserId);
                var parameter2 = new SQLiteParameter("@ruleUid", ruleItem.ruleUid);
                var parameter3 = new SQLiteParameter("@promotionRuleUserId", ruleItem.promotionRuleUserId);
                var parameter4 = new SQLiteParameter("@promotionRuleUid", ruleItem.promotionRuleUid);
                var parameter5 = new SQLiteParameter("@promotionCouponUid", ruleItem.promotionCouponUid);

                // With a unit of work, the insert runs through it and result is never assigned
                // here, so this call returns false even when the row is written. The batch method
                // takes its success from SaveChanges instead. Without a unit of work, a new
                // connection is opened, and success means at least one row was affected.
                if (unitOfWork != null)
                {
                    unitOfWork.ExecuteCommand(statementText, parameter1, parameter2, parameter3, parameter4, parameter5);
                }
                else
                {
                    using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Indicator))
                    {
                        result = conn.ExecuteNonQuery(statementText, parameter1, parameter2, parameter3, parameter4, parameter5) > 0;
                    }
                }

                // Dropping the entry after the insert stops a lookup result stored before the
                // insert from being served for this pair.
                lock (intelligentPromotionRecommendRuleItemCacheSyncState)
                {
                    intelligentPromotionRecommendRuleItemCache.Remove(string.Format("{0}_{1}", ruleItem.ruleUserId, ruleItem.ruleUid));
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so a failed insert reaches the caller only
                // as a false return.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 批量新增智能促销推荐规则项
        /// </summary>
        public bool AddIntelligentPromotionRecommendRuleItemList(List<IntelligentPromotionRecommendRuleItem> ruleItems)
        {
            bool result = false;

            try
            {
                // Every item goes through this one unit of work, and the method's result is
                // whatever its SaveChanges returns.
                using (ISqliteUnitOfWork unitOfWork = DBConnectionFactory.CreateUintOfWork(Databases.Indicator))
                {
                    foreach (IntelligentPromotionRecommendRuleItem item in ruleItems)
                    {
                        // Add catches its own exceptions, so a failing item is logged and the loop
                        // moves on to the next one. The per-item return value is ignored because
                        // it is always false on this path.
                        AddIntelligentPromotionRecommendRuleItem(item, unitOfWork);
                    }

                    return unitOfWork.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                // Only failures from creating the unit of work, from SaveChanges or from disposal
                // reach this handler, and the method then returns false.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 获取指定智能促销推荐规则项
        /// </summary>
        public IntelligentPromotionRecommendRuleItem GetIntelligentPromotionRecommendRuleItem(int ruleUserId, long ruleUid)
        {
            try
            {
                var cacheKey = GetCacheKey(ruleUserId, ruleUid);

                // The lock also covers the database read on a miss, so lookups of any key wait
                // while one query runs, and a key is filled by at most one query at a time.
                lock (intelligentPromotionRecommendRuleItemCacheSyncState)
                {
                    IntelligentPromotionRecommendRuleItem item;

                    if (!intelligentPromotionRecommendRuleItemCache.TryGetValue(cacheKey, out item))
                    {
                        var statementText = "SELECT * FROM intelligentPromotionRecommendRuleItem WHERE ruleUserId = @ruleUserId AND ruleUid = @ruleUid";
                        DataTable dt;

                        using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Indicator))
                        {
                            dt = conn.GetDataTable(statementText, new SQLiteParameter("@ruleUserId", ruleUserId), new SQLiteParameter("@ruleUid", ruleUid));
                        }

                        // Whatever FirstOrDefault yields is stored under the key, so the next call
                        // for the same pair is answered without a query.
                        item = dt.FirstOrDefault((DataRow row) => IntelligentPromotionRecommendRuleItem.Create(row), true);
                        intelligentPromotionRecommendRuleItemCache[cacheKey] = item;
                    }

                    return item;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                // Read failures are logged and then rethrown to the caller, unlike the write
                // methods, which return false.
                throw ex;
            }
        }

        /// <summary>
        /// 获取指定规则的智能促销推荐规则项列表
        /// </summary>
        public IEnumerable<IntelligentPromotionRecommendRuleItem> GetIntelligentPromotionRecommendRuleItemsByRuleUid(long ruleUid)
        {
            try
            {
                // This list lookup neither reads nor fills the cache, so it always reflects the
                // current table contents.
                var statementText = "SELECT * FROM intelligentPromotionRecommendRuleItem WHERE ruleUid = @ruleUid";
                DataTable dt;

                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Indicator))
                {
                    dt = conn.GetDataTable(statementText, new SQLiteParameter("@ruleUid", ruleUid));
                }

                return dt.ToObjects((DataRow row) => IntelligentPromotionRecommendRuleItem.Create(row), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// 获取指定促销规则的智能促销推荐规则项列表
        /// </summary>
        public IEnumerable<IntelligentPromotionRecommendRuleItem> GetIntelligentPromotionRecommendRuleItemsByPromotionRuleUid(long promotionRuleUid)
        {
            try
            {
                var statementText = "SELECT * FROM intelligentPromotionRecommendRuleItem WHERE promotionRuleUid = @promotionRuleUid";
                DataTable dt;

                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Indicator))
                {
                    dt = conn.GetDataTable(statementText, new SQLiteParameter("@promotionRuleUid", promotionRuleUid));
                }

                return dt.ToObjects((DataRow row) => IntelligentPromotionRecommendRuleItem.Create(row), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// 获取指定促销优惠券的智能促销推荐规则项列表
        /// </summary>
        public IEnumerable<IntelligentPromotionRecommendRuleItem> GetIntelligentPromotionRecommendRuleItemsByPromotionCouponUid(long promotionCouponUid)
        {
            try
            {
                var statementText = "SELECT * FROM intelligentPromotionRecommendRuleItem WHERE promotionCouponUid = @promotionCouponUid";
                DataTable dt;

                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Indicator))
                {
                    dt = conn.GetDataTable(statementText, new SQLiteParameter("@promotionCouponUid", promotionCouponUid));
                }

                return dt.ToObjects((DataRow row) => IntelligentPromotionRecommendRuleItem.Create(row), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// 更新智能促销推荐规则项
        /// </summary>
        public bool ModifyIntelligentPromotionRecommendRuleItem(IntelligentPromotionRecommendRuleItem ruleItem)
        {
            bool result = false;
            // Only the three promotion columns change, and the pair in the WHERE clause selects
            // the row, so result is false when no row has that pair.
            string statementText = "UPDATE intelligentPromotionRecommendRuleItem SET promotionRuleUserId = @promotionRuleUserId, promotionRuleUid = @promotionRuleUid, promotionCouponUid = @promotionCouponUid WHERE ruleUserId = @ruleUserId AND ruleUid = @ruleUid";

            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Indicator))
                {
                    var parameter1 = new SQLiteParameter("@ruleUserId", ruleItem.ruleUserId);
                    var parameter2 = new SQLiteParameter("@ruleUid", ruleItem.ruleUid);
                    var parameter3 = new SQLiteParameter("@promotionRuleUserId", ruleItem.promotionRuleUserId);
                    var parameter4 = new SQLiteParameter("@promotionRuleUid", ruleItem.promotionRuleUid);
                    var parameter5 = new SQLiteParameter("@promotionCouponUid", ruleItem.promotionCouponUid);

                    result = conn.ExecuteNonQuery(statementText, parameter1, parameter2, parameter3, parameter4, parameter5) > 0;
                }

                lock (intelligentPromotionRecommendRuleItemCacheSyncState)
                {
                    // The entry is removed even when no row matched, so the next lookup for the
                    // pair queries the database again.
                    intelligentPromotionRecommendRuleItemCache.Remove(string.Format("{0}_{1}", ruleItem.ruleUserId, ruleItem.ruleUid));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 删除指定的智能促销推荐规则项
        /// </summary>
        public bool DeleteIntelligentPromotionRecommendRuleItem(int ruleUserId, long ruleUid)
        {
            bool result = false;
            string statementText = "DELETE FROM intelligentPromotionRecommendRuleItem WHERE ruleUserId = @ruleUserId AND ruleUid = @ruleUid";

            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Indicator))
                {
                    var parameter1 = new SQLiteParameter("@ruleUserId", ruleUserId);
                    var parameter2 = new SQLiteParameter("@ruleUid", ruleUid);

                    result = conn.ExecuteNonQuery(statementText, parameter1, parameter2) > 0;
                }

                lock (intelligentPromotionRecommendRuleItemCacheSyncState)
                {
                    // Same key builder as the lookup, so the removed entry is exactly the one a
                    // later Get would hit.
                    intelligentPromotionRecommendRuleItemCache.Remove(GetCacheKey(ruleUserId, ruleUid));
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 删除指定规则的所有智能促销推荐规则项
        /// </summary>
        public bool DeleteIntelligentPromotionRecommendRuleItemsByRuleUid(long ruleUid)
        {
            bool result = false;
            string statementText = "DELETE FROM intelligentPromotionRecommendRuleItem WHERE ruleUid = @ruleUid";

            try
            {
                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Indicator))
                {
                    var parameter1 = new SQLiteParameter("@ruleUid", ruleUid);

                    result = conn.ExecuteNonQuery(statementText, parameter1) > 0;
                }

                lock (intelligentPromotionRecommendRuleItemCacheSyncState)
                {
                    // This delete spans every ruleUserId, so keys are matched by their uid suffix.
                    // For example, ruleUid 1001 matches "7_1001" and "12_1001" but not "7_11001",
                    // because the underscore is part of the suffix. ToList copies the matching
                    // keys first, since removing from a Dictionary while enumerating its Keys
                    // would throw.
                    foreach (var key in intelligentPromotionRecommendRuleItemCache.Keys.Where(k => k.EndsWith("_" + ruleUid, StringComparison.Ordinal)).ToList())
                    {
                        intelligentPromotionRecommendRuleItemCache.Remove(key);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// 获取所有智能促销推荐规则项
        /// </summary>
        public System.Collections.Generic.IEnumerable<IntelligentPromotionRecommendRuleItem> GetAllIntelligentPromotionRecommendRuleItems()
        {
            try
            {
                var statementText = "SELECT * FROM intelligentPromotionRecommendRuleItem";
                DataTable dt;

                using (DBThreadConnection conn = DBConnectionFactory.Create(Databases.Indicator))
                {
                    dt = conn.GetDataTable(statementText);
                }

                // Loads the whole table on every call, without using the cache.
                return dt.ToObjects((DataRow row) => IntelligentPromotionRecommendRuleItem.Create(row), true);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// 刷新缓存
        /// </summary>
        public void RefreshCache(string syncEntityName)
        {
            lock (intelligentPromotionRecommendRuleItemCacheSyncState)
            {
                // syncEntityName is not used; every cached item is discarded, and later lookups
                // reload from the database.
                intelligentPromotionRecommendRuleItemCache.Clear();
            }
        }
    }
}
