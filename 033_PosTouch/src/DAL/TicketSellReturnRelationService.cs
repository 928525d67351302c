/*
 * Links return tickets to the sale tickets they refund through the ticketSellReturnRelation table,
 * where ticketUId is the return ticket and sellTicketUId is the original sale. Besides adding a
 * link, it answers lookups in both directions and totals how much of each product has already been
 * returned against a sale. It also lists deposited quantities per ticket item and reads the sale's
 * peoples value for a return. Every method logs any exception and returns false, an empty
 * dictionary or 0, so callers cannot tell an error from no data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain.Objects;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.Log;

namespace PosTouch.DAL
{
    class TicketSellReturnRelationService
    {
        /// <summary>
        /// 添加退货回归关系
        /// </summary>
        /// <param name="ticketSellReturnRelation"></param>
        /// <returns></returns>
        internal static bool AddTicketSellReturnRelation(TicketSellReturnRelation ticketSellReturnRelation)
        {
            bool retValue = false;
            // isLocalDevice is stored with the link as given. Success means at least one row was
            // inserted; any exception, such as a constraint error, is logged and gives false.
            var sql = @"INSERT INTO ticketSellReturnRelation (ticketUId, sellTicketUId,isLocalDevice) VALUES (@ticketUId, @sellTicketUId,@isLocalDevice)";

            try
            {
                SQLiteParameter[] param = new SQLiteParameter[] {
                        new SQLiteParameter("@ticketUId", ticketSellReturnRelation.TicketUId),
                        new SQLiteParameter("@sellTicketUId", ticketSellReturnRelation.SellTicketUId), 
                      new SQLiteParameter("@isLocalDevice", ticketSellReturnRelation.IsLocalDevice)};
                retValue = DBHelper.ExecuteCommand(sql, param) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("添加退货回归关系时出错：" + ex.ToString());
            }

            return retValue;
        }

        /// <summary>
        /// 获取已退货数量
        /// </summary>
        /// <param name="ticketId"></param>
        /// <returns></returns>
        internal static Dictionary<long, decimal> GetRefundItemQuantity(long ticketId)
        {
            Dictionary<long, decimal> RefundItemQuantity = new Dictionary<long, decimal>();
            // Joins every return ticket linked to the sale with its items and sums quantity per
            // productUId. For example, returns of 1 and 2 units of product 7 give the entry 7 → 3.
            var sql = @"SELECT i.[productUId], sum(i.[quantity]) as quantity FROM ticketSellReturnRelation r INNER JOIN ticketItem i ON r.[ticketUId] = i.ticketUId WHERE r.[sellTicketUId] = @ticketUId GROUP BY i.[productUId]";
            try
            {
                System.Data.SQLite.SQLiteParameter[] param = new System.Data.SQLite.SQLiteParameter[] 
                { 
                    new System.Data.SQLite.SQLiteParameter("@ticketUId", ticketId)
                };
                using (var reader = DBHelper.GetReader(sql, param))
                {
                    long productUId = 0;
                    decimal quantity = 0;
                    while (reader.Read())
                    {
                        if (DBNull.Value != reader["productUId"])
                        {
                            productUId = Convert.ToInt64(reader["productUId"]);
                        }
                        if (DBNull.Value != reader["quantity"])
                        {
                            quantity = Convert.ToDecimal(reader["quantity"]);
                        }
                        RefundItemQuantity.Add(productUId, quantity);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询根据单据ID查询其关联退货商品数量时出错：" + ex.ToString());
            }

            return RefundItemQuantity;
        }

        /// <summary>
        /// 获取已寄存数量
        /// </summary>
        /// <param name="ticketUId"></param>
        /// <returns></returns>
        internal static Dictionary<long, decimal> GetDepositItemQuantity(long ticketUId)
        {
            Dictionary<long, decimal> DepositItemQuantity = new Dictionary<long, decimal>();
            // Only items of this ticket with a positive depositQuantity are read, with NULL
            // counted as 0.
            var sql = @"SELECT uId,productUId, depositQuantity FROM ticketItem WHERE ticketUId = @ticketUId AND IFNULL(depositQuantity, 0) > 0 ";
            try
            {
                System.Data.SQLite.SQLiteParameter[] param = new System.Data.SQLite.SQLiteParameter[] 
                { 
                    new System.Data.SQLite.SQLiteParameter("@ticketUId", ticketUId)
                };
                using (var reader = DBHelper.GetReader(sql, param))
                {
                    long productUId = 0;
                    decimal quantity = 0;
                    while (reader.Read())
                    {
                        if (DBNull.Value != reader["uId"])
                        {
                            // The key is the ticket item's own uId column, not productUId, so two
                            // items of the same product stay as separate entries.
                            productUId = Convert.ToInt64(reader["uId"]);
                        }
                        if (DBNull.Value != reader["depositQuantity"])
                        {
                            quantity = Convert.ToDecimal(reader["depositQuantity"]);
                        }
                        // If the same key comes back twice, ContainsKey keeps the first quantity
                        // instead of letting Add throw.
                        if (!DepositItemQuantity.ContainsKey(productUId))
                        {
                            DepositItemQuantity.Add(productUId, quantity);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询根据单据ID查询其关联寄存商品数量时出错：" + ex.ToString());
            }

            return DepositItemQuantity;
        }

        /// <summary>
        /// 通过TicketUid获取销售单的Uid
        /// </summary>
        /// <param name="ticketUId"></param>
        /// <returns></returns>
        internal static long GetSellTicketUidByTicketUId(long ticketUId)
        {
            long retValue = 0;
            // Returns the original sale for a return ticket. The value comes from
            // DBHelper.GetScalarX, and 0 is returned when an exception occurs.
            var sql = @"SELECT sellTicketUId FROM ticketSellReturnRelation WHERE ticketUId = @TicketUId";

            try
            {
                retValue = DBHelper.GetScalarX(sql, new SQLiteParameter[] { new SQLiteParameter("@TicketUId", ticketUId) });
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询退货单据关联的原单据时出错：" + ex.ToString());
            }
            return retValue;
        }

        /// <summary>
        /// 通过SellTicketUid获销售单关联退货单的Uid
        /// </summary>
        /// <param name="sellTicketUId"></param>
        /// <returns></returns>
        internal static long GetTicketUidBySellTicketUId(long sellTicketUId)
        {
            long retValue = 0;
            // The reverse lookup finds a return ticket linked to the given sale. If several
            // returns refer to the same sale, the query matches all of them but only one value
            // comes back.
            var sql = @"SELECT ticketUId FROM ticketSellReturnRelation WHERE sellTicketUId = @sellTicketUId";

            try
            {
                retValue = DBHelper.GetScalarX(sql, new SQLiteParameter[] { new SQLiteParameter("@sellTicketUId", sellTicketUId) });
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询退货单据关联的原单据时出错：" + ex.ToString());
            }
            return retValue;
        }

        /// <summary>
        /// 根据当前退款单的uid查询销售单的人数
        /// </summary>
        /// <param name="ticketUId"></param>
        /// <returns></returns>
        internal static int GetSellPeoplesByTicketUId(long ticketUId)
        {
            // Follows the relation from the return ticket to its sale and reads the sale ticket's
            // peoples column.
            string sql = "select A.peoples from ticket A inner join ticketSellReturnRelation B on A.uid=B.sellTicketUId where B.ticketUId=@TicketUId";
            try
            {
                return DBHelper.GetScalar(sql, -1, new SQLiteParameter[] { new SQLiteParameter("@TicketUId", ticketUId) });
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询退货单据关联的原单据时出错：" + ex.ToString());
            }
            // Reached only after an exception, so an error gives 0 peoples.
            return 0;
        }

    }
}
