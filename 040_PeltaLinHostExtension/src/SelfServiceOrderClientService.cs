/*
 * Deletes self-service orders and their dependent rows by order number on the host database. The
 * first overload opens and disposes a host connection and hands it to the overload that takes an
 * executor. That overload runs the deletes in a fixed order: orders first, then item attributes
 * and items, then payment info.
 */
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Objects;
using PeltaLin.Persistence;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace PeltaLin.HostExtension
{
	public class SelfServiceOrderClientService : BaseDataService
	{
		/// <summary>
		/// 删除自助订单信息
		/// </summary>
		/// <param name="removeOrderNos">自助订单号</param>
		public bool RemoveByOrderNos(IEnumerable<string> removeOrderNos)
		{
			using (var conn = this.CreateHostConn())
			{
				return this.RemoveByOrderNos(conn, removeOrderNos);
			}
		}

		public bool RemoveByOrderNos(ISQLExecutor conn, IEnumerable<string> removeOrderNos)
		{
			// Null or empty input does nothing and reports success without touching the database.
			if (removeOrderNos == null || removeOrderNos.Count() == 0) return true;

			var orderNoList = removeOrderNos.ToList();
			// Builds one placeholder per order number; for example, ["A","B"] gives
			// "@orderNo0,@orderNo1". CreateOrderNoParameters uses the same index, so the names
			// match.
			var strs = orderNoList.Select((o, i) => "@orderNo" + i).ToArray();
			var orderNos = string.Join(",", strs);

			//对selfServiceOrder进行删除操作
			var sql = "DELETE FROM selfServiceOrder WHERE orderNo IN (" + orderNos + ")";
			conn.ExecuteNonQuery(sql, this.CreateOrderNoParameters(orderNoList));

			// 准备查询自助订单明细项Id：selfServiceOrderItem.id
			var sql2 = "SELECT id FROM selfServiceOrderItem WHERE orderNo IN (" + orderNos + ")";
			// Item ids must be read before the items are deleted, because attributes are linked by
			// item id rather than by order number.
			var itemIdDt = conn.GetDataTable(sql2, this.CreateOrderNoParameters(orderNoList));
			var itemIds = itemIdDt.ToObjects(row => row.GetValue<long>("id"));
			if (itemIds.Count > 0)
			{
				//对selfServiceOrderItemAttribute进行删除操作
				var strs2 = itemIds.Select(o => "'" + o.ToString() + "'").ToArray();
				var orderItemIds = string.Join(",", strs2);
				var sql3 = "DELETE FROM selfServiceOrderItemAttribute WHERE productOrderItemId IN (" + orderItemIds + ")";
				conn.ExecuteNonQuery(sql3);

				//对selfServiceOrderItem进行删除操作
				var sql4 = "DELETE FROM selfServiceOrderItem WHERE orderNo IN (" + orderNos + ")";
				conn.ExecuteNonQuery(sql4, this.CreateOrderNoParameters(orderNoList));
			}

			//对selfServiceOrderPayInfo进行删除操作
			var sql5 = "DELETE FROM selfServiceOrderPayInfo WHERE orderNo IN (" + orderNos + ")";
			conn.ExecuteNonQuery(sql5, this.CreateOrderNoParameters(orderNoList));

			// Reaching the end always returns true, whatever the statements affected.
			return true;
		}

		/// <summary>
		/// Builds a new parameter array on each call, so each statement gets its own parameter
		/// objects rather than sharing one array.
		/// </summary>
		private DbParameter[] CreateOrderNoParameters(IList<string> orderNos)
		{
			return orderNos.Select((o, i) => this.CreateHostDbParameter("@orderNo" + i, o)).ToArray();
		}

	}
}
