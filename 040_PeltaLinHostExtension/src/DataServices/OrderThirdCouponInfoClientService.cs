/*
 * Stores third-party coupon records in the thirdCouponInfo table, keyed by userId together with
 * uid. Single-row methods take an ISQLExecutor so they can run inside a caller's transaction;
 * AddOrUpdate tries Update first and inserts when nothing matched. AddRange either replaces the
 * whole table or deletes given uids and upserts the rest, and syncCluster upserts for one user's
 * connection; both work in a transaction they open themselves and roll back on the first failure
 * or exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Objects;
using PeltaLin.HostExtension.Objects.RequestDatas;
using PeltaLin.Persistence;

namespace PeltaLin.HostExtension.DataServices
{
    public class OrderThirdCouponInfoClientService : BaseDataService
    {
        public System.Data.Common.DbParameter[] CreateParameters(OrderThirdCouponInfo data, string suff = "")
        {
            return new[]{
CreateHostDbParameter("@uid" + suff, data.Uid),
CreateHostDbParameter("@userId" + suff, data.UserId),
CreateHostDbParameter("@caption" + suff, data.Caption),
CreateHostDbParameter("@code" + suff, data.Code),
CreateHostDbParameter("@maxConsume" + suff, data.MaxConsume),
CreateHostDbParameter("@minConsume" + suff, data.MinConsume),
CreateHostDbParameter("@paymethodCode" + suff, data.PaymethodCode),
CreateHostDbParameter("@promotionGroupUid" + suff, data.PromotionGroupUid),
CreateHostDbParameter("@commonCouponItem" + suff, data.CommonCouponItem),
CreateHostDbParameter("@consumeDate" + suff, data.ConsumeDate),
CreateHostDbParameter("@cashierUid" + suff, data.CashierUid),
CreateHostDbParameter("@useScanAndConsumeMode" + suff, data.UseScanAndConsumeMode),
CreateHostDbParameter("@pendingOrderUid" + suff, data.PendingOrderUid),
CreateHostDbParameter("@createdDateTime" + suff, data.CreatedDateTime),
CreateHostDbParameter("@updatedDateTime" + suff, data.UpdatedDateTime)
                };
        }

        /// <summary>
        /// Timestamps are taken from the caller's object as given; nothing is stamped here.
        /// </summary>
        public bool Add(ISQLExecutor conn, OrderThirdCouponInfo data)
        {
            string sql = @"INSERT INTO thirdCouponInfo (uid,userId,caption,code,maxConsume,minConsume,paymethodCode,promotionGroupUid,commonCouponItem,consumeDate,cashierUid,useScanAndConsumeMode,pendingOrderUid,createdDateTime,updatedDateTime)
                                  VALUES (@uid,@userId,@caption,@code,@maxConsume,@minConsume,@paymethodCode,@promotionGroupUid,@commonCouponItem,@consumeDate,@cashierUid,@useScanAndConsumeMode,@pendingOrderUid,@createdDateTime,@updatedDateTime);";
            return conn.ExecuteNonQuery(sql, CreateParameters(data)) > 0;
        }

        public bool Update(ISQLExecutor conn, OrderThirdCouponInfo data)
        {
            // Matches on both userId and uid, so the same uid under another user is not touched;
            // createdDateTime is left as stored.
            string sql = @"UPDATE thirdCouponInfo SET caption=@caption,code=@code,maxConsume=@maxConsume,minConsume=@minConsume,paymethodCode=@paymethodCode,promotionGroupUid=@promotionGroupUid,commonCouponItem=@commonCouponItem,
                   consumeDate=@consumeDate,cashierUid=@cashierUid,useScanAndConsumeMode=@useScanAndConsumeMode,pendingOrderUid=@pendingOrderUid,updatedDateTime=@updatedDateTime WHERE userId=@userId AND uid=@uid ";
            return conn.ExecuteNonQuery(sql, CreateParameters(data)) > 0;
        }

        public OrderThirdCouponInfo Get(ISQLExecutor conn, int userId, long uid)
        {
            string sql = @"SELECT * FROM thirdCouponInfo WHERE userId=@userId AND uid=@uid";
            var dt = conn.GetDataTable(sql, new[]{CreateHostDbParameter("@userId", userId),CreateHostDbParameter("@uid", uid)});
            // Null comes back when no row matches the pair.
            return dt.FirstOrDefault<OrderThirdCouponInfo>(o => OrderThirdCouponInfo.Create(o), returnNullIfEmpty: true);
        }

        public bool Remove(ISQLExecutor conn, IEnumerable<long> uids)
        {
            // Matches uid alone, not userId.
            string sql = @"delete from thirdCouponInfo where uid in (@uids)";
            return conn.ExecuteNonQuery(sql, new[]{
                this.CreateHostDbParameter("@uids",uids)
            }) > 0;
        }
        /// <summary>
        /// Upsert: when Update affects no row, e.g. a uid new for this user, the row is inserted
        /// and Add's result is returned.
        /// </summary>
        public bool AddOrUpdate(ISQLExecutor conn, OrderThirdCouponInfo config)
        {
            if (!Update(conn, config))
            {
                return Add(conn, config);
            }
            return true;
        }

        /// <summary>
        /// A null or empty list returns true without calling the base batch insert.
        /// </summary>
        public bool BatchAdd(ISQLExecutor conn, IEnumerable<OrderThirdCouponInfo> thirdCouponInfos)
        {
            if (thirdCouponInfos == null || !thirdCouponInfos.Any())
            {
                return true;
            }

            return this.BatchAdd(conn, "thirdCouponInfo", thirdCouponInfos, CreateParameters);
        }

        /// <summary>
        /// With isFullSync the table is emptied and refilled from thirdCouponInfos, deleteUids
        /// being ignored; null input leaves it empty. Otherwise deleteUids are removed, then each
        /// item is upserted. Commit happens only after every step succeeds.
        /// </summary>
        public bool AddRange(bool isFullSync, IEnumerable<OrderThirdCouponInfo> thirdCouponInfos, IEnumerable<long> deleteUids)
        {
            using (ConnectionWrapper conn = CreateHostConn())
            {
                using (TransactionWrapper tran = conn.BeginTransaction())
                {
                    try
                    {
                        if (isFullSync)
                        {
                            LoggerFactory.GetLogger().Info(string.Format("全量更新客户端thirdCouponInfo数据"));
                            if (thirdCouponInfos == null)
                            {
                                thirdCouponInfos = new List<OrderThirdCouponInfo>();
                            }

                            string deleteSql = @"delete from thirdCouponInfo";
                            // Runs inside the transaction, so a failed refill rolls this delete
                            // back too.
                            tran.ExecuteNonQuery(deleteSql);

                            if (!this.BatchAdd(tran, "thirdCouponInfo", thirdCouponInfos, CreateParameters))
                            {
                                tran.Rollback();
                                return false;
                            }
                        }
                        else
                        {
                            if (deleteUids != null && deleteUids.Any())
                            {
                                string deleteSql = @"delete from thirdCouponInfo where uid in (@uids)";
                                tran.ExecuteNonQuery(deleteSql, new[]{
                                    this.CreateHostDbParameter("@uids",deleteUids)
                                });
                            }

                            if (thirdCouponInfos != null && thirdCouponInfos.Any())
                            {
                                foreach (OrderThirdCouponInfo info in thirdCouponInfos)
                                {
                                    // One failed upsert rolls back the deletes and all earlier
                                    // upserts.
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

        /// <summary>
        /// Upserts every record on the connection from CreateHostConn(userId) in one transaction;
        /// nothing is deleted.
        /// </summary>
        public bool syncCluster(int userId, IEnumerable<OrderThirdCouponInfo> thirdCouponInfos)
        {
            // Empty or null input counts as success and opens no connection.
            if (thirdCouponInfos == null || !thirdCouponInfos.Any())
            {
                return true;
            }

            using (ConnectionWrapper conn = CreateHostConn(userId))
            {
                using (TransactionWrapper tran = conn.BeginTransaction())
                {
                    try
                    {
                        foreach (OrderThirdCouponInfo info in thirdCouponInfos)
                        {
                            if (!AddOrUpdate(tran, info))
                            {
                                tran.Rollback();
                                return false;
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
