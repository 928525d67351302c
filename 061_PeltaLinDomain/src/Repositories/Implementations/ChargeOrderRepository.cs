/*
 * Stores debt-repayment records and period-reminder records in the secondary SQLite database,
 * opening a new connection on each call. A record enters through Save with isSent off, and
 * GetUnSentData returns it while it is active and unsent. Complete then marks it sent and stores
 * its refundUid, and Delete can later void it by that refundUid by setting state to -1, which
 * hides it from both queries. SaveRechargeForReport stores a record as already sent, so it goes
 * straight to GetChargeOrders. CheckNotice and AddChargeOrderNoticeHistory work together to record
 * whether a daily or monthly reminder has already been given, and caught failures are logged and
 * turned into false, an empty list or a default object.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Persistence;
using Newtonsoft.Json;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 挂账还款历史记录
    /// </summary>
    public class ChargeOrderRepository : IChargeOrderRepository
    {
        /// <summary>
        /// 提交记录已发送至服务端
        /// </summary>
        /// <param name="orderUid"></param>
        /// <param name="refundUid"></param>
        /// <returns></returns>
        public bool Complete(long orderUid, long refundUid)
        {
            // Complete, Delete and Update catch only SQLiteException, so any other exception from
            // the connection factory or the command reaches the caller.
            bool result = false;
            // Matches every row with this orderUid, and Save keeps that to one row by deleting
            // before inserting. The refundUid written here is what Delete later matches on, since
            // Save's insert never sets that column.
            string sql = "UPDATE chargeOrderHistory SET isSent = 1, refundUid = @refundUid WHERE orderUid = @orderUid";
            try
            {
                SQLiteParameter[] paramters = new[]
                {
                    new SQLiteParameter("@orderUid", orderUid),
                    new SQLiteParameter("@refundUid", refundUid)
                };
                using (var conn = DBConnectionFactory.Create(Databases.DBSecondary))
                {
                    // True when at least one row changed; an unknown orderUid gives false without
                    // an error.
                    result = conn.ExecuteNonQuery(sql, paramters) > 0;
                }

            }
            catch (SQLiteException e)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新完成提交挂账还款记录失败", e);
            }
            return result;
        }

        /// <summary>
        /// 挂账还款作废
        /// </summary>
        /// <param name="refundUid"></param>
        /// <returns></returns>
        public bool Delete(long refundUid)
        {
            bool result = false;
            // A soft void: the row stays, but state -1 fails the state = 1 filter in GetUnSentData
            // and GetChargeOrders. Every row that shares this refundUid is voided.
            string sql = "UPDATE chargeOrderHistory SET state = -1 WHERE refundUid = @refundUid";
            try
            {
                SQLiteParameter[] paramters = new[]
                {
                    new SQLiteParameter("@refundUid", refundUid)
                };
                using (var conn = DBConnectionFactory.Create(Databases.DBSecondary))
                {
                    result = conn.ExecuteNonQuery(sql, paramters) > 0;
                }

            }
            catch (SQLiteException e)
            {
                LoggerFactory.GetLogger().ErrorAsync("挂账还款作废失败", e);
            }
            return result;
        }

        /// <summary>
        /// Returns active records not yet reported to the server; this is the work list whose
        /// entries Complete later marks as sent.
        /// </summary>
        public IEnumerable<ChargeOrder> GetUnSentData()
        {
            List<ChargeOrder> result = new List<ChargeOrder>();
            string sql = "SELECT * FROM chargeOrderHistory WHERE isSent = 0 AND state = 1";
            DataTable dataTable;
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.DBSecondary))
                {
                    // The table is filled while the connection is open, and the rows are mapped to
                    // ChargeOrder only after the connection is disposed.
                    dataTable = conn.GetDataTable(sql);
                }

                // result is replaced only once every row has mapped, so a failure in
                // CreateChargeOrder returns the empty list rather than a partial one.
                result = dataTable.ToObjects(row => ChargeOrder.CreateChargeOrder(row));
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询未提交挂账还款记录失败", e);
            }

            return result;
        }

        /// <summary>
        /// 获取挂账还款记录
        /// </summary>
        /// <param name="cashierUId">操作员标识</param>
        /// <param name="start">查询开始时间</param>
        /// <param name="end">查询结束时间</param>
        /// <returns></returns>
        public IEnumerable<ChargeOrder> GetChargeOrders(long cashierUId, DateTime start, DateTime end)
        {
            List<ChargeOrder> result = new List<ChargeOrder>();
            // BETWEEN includes both ends. createTime holds the moment of the last Save, so a
            // record saved again later moves to that later time. Only sent, non-voided rows of the
            // given cashier are listed, which is why SaveRechargeForReport stores with isSent set.
            string sql = "SELECT * FROM chargeOrderHistory WHERE isSent = 1 AND state = 1 AND cashierUId = @cashierUId AND createTime BETWEEN @start AND @end";
            DataTable dataTable;
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.DBSecondary))
                {
                    dataTable = conn.GetDataTable(sql, new System.Data.Common.DbParameter[]
                    {
                        new SQLiteParameter("@cashierUId", cashierUId),
                        new SQLiteParameter("@start", start),
                        new SQLiteParameter("@end", end),
                    });
                }

                result = dataTable.ToObjects(row => ChargeOrder.CreateChargeOrder(row));
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询挂账还款记录失败", e);
            }

            return result;
        }

        /// <summary>
        /// 保存挂账还款记录
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public bool Save(ChargeOrder order)
        {
            // Stores the record as unsent so that GetUnSentData picks it up for upload.
            return Save(order, false);
        }

        /// <summary>
        /// Stores a debt top-up the server has already accepted, for the local report: saved as sent, so
        /// GetChargeOrders (the report) lists it and GetUnSentData does not upload it again.
        /// </summary>
        public bool SaveRechargeForReport(ChargeOrder order)
        {
            return Save(order, true);
        }

        /// <summary>
        /// Shared by both public saves; isSent is the only value that differs between them.
        /// </summary>
        private bool Save(ChargeOrder order, bool isSent)
        {
            // A null order counts as success with nothing written.
            if (order == null) return true;

            bool result = false;
            string deleteSql = "DELETE FROM chargeOrderHistory WHERE orderUid = @orderUid";
            // The cashier comes from SecurityContext.Cashier at save time, not from the order, and
            // createTime is the current time. The lists are stored as JSON text. refundUid is not
            // in the column list, so saving again replaces the row without the refundUid that
            // Complete wrote.
            string insertSql = @"INSERT INTO chargeOrderHistory (subjectUid, cashierUId, orderUid, orderSN, orderAmount, refundTicketInfoList, paymemts, createTime, remark, isSent, state, subSubjectUids) 
                        VALUES (@subjectUid, @cashierUId, @orderUid, @orderSN, @orderAmount, @refundTicketInfoList, @paymemts, @createTime, @remark, @isSent, @state, @subSubjectUids)";
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.DBSecondary))
                {
                    // Delete and insert run in one transaction, so together they act as an
                    // insert-or-replace keyed on orderUid.
                    using (var transaction = conn.BeginTransaction())
                    {
                        //先删除后插入
                        transaction.ExecuteNonQuery(deleteSql, new[]
                        {
                            new SQLiteParameter("@orderUid", order.OrderUid)
                        });

                        //插入
                        result = transaction.ExecuteNonQuery(insertSql, new[]
                        {
                            new SQLiteParameter("@subjectUid", order.SubjectUid),
                            new SQLiteParameter("@cashierUId", SecurityContext.Cashier.UId),
                            new SQLiteParameter("@orderUid", order.OrderUid),
                            new SQLiteParameter("@orderSN", order.OrderSN),
                            new SQLiteParameter("@orderAmount", order.OrderAmount),
                            new SQLiteParameter("@refundTicketInfoList", JsonHelper.ToJson(order.RefundTicketInfoList)),
                            new SQLiteParameter("@paymemts", JsonHelper.ToJson(order.Paymemts)),
                            new SQLiteParameter("@createTime", DateTime.Now),
                            new SQLiteParameter("@remark", order.Remark),
                            new SQLiteParameter("@isSent", isSent),
                            new SQLiteParameter("@state", order.State),
                            new SQLiteParameter("@subSubjectUids", JsonHelper.ToJson(order.SubSubjectUids))
                        }) > 0;
                        // If the insert reports no row, the rollback also undoes the delete and
                        // leaves the previous version of the record in place.
                        if (!result)
                        {
                            transaction.Rollback();
                            return result;
                        }
                        else
                        {
                            transaction.Commit();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增挂账还款记录时出错", e);
            }
            return result;
        }

        /// <summary>
        /// 更新挂账还款记录，目前只能更新关联单据，备注和状态（完成，作废）
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        public bool Update(ChargeOrder order)
        {
            // Null counts as success with nothing written, as in Save.
            if (order == null) return true;

            bool result = false;
            // Only payments, remark and state change; amount, cashier, createTime, isSent and
            // refundUid stay as stored. Returns false when no row has this orderUid.
            string sql = "UPDATE chargeOrderHistory SET paymemts = @paymemts, remark=@remark, state=@state WHERE orderUid = @orderUid";
            var parameters = new[]
            {
                new SQLiteParameter("@paymemts", JsonHelper.ToJson(order.Paymemts)),
                new SQLiteParameter("@remark", order.Remark), 
                new SQLiteParameter("@state",order.State), 
                new SQLiteParameter("@orderUid", order.OrderUid)
            };
            try
            {
                using (var conn = DBConnectionFactory.Create(Databases.DBSecondary))
                {
                    result = conn.ExecuteNonQuery(sql, parameters) > 0;
                }

            }
            catch (SQLiteException e)
            {
                LoggerFactory.GetLogger().ErrorAsync("更新挂账还款记录失败", e);
            }
            return result;
        }

        /// <summary>
        /// 获取挂账主体信息
        /// </summary>
        /// <returns></returns>
        public DebtUser GetDebtUser()
        {
            DebtUser debtUser = new DebtUser();
            string sql = "SELECT * FROM DebtUser";
            try
            {
                DataTable dataTable;
                using (var conn = DBConnectionFactory.Create(Databases.DBSecondary))
                {
                    dataTable = conn.GetDataTable(sql);
                }
                // An empty DebtUser table gives null from FirstOrDefault, while a caught failure
                // returns the blank DebtUser created above, so the two cases look different to
                // callers.
                debtUser = dataTable.ToObjects<DebtUser>().FirstOrDefault();
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取挂账主体信息失败", e);
            }

            return debtUser;
        }

        /// <summary>
        /// 是否已账期(日、月)提醒
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool CheckNotice(int type = 0)
        {
            bool result = false;

            // Type 0 looks back to midnight today and type 1 to midnight on the first of this
            // month. Any other type also uses midnight today but still filters noticeType by its
            // own value.
            string dateTimeStr = DateTime.Now.ToString("yyyy-MM-dd 00:00");
            if (type == 1)
            {
                dateTimeStr = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1).ToString("yyyy-MM-dd 00:00");
            } 
            // The cut-off is passed as text and the test is strictly later, so a notice stored
            // exactly at the cut-off does not count. Example: type 1 checked on the 20th is true
            // if any type-1 notice was stored after 00:00 on the 1st.
            string sql = "SELECT * FROM ChargeOrderNoticeHistory WHERE noticeType = @type AND noticeTime > @noticeTime";
            try
            {
                DataTable dataTable;
                using (var conn = DBConnectionFactory.Create(Databases.DBSecondary))
                {
                    dataTable = conn.GetDataTable(sql, new[]
                    {
                            new SQLiteParameter("@type", type),
                            new SQLiteParameter("@noticeTime", dateTimeStr),
                    });
                }
                // Any matching row means the reminder for this period has already been given.
                result = dataTable.Rows.Count > 0;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取是否已账期提醒失败", e);
            }

            return result;
        }


        /// <summary>
        /// 新增账期提醒记录
        /// </summary>
        /// <param name="chargeOrderNoticeHistory"></param>
        /// <returns></returns>
        public bool AddChargeOrderNoticeHistory(ChargeOrderNoticeHistory chargeOrderNoticeHistory)
        {
            // Null counts as success with nothing written.
            if (chargeOrderNoticeHistory == null) return true;

          

            bool result = false;

            string insertSql = @"INSERT INTO chargeOrderNoticeHistory (noticeTime, noticeType) 
                        VALUES (@noticeTime, @noticeType)";
            try
            {
                // Each call adds a new row and keeps any earlier ones, and CheckNotice needs only
                // one row in the period to report true.
                using (var conn = DBConnectionFactory.Create(Databases.DBSecondary))
                {
                    //插入
                    result = conn.ExecuteNonQuery(insertSql, new[]
                    {
                            new SQLiteParameter("@noticeTime", chargeOrderNoticeHistory.NoticeTime),
                            new SQLiteParameter("@noticeType", chargeOrderNoticeHistory.NoticeType)
                    }) > 0;
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增账期提醒记录时出错", e);
            }
            return result;
        }
    }
}
