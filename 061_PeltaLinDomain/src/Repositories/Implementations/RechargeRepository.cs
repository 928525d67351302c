/*
 * Reads and writes cashier recharge records, plus the gift items and customer categories attached
 * to recharge rules, in SQLite. It uses two connection sources: DBConnectionFactory.Create for the
 * deletes and the cashier query, and DBThreadConnection.GetThreadConnection for the rule lookups,
 * the insert and the update. Error handling differs by method. The deletes and the cashier query
 * log and rethrow, the rule lookups have no catch, and AddRecharge and ModifyRecharge log and
 * return false.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.SqlBuilder;
using PeltaLin.Infrastructure.Data;
using System.Data;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Repositories.Implementations
{

    public class RechargeRepository : IRechargeRepository
	{

		/// <summary>
		/// Deletes this cashier's records created before midnight 30 days ago, using SQLite's
		/// 'now', which is UTC; the current day and the 30 days before it are kept. Returns false
		/// when no record was old enough.
		/// </summary>
		public bool DeleteByCashierId(long cashierId)
		{
			var bRet = false;

			var sqlDelete = "DELETE from recharge WHERE cashierUId = @cashierUId AND createtime < datetime('now', 'start of day', '-30 day')";
			try
			{
				using (var conn = DBConnectionFactory.Create())
				{

					bRet = conn.ExecuteNonQuery(sqlDelete, new SQLiteParameter("@cashierUId", cashierId)) > 0;

				}
			}
			catch (Exception ex)
			{
				LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
				throw ex;
			}
			return bRet;
		}

		public IEnumerable<Recharge> GetRechargeByCashierId(long cashierId, DateTime loginTime, DateTime logoutTime)
		{

			// Both bounds are inclusive and are passed as text at second precision, so a login at
			// 10:15:30.900 becomes "10:15:30". Rows with rechargeType 3 are left out.
			var sqlQuery = @"SELECT * FROM recharge WHERE cashierUId = @CashierId AND createtime >= @LoginTime AND createtime <= @LogoutTime AND rechargeType <> 3 ";
			var parameters = new[] {
				new SQLiteParameter("@CashierId",cashierId),
				new SQLiteParameter("@LoginTime",loginTime.ToString("yyyy-MM-dd HH:mm:ss")),
				new SQLiteParameter("@LogoutTime",logoutTime.ToString("yyyy-MM-dd HH:mm:ss"))
			};
			try
			{
				DataTable dt;
				using (var conn = DBConnectionFactory.Create())
				{
					dt = conn.GetDataTable(sqlQuery, parameters);
				}
				return dt.ToObjects<Recharge>();

			}
			catch (Exception ex)
			{
				LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
				throw ex;
			}

		}

		/// <summary>
		/// Returns every gift item for the rule, mapped by ChargeRuleGiftItem.Create. There is no
		/// try/catch, so a query error reaches the caller.
		/// </summary>
		public List<ChargeRuleGiftItem> GetByChargeRuleUid(long chargeRuleUid)
		{
			List<ChargeRuleGiftItem> models = new List<ChargeRuleGiftItem>();

			var getSql = @"SELECT * FROM chargeRuleGiftItem WHERE chargeRuleUid = @chargeRuleUid";
			DataTable dt;
			using (var conn = DBThreadConnection.GetThreadConnection(default(Databases), 1000))
			{
				dt = conn.GetDataTable(getSql, new SQLiteParameter("@chargeRuleUid", chargeRuleUid));

			}
			models = dt.ToObjects(row => ChargeRuleGiftItem.Create(row));
			return models;
		}
		/// <summary>
		/// Removes one record by id, whatever its age or cashier. Errors are logged and rethrown.
		/// </summary>
		public bool DeleteRechargeById(long id)
		{
			var bRet = false;

			var sqlDelete = "DELETE from recharge WHERE Id = @Id";
			try
			{
				using (var conn = DBConnectionFactory.Create())
				{

					bRet = conn.ExecuteNonQuery(sqlDelete, new SQLiteParameter("@Id", id)) > 0;

				}
			}
			catch (Exception ex)
			{
				LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
				throw ex;
			}
			return bRet;
		}

		/// <summary>
		/// Projects each row to its customerCategoryUid, with 0 as the default handed to GetValue.
		/// </summary>
		public List<long> GetCustomerCategoryByChargeRuleUid(long chargeRuleUid)
		{
			List<long> models = new List<long>();

			var getSql = @"SELECT * FROM chargeRuleCustomerCategory WHERE ruleUid = @chargeRuleUid";
			DataTable dt;
			using (var conn = DBThreadConnection.GetThreadConnection(default(Databases), 1000))
			{
				dt = conn.GetDataTable(getSql, new SQLiteParameter("@chargeRuleUid", chargeRuleUid));

			}
			models = dt.ToObjects(row => row.GetValue<long>("customerCategoryUid", 0L), true);
			return models;
		}
		public bool AddRecharge(Recharge recharge)
		{
			try
			{
				// Builds an insert-or-update with id as the conflict column. All thirteen columns
				// are written, including payMethodCode, ticketUid and refund.
				string sql = SqlStatements.InsertOrUpdate("recharge")
				 .Columns("id, cashierUId, customerUId,money,giftMoney,createtime,payMethod,payMethodCode,rechargeType,giftPoint,ticketUid,state,refund")
				 .Values("@id, @cashierUId, @customerUId,@money,@giftMoney, @createtime, @payMethod,@payMethodCode, @rechargeType, @giftPoint,@ticketUid,@state,@refund")
				 .Conflict(new string[] { "id" }).ToSql();

				SQLiteParameter[] parameters = {
				    new SQLiteParameter("@id", recharge.Id),
				    new SQLiteParameter("@cashierUId", recharge.CashierUId),
					new SQLiteParameter("@customerUId", recharge.CustomerUId),
					new SQLiteParameter("@money", recharge.Money),
					new SQLiteParameter("@giftMoney", recharge.GiftMoney),
					new SQLiteParameter("@createtime", recharge.Createtime),
					new SQLiteParameter("@payMethod", recharge.PayMethod),
					new SQLiteParameter("@payMethodCode", recharge.PayMethodCode),
					new SQLiteParameter("@rechargeType", recharge.RechargeType),
					new SQLiteParameter("@giftPoint", recharge.GiftPoint),
					new SQLiteParameter("@ticketUid", recharge.TicketUid),
					new SQLiteParameter("@state",recharge.state),
					new SQLiteParameter("@refund",recharge.refund),
				};
				using (var dbConn = DBThreadConnection.GetThreadConnection(default(Databases), 1000))
				{
					return dbConn.ExecuteNonQuery(sql, parameters) > 0;
				}
			}
			catch (Exception e)
			{
				LoggerFactory.GetLogger().ErrorFormatAsync("新增充值记录失败:{0}".Localize(), e.ToString());
			}
			return false;
		}
		public bool ModifyRecharge(Recharge recharge)
		{
			try
			{
				// Overwrites the row matching id. payMethodCode, ticketUid and refund are not in
				// the SET list, so they keep their stored values. Returns false when no row has
				// that id, as well as on a logged error.
				string sql = @"UPDATE recharge SET cashierUId = @cashierUId, customerUId = @customerUId, money = @money, giftMoney = @giftMoney, createtime = @createtime, payMethod = @payMethod, rechargeType = @rechargeType, giftPoint = @giftPoint, state = @state WHERE id = @id";
				SQLiteParameter[] parameters = {
				    new SQLiteParameter("@id", recharge.Id),
				    new SQLiteParameter("@cashierUId", recharge.CashierUId),
					new SQLiteParameter("@customerUId", recharge.CustomerUId),
					new SQLiteParameter("@money", recharge.Money),
					new SQLiteParameter("@giftMoney", recharge.GiftMoney),
					new SQLiteParameter("@createtime", recharge.Createtime),
					new SQLiteParameter("@payMethod", recharge.PayMethod),
					new SQLiteParameter("@rechargeType", recharge.RechargeType),
					new SQLiteParameter("@giftPoint", recharge.GiftPoint),
					new SQLiteParameter("@state",recharge.state),
				};
				using (var dbConn = DBThreadConnection.GetThreadConnection(default(Databases), 1000))
				{
					return dbConn.ExecuteNonQuery(sql, parameters) > 0;
				}
			}
			catch (Exception e)
			{
				LoggerFactory.GetLogger().ErrorFormatAsync("更新充值记录失败:{0}".Localize(), e.ToString());
			}
			return false;
		}
	}
}
