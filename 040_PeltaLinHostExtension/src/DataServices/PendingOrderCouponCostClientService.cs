/*
 * Persists pending-order coupon costs in the pendingOrderCouponCost table, identified by userId
 * plus uid. Row methods accept any ISQLExecutor, so AddRange can run them inside its own
 * transaction; AddOrUpdate updates first and inserts only when no row matched. AddRange has two
 * modes: a full sync that empties and refills the table, and an incremental one that deletes given
 * uids then upserts each item, rolling back on any failure or exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.HostExtension.Common;
using PeltaLin.Persistence;
using System.IO;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;

namespace PeltaLin.HostExtension.DataServices
{
    public class PendingOrderCouponCostClientService : BaseDataService
    {

        public System.Data.Common.DbParameter[] CreateParameters(PendingOrderCouponCost data, string suff = "")
        {
            return new[]{
            CreateHostDbParameter("@uid" + suff, data.Uid),
            CreateHostDbParameter("@userId" + suff, data.UserId),
            CreateHostDbParameter("@promotionCoupon" + suff, data.PromotionCouponStr),
            CreateHostDbParameter("@consumeDate" + suff, data.ConsumeDate),
            CreateHostDbParameter("@cashierUid" + suff, data.CashierUid),
            CreateHostDbParameter("@pendingOrderUid" + suff, data.PendingOrderUid),
            CreateHostDbParameter("@tableUid" + suff, data.TableUid),
            CreateHostDbParameter("@consumeBatchId" + suff, data.ConsumeBatchId),
            CreateHostDbParameter("@unpaidAmount" + suff, data.UnpaidAmount),
            CreateHostDbParameter("@paidAmount" + suff, data.PaidAmount),
            CreateHostDbParameter("@createdDateTime" + suff, data.CreatedDateTime),
            CreateHostDbParameter("@updatedDateTime" + suff, data.UpdatedDateTime),
            CreateHostDbParameter("@sourceType" + suff, data.SourceType)
            };
        }

        /// <summary>
        /// List overload: null or empty input returns true at once, otherwise the base batch insert
        /// writes all items.
        /// </summary>
        public bool Add(ISQLExecutor conn, IEnumerable<PendingOrderCouponCost> couponCosts)
        {
            if (couponCosts == null || !couponCosts.Any())
            {
                return true;
            }
            return this.BatchAdd(conn, "pendingOrderCouponCost", couponCosts, CreateParameters);
        }

        /// <summary>
        /// Single-row insert using the caller's timestamps unchanged.
        /// </summary>
        public bool Add(ISQLExecutor conn, PendingOrderCouponCost data)
        {
            string sql = @"INSERT INTO pendingOrderCouponCost (uid,userId,promotionCoupon,consumeDate,cashierUid,pendingOrderUid,tableUid,consumeBatchId,unpaidAmount,paidAmount,createdDateTime,updatedDateTime,sourceType)
                                  VALUES (@uid,@userId,@promotionCoupon,@consumeDate,@cashierUid,@pendingOrderUid,@tableUid,@consumeBatchId,@unpaidAmount,@paidAmount,@createdDateTime,@updatedDateTime,@sourceType);";
            return conn.ExecuteNonQuery(sql, CreateParameters(data)) > 0;
        }

        public bool Update(ISQLExecutor conn, PendingOrderCouponCost data)
        {
            // Keyed by userId and uid; createdDateTime and the key columns keep their stored
            // values.
            string sql = @"UPDATE pendingOrderCouponCost SET promotionCoupon=@promotionCoupon,consumeDate=@consumeDate,cashierUid=@cashierUid,pendingOrderUid=@pendingOrderUid
                            ,tableUid=@tableUid,consumeBatchId=@consumeBatchId,unpaidAmount=@unpaidAmount,paidAmount=@paidAmount,updatedDateTime=@updatedDateTime,sourceType=@sourceType 
                            WHERE userId=@userId AND uid=@uid ";
            return conn.ExecuteNonQuery(sql, CreateParameters(data)) > 0;
        }

        public bool Remove(ISQLExecutor conn, IEnumerable<long> uids)
        {
            // Deletes by uid only, across users.
            string sql = @"delete from pendingOrderCouponCost where uid in (@uids)";
            return conn.ExecuteNonQuery(sql, new[]{
                this.CreateHostDbParameter("@uids",uids)
            }) > 0;
        }

        public PendingOrderCouponCost Get(ISQLExecutor conn, int userId, long uid)
        {
            string sql = @"SELECT * FROM pendingOrderCouponCost WHERE userId=@userId AND uid=@uid ";
            var dt = conn.GetDataTable(sql, new[]{CreateHostDbParameter("@userId", userId),CreateHostDbParameter("@uid", uid)});
            // Gives null when the userId and uid pair is not stored.
            return dt.FirstOrDefault<PendingOrderCouponCost>(o => PendingOrderCouponCost.Create(o), returnNullIfEmpty: true);
        }


        /// <summary>
        /// When Update changes nothing, e.g. the uid is new, the row is inserted instead.
        /// </summary>
        public bool AddOrUpdate(ISQLExecutor conn, PendingOrderCouponCost data)
        {
            if (!Update(conn, data))
            {
                return Add(conn, data);
            }
            return true;
        }

        /// <summary>
        /// Behaves like the list overload of Add: empty input is success without touching the
        /// table.
        /// </summary>
        public bool BatchAdd(ISQLExecutor conn, IEnumerable<PendingOrderCouponCost> promotionCoupons)
        {
            if (promotionCoupons == null || !promotionCoupons.Any())
            {
                return true;
            }

            return this.BatchAdd(conn, "pendingOrderCouponCost", promotionCoupons, CreateParameters);
        }


        /// <summary>
        /// Full sync ignores deleteUids and replaces the table with couponCosts, a null list
        /// leaving it empty; incremental mode deletes deleteUids, then upserts each item.
        /// Everything shares one transaction, so the table is either fully changed or untouched.
        /// </summary>
        public bool AddRange(bool isFullSync, IEnumerable<PendingOrderCouponCost> couponCosts, IEnumerable<long> deleteUids)
        {
            using (ConnectionWrapper conn = CreateHostConn())
            {
                using (TransactionWrapper tran = conn.BeginTransaction())
                {
                    try
                    {
                        if (isFullSync)
                        {
                            LoggerFactory.GetLogger().Info(string.Format("全量更新客户端PendingOrderCouponCost数据"));
                            if (couponCosts == null)
                            {
                                couponCosts = new List<PendingOrderCouponCost>();
                            }

                            string deleteSql = @"delete from pendingOrderCouponCost";
                            // The delete is undone if the following batch insert fails.
                            tran.ExecuteNonQuery(deleteSql);

                            if (!this.BatchAdd(tran, "pendingOrderCouponCost", couponCosts, CreateParameters))
                            {
                                tran.Rollback();
                                return false;
                            }
                        }
                        else
                        {
                            if (deleteUids != null && deleteUids.Any())
                            {
                                string deleteSql = @"delete from pendingOrderCouponCost where uid in (@uids)";
                                tran.ExecuteNonQuery(deleteSql, new[]{
                                    this.CreateHostDbParameter("@uids",deleteUids)
                                });
                            }

                            if (couponCosts != null && couponCosts.Any())
                            {
                                foreach (PendingOrderCouponCost info in couponCosts)
                                {
                                    // The first failed upsert rolls back this call's deletes and
                                    // earlier upserts.
                                    if (!AddOrUpdate(tran, info))
                                    {
                                        tran.Rollback();
                                        return false;
                                    }
                                }
                            }
                        }
                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        LoggerFactory.GetLogger().Error("保存列表失败！", ex);
                        tran.Rollback();
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
