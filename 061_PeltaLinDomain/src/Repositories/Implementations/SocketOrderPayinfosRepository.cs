/*
 * Inserts, reads and deletes payment records of orders in the SocketOrderPayinfos table of the
 * BASIC database, keyed by productOrderId. GetParams maps a model to the seventeen named
 * parameters used by both insert statements, so its names must match the placeholders in each. The
 * single-record and query methods open and dispose their own connection and log failures,
 * returning false or an empty list. The batch overload runs on a unit of work the caller supplies
 * and catches nothing, so any exception reaches the caller.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class SocketOrderPayinfosRepository : ISocketOrderPayinfosRepository
    {
        /// <summary>
        /// Returns true only when the insert affected at least one row; a null model returns false
        /// without opening a connection.
        /// </summary>
        public bool AddSocketOrderPayinfos(PeltaLin.Domain.Objects.SocketOrderPayinfos model)
        {
            bool result = false;
            if (model == null)
                return result;
            string sql = @"INSERT INTO SocketOrderPayinfos (id,userId, productOrderId, orderNo,dateTime,payMethodCode,payMethodName,payAmount,afterPayBalance,state,shoppingCardUid,cashCouponCodeTotalAmount,cashCouponCodeUnuseAmount,prePayCardUid,prePayCardUserId,customerPassProductUid,useCustomerPassProductTimes) VALUES (@id,@userId, @productOrderId, @orderNo,@dateTime,@payMethodCode,@payMethodName,@payAmount,@afterPayBalance,@state,@shoppingCardUid,@cashCouponCodeTotalAmount,@cashCouponCodeUnuseAmount,@prePayCardUid,@prePayCardUserId,@customerPassProductUid,@useCustomerPassProductTimes)";
            try
            {
                SQLiteParameter[] param = GetParams(model);
                using (var uow = DBConnectionFactory.Create(Databases.BASIC))
                {
                    result = (uow.ExecuteNonQuery(sql, param) > 0);
                }
            }
            catch (SQLiteException ex)
            {
                // Only SQLiteException is caught here, so other exception types reach the caller.
                LoggerFactory.GetLogger().ErrorAsync("新增网单购物卡使用记录失败：" + ex.ToString());
            }
            return result;
        }

        /// <summary>
        /// Replaces every stored record of productOrderId with the given set, using the caller's
        /// unit of work. The inserted rows take productOrderId from each item, not from this
        /// parameter.
        /// </summary>
        public void AddSocketOrderPayinfos(ISqliteUnitOfWork unitOfWork, IEnumerable<SocketOrderPayinfos> socketOrderPayinfos, long productOrderId)
        {
            // A null or empty set returns before the delete, so existing rows for the order stay
            // in place rather than being cleared.
            if (socketOrderPayinfos == null || socketOrderPayinfos.Count() == 0)
                return;
            string delSql = @"DELETE FROM SocketOrderPayinfos WHERE productOrderId = @productOrderId";
            string insertSql = @"INSERT INTO SocketOrderPayinfos (id,userId, productOrderId, orderNo,dateTime,payMethodCode,payMethodName,payAmount,afterPayBalance,state,shoppingCardUid,cashCouponCodeTotalAmount,cashCouponCodeUnuseAmount,prePayCardUid,prePayCardUserId,customerPassProductUid,useCustomerPassProductTimes) VALUES (@id,@userId, @productOrderId, @orderNo,@dateTime,@payMethodCode,@payMethodName,@payAmount,@afterPayBalance,@state,@shoppingCardUid,@cashCouponCodeTotalAmount,@cashCouponCodeUnuseAmount,@prePayCardUid,@prePayCardUserId,@customerPassProductUid,@useCustomerPassProductTimes)";
            // Deleting first means calling this twice for the same order leaves one copy of each
            // record instead of duplicates.
            unitOfWork.ExecuteCommand(delSql, new SQLiteParameter("@productOrderId", productOrderId));
            foreach (var item in socketOrderPayinfos)
            {
                unitOfWork.ExecuteCommand(insertSql, GetParams(item));
            }
        }
        /// <summary>
        /// Parameters bind by name, so their order in the array does not matter, but each name must
        /// match a placeholder in the insert statements.
        /// </summary>
        private SQLiteParameter[] GetParams(PeltaLin.Domain.Objects.SocketOrderPayinfos model)
        {
            var param = new SQLiteParameter[] {
                new SQLiteParameter("@id",model.id),
                new SQLiteParameter("@userId",model.userId),
                new SQLiteParameter("@productOrderId",model.productOrderId),
                new SQLiteParameter("@orderNo",model.orderNo),
                new SQLiteParameter("@dateTime",model.dateTime),
                new SQLiteParameter("@payMethodCode",model.payMethodCode),
                new SQLiteParameter("@payMethodName",model.payMethodName),
                new SQLiteParameter("@payAmount",model.payAmount),
                new SQLiteParameter("@afterPayBalance",model.afterPayBalance),
                new SQLiteParameter("@state",model.state),
                new SQLiteParameter("@shoppingCardUid",model.shoppingCardUid),
                new SQLiteParameter("@cashCouponCodeTotalAmount",model.cashCouponCodeTotalAmount),
                new SQLiteParameter("@cashCouponCodeUnuseAmount",model.cashCouponCodeUnuseAmount),
                new SQLiteParameter("@prePayCardUid",model.prePayCardUid),
                new SQLiteParameter("@prePayCardUserId",model.prePayCardUserId),
                new SQLiteParameter("@customerPassProductUid",model.customerPassProductUid),
                new SQLiteParameter("@useCustomerPassProductTimes",model.useCustomerPassProductTimes),
            };
            return param;
        }

        /// <summary>
        /// Returns an empty list both when no rows match and when the query fails.
        /// </summary>
        public List<PeltaLin.Domain.Objects.SocketOrderPayinfos> GetSocketOrderPayinfosList(long productOrderId)
        {
            List<PeltaLin.Domain.Objects.SocketOrderPayinfos> result = new List<PeltaLin.Domain.Objects.SocketOrderPayinfos>();

            string sql = @"SELECT * FROM SocketOrderPayinfos where productOrderId=@productOrderId ";
            SQLiteParameter[] queryParams = new SQLiteParameter[]
            {
                new SQLiteParameter("@productOrderId",productOrderId),
            };
            try
            {
                DataTable dt;
                using (var uow = DBConnectionFactory.Create(Databases.BASIC))
                {
                    dt = uow.GetDataTable(sql, queryParams);
                }
                // The DataTable is filled before the connection is disposed, so mapping can run
                // outside the using block.
                result = dt.ToObjects<PeltaLin.Domain.Objects.SocketOrderPayinfos>().ToList();


            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取SocketOrderPayinfos时出错：" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// True when at least one row was deleted; false covers both no matching rows and a logged
        /// error.
        /// </summary>
        public bool DelSocketOrderPayinfos(long productOrderId)
        {
            bool result = false;
            string sql = @"DELETE FROM SocketOrderPayinfos WHERE productOrderId = @productOrderId;";
            SQLiteParameter[] queryParams = new SQLiteParameter[]
            {
                new SQLiteParameter("@productOrderId",productOrderId),
            };
            try
            {
                using (var uow = DBConnectionFactory.Create(Databases.BASIC))
                {
                    result = (uow.ExecuteNonQuery(sql, queryParams) > 0);
                }
            }
            catch (Exception ex)
            {
                result = false;
                LoggerFactory.GetLogger().ErrorAsync("获取SocketOrderPayinfos时出错：" + ex.ToString());
            }

            return result;
        }

        /// <summary>
        /// The ticket uid is bound to the productOrderId parameter, so for the same number this
        /// returns the same rows as GetSocketOrderPayinfosList.
        /// </summary>
        public List<PeltaLin.Domain.Objects.SocketOrderPayinfos> GetSocketOrderPayinfosListByTicketUId(long ticketUId)
        {
            List<PeltaLin.Domain.Objects.SocketOrderPayinfos> result = new List<PeltaLin.Domain.Objects.SocketOrderPayinfos>();

            string sql = @"SELECT * FROM SocketOrderPayinfos where productOrderId=@productOrderId ";
            SQLiteParameter[] queryParams = new SQLiteParameter[]
            {
                new SQLiteParameter("@productOrderId",ticketUId),
            };
            try
            {
                DataTable dt;
                using (var uow = DBConnectionFactory.Create(Databases.BASIC))
                {
                    dt = uow.GetDataTable(sql, queryParams);
                }
                result = dt.ToObjects<PeltaLin.Domain.Objects.SocketOrderPayinfos>().ToList();


            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取SocketOrderPayinfos时出错：" + ex.ToString());
            }

            return result;
        }
    }
}
