/*
 * Persists SocketOrderPackage records in the SQLite table of that name: inserting one or many,
 * deleting by product order or by id, reading by order number, and setting a refund quantity. Most
 * methods open their own short-lived connection from DBConnectionFactory, log any failure through
 * LoggerFactory, and report it as false or an empty list instead of throwing.
 * AddSocketOrderPackages is the exception: it runs on a unit of work supplied by the caller, so it
 * shares the caller's commands and lets errors propagate. Both insert paths take their values from
 * GetParams, so the column list and the parameter names must stay in step.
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
    public class SocketOrderPackageRepository: ISocketOrderPackageRepository
    {
        //增加网单打包费商品
        public bool AddSocketOrderPackage(SocketOrderPackage socketOrderPackage)
        {
            bool ret = false;
            // A null package returns false without touching the database, the same result as a
            // failed insert.
            if (socketOrderPackage == null) return ret;

            string sql = "INSERT INTO SocketOrderPackage (id,userId, productOrderId, orderNo, productUid, productName, productQuantity,eShopSellPrice," +
                "productPrice,productTotalAmount,productTotalProfit,productDiscount,isCustomerDiscount,customerDiscount,customerPrice,promotionRuleUid,isCustomerPoint," +
                "discountTypes,packageUserId,packageUid,packageOptionName,state,refundQuantity,refundState,comment)" +
                " VALUES (@id,@userId, @productOrderId, @orderNo, @productUid, @productName, @productQuantity,@eShopSellPrice,@productPrice,@productTotalAmount," +
                "@productTotalProfit,@productDiscount,@isCustomerDiscount,@customerDiscount,@customerPrice,@promotionRuleUid,@isCustomerPoint,@discountTypes,@packageUserId,@packageUid,@packageOptionName,@state,@refundQuantity,@refundState,@comment)";

            // Only SQLiteException is caught here; any other exception escapes to the caller,
            // unlike the delete, read and update methods, which catch every Exception.
            try
            {
                SQLiteParameter[] param = GetParams(socketOrderPackage);

                using (DBThreadConnection dbConn = DBConnectionFactory.Create(Databases.Default))
                {
                    // Success means at least one row was affected; a single INSERT normally
                    // reports 1.
                    ret = dbConn.ExecuteNonQuery(sql, param) > 0;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增网单打包费商品失败：" + ex.ToString());
            }

            return ret;
        }


        public void AddSocketOrderPackages(ISqliteUnitOfWork unitOfWork, IEnumerable<SocketOrderPackage> socketOrderPackages, long productOrderId)
        {
            // A null or empty sequence returns before the delete runs, so an empty list leaves the
            // existing rows for that product order in place rather than clearing them.
            if (socketOrderPackages == null || socketOrderPackages.Count() == 0) return;

            string deletesql = "DELETE FROM SocketOrderPackage WHERE productOrderId = @productOrderId";
            string sql = "INSERT INTO SocketOrderPackage (id,userId, productOrderId, orderNo, productUid, productName, productQuantity,eShopSellPrice," +
                "productPrice,productTotalAmount,productTotalProfit,productDiscount,isCustomerDiscount,customerDiscount,customerPrice,promotionRuleUid,isCustomerPoint," +
                "discountTypes,packageUserId,packageUid,packageOptionName,state,refundQuantity,refundState,comment)" +
                " VALUES (@id,@userId, @productOrderId, @orderNo, @productUid, @productName, @productQuantity,@eShopSellPrice,@productPrice,@productTotalAmount," +
                "@productTotalProfit,@productDiscount,@isCustomerDiscount,@customerDiscount,@customerPrice,@promotionRuleUid,@isCustomerPoint,@discountTypes,@packageUserId,@packageUid,@packageOptionName,@state,@refundQuantity,@refundState,@comment)";

            // The delete uses the productOrderId argument, not the items' own productOrderId
            // values, so the argument decides which rows are replaced. Deleting first and then
            // inserting makes the call a full replacement, so running it twice with the same list
            // does not duplicate rows.
            unitOfWork.ExecuteCommand(deletesql, new SQLiteParameter("@productOrderId", productOrderId));
            foreach (var item in socketOrderPackages)
            {
                // Every item is inserted through the same unit of work with no try/catch, so a
                // failing insert surfaces to the caller, who controls whether the earlier delete
                // and inserts are kept.
                unitOfWork.ExecuteCommand(sql, GetParams(item));
            }
        }

        /// <summary>
        /// Builds the 25 named parameters used by both INSERT statements; each name must match a
        /// placeholder there, and a new column needs an entry here as well as in both SQL strings.
        /// </summary>
        private SQLiteParameter[] GetParams(SocketOrderPackage socketOrderPackage)
        {
            return new SQLiteParameter[]{
                new SQLiteParameter("@id",socketOrderPackage.id),
                new SQLiteParameter("@userId",socketOrderPackage.userId),
                new SQLiteParameter("@productOrderId",socketOrderPackage.productOrderId),
                new SQLiteParameter("@orderNo",socketOrderPackage.orderNo),
                new SQLiteParameter("@productUid",socketOrderPackage.productUid),
                new SQLiteParameter("@productName",socketOrderPackage.productName),
                new SQLiteParameter("@productQuantity",socketOrderPackage.productQuantity),
                new SQLiteParameter("@eShopSellPrice",socketOrderPackage.eShopSellPrice),
                new SQLiteParameter("@productPrice",socketOrderPackage.productPrice),
                new SQLiteParameter("@productTotalAmount",socketOrderPackage.productTotalAmount),
                new SQLiteParameter("@productTotalProfit",socketOrderPackage.productTotalProfit),
                new SQLiteParameter("@productDiscount",socketOrderPackage.productDiscount),
                new SQLiteParameter("@isCustomerDiscount",socketOrderPackage.isCustomerDiscount),
                new SQLiteParameter("@customerDiscount",socketOrderPackage.customerDiscount),
                new SQLiteParameter("@customerPrice",socketOrderPackage.customerPrice),
                new SQLiteParameter("@promotionRuleUid",socketOrderPackage.promotionRuleUid),
                new SQLiteParameter("@isCustomerPoint",socketOrderPackage.isCustomerPoint),
                new SQLiteParameter("@discountTypes",socketOrderPackage.discountTypes),
                new SQLiteParameter("@packageUserId",socketOrderPackage.packageUserId),
                new SQLiteParameter("@packageUid",socketOrderPackage.packageUid),
                new SQLiteParameter("@packageOptionName",socketOrderPackage.packageOptionName),
                new SQLiteParameter("@state",socketOrderPackage.state),
                new SQLiteParameter("@refundQuantity",socketOrderPackage.refundQuantity),
                new SQLiteParameter("@refundState",socketOrderPackage.refundState),
                new SQLiteParameter("@comment",socketOrderPackage.comment)
            };
        }

        //删除网单打包费商品
        public bool DelSocketOrderPackages(long productOrderId)
        {
            // Stays false when the delete fails and also when no rows matched, so callers cannot
            // tell "nothing to delete" from an error by the return value alone.
            bool ret = false;

            string sql = "DELETE FROM SocketOrderPackage WHERE productOrderId = @productOrderId;";

            SQLiteParameter[] param = new SQLiteParameter[]{
                  new SQLiteParameter("@productOrderId", productOrderId)
                };

            try
            {
                using (DBThreadConnection dbConn = DBConnectionFactory.Create(Databases.Default))
                {
                    // Removes every package row for the product order in one statement; success
                    // means at least one row went.
                    ret = dbConn.ExecuteNonQuery(sql, param) > 0;
                }
            }
            catch (Exception ex)
            {
                ret = false;
                LoggerFactory.GetLogger().ErrorAsync("删除SocketOrderPackages时出错：" + ex.ToString());
            }

            return ret;
        }

        //删除网单打包费商品
        public bool DelSocketOrderPackageById(long id)
        {
            bool ret = false;

            // Deletes a single row by its id; false when that id does not exist.
            string sql = "DELETE FROM SocketOrderPackage WHERE id = @id;";

            SQLiteParameter[] param = new SQLiteParameter[]{
                  new SQLiteParameter("@id", id)
                };

            try
            {
                using (DBThreadConnection dbConn = DBConnectionFactory.Create(Databases.Default))
                {
                    ret = dbConn.ExecuteNonQuery(sql, param) > 0;
                }
            }
            catch (Exception ex)
            {
                ret = false;
                LoggerFactory.GetLogger().ErrorAsync("根据id删除SocketOrderPackage时出错：" + ex.ToString());
            }

            return ret;
        }

        //获取网单打包费商品
        public IEnumerable<SocketOrderPackage> GetSocketOrderPackageList(string orderNo)
        {
            List<SocketOrderPackage> ret = new List<SocketOrderPackage>();

            // A null or empty order number yields an empty list without a query.
            if (string.IsNullOrEmpty(orderNo)) return ret;

            // SQLite matches table names without regard to case, so this lowercase name reads the
            // same table the other methods write.
            string sql = "SELECT * FROM socketOrderPackage where orderNo=@orderNo ";
            SQLiteParameter[] param = new SQLiteParameter[]{
                  new SQLiteParameter("@orderNo", orderNo)
                };
            try
            {
                DataTable dt;
                // The DataTable is fully filled before the using block ends, so the rows are
                // mapped to objects after the connection has been disposed.
                using (DBThreadConnection dbConn = DBConnectionFactory.Create(Databases.Default))
                {
                    dt = dbConn.GetDataTable(sql, param);
                }

                // Each row is turned into a SocketOrderPackage through CreateSocketOrderItem; if
                // mapping throws, the catch below returns the empty list created at the start.
                ret = dt.ToObjects(row => SocketOrderPackage.CreateSocketOrderItem(row), true).ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据orderNo获取socketOrderPackages时出错：" + ex.ToString());
            }

            return ret;
        }

        //更新网单打包费商品退货数量
        public bool UpdateSocketOrderPackageRefundQuantity(long id, decimal refundQuantity)
        {
            bool ret = false;

            // Writes refundQuantity as an absolute value rather than adding to it; for example,
            // refunding 2 more after an earlier 1 requires passing 3.
            string sql = "UPDATE SocketOrderPackage SET refundQuantity = @refundQuantity WHERE id = @id;";

            SQLiteParameter[] param = new SQLiteParameter[]{
                  new SQLiteParameter("@refundQuantity", refundQuantity),
                  new SQLiteParameter("@id", id)
                };

            try
            {
                using (DBThreadConnection dbConn = DBConnectionFactory.Create(Databases.Default))
                {
                    // Returns true only when a row with this id exists and was updated.
                    ret = dbConn.ExecuteNonQuery(sql, param) > 0;
                }
            }
            catch (Exception ex)
            {
                ret = false;
                LoggerFactory.GetLogger().ErrorAsync("更新SocketOrderPackage退货数量失败：" + ex.ToString());
            }

            return ret;
        }
    }
}
