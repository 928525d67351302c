/*
 * Writes a user's stock occupation and occupation detail rows to the host database. The public
 * AddRange that takes an order number opens a connection for the user and starts a transaction. It
 * upserts the occupation rows, then replaces the order's detail rows for the listed products. It
 * commits at the end; any exception rolls back and the call returns false with a message. The
 * overloads that take a TransactionWrapper, and Delete, run inside the caller's transaction and
 * never commit, so the caller decides the outcome. The helpers map entity properties to parameter
 * names that must match the placeholders in the SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.Persistence;
using System.Data.Common;
using System.Data;

//之所以不直接继续POS端原来的Service是考虑到该service在未来可能需要支持什么不一样的业务功能，保留POS端至少还可以通过继续原来的Service，
//参照着PosPal\MainProgram\PeltaLin.POS\DataAccess\ProductStockOccupationService.cs就行
namespace PeltaLin.HostExtension
{
    /// <summary>
    /// Relies on BaseDataService for CreateHostConn and CreateHostDbParameter.
    /// </summary>
    public class ProductStockOccupationClientService : BaseDataService
    {

        /// <summary>
        /// 新增库存占用及库存占用详细
        /// </summary>
        /// <param name="orderSn">订单号。这个参数本来可以不需要的，因为productStockOccupationDetailList里边的订单号应该都是相同的。
        /// 但是为了与POS端的相保持一致，于是这里暂时也加了一个参数</param>
        /// <param name="userId">调用这个方法业务员所属的userId，以便捡出来他所属的数据库的连接串</param>
        /// <param name="productStockOccupations">占用库存表的对象列表</param>
        /// <param name="productStockOccupationDetailList">占用库存详细表的对象列表</param>
        /// <param name="msg">操作失败时的相关错误消息</param>
        /// <returns>true or false</returns>
        public bool AddRange(string orderSn,int userId, IEnumerable<ProductStockOccupation> productStockOccupations,
            IEnumerable<ProductStockOccupationDetail> productStockOccupationDetailList, out string msg)
        {
            // msg stays empty on success and is only filled by the catch block.
            msg = "";
            string sql;
            ConnectionWrapper wrapper;
            // The using blocks dispose the transaction and connection on every exit, including the
            // early return false.
            using (wrapper = CreateHostConn(userId))
            {
                using (TransactionWrapper trans = wrapper.BeginTransaction())
                {
                    try
                    {
                        // 添加到库存表
                        if (productStockOccupations != null && productStockOccupations.Count() > 0)
                            AddRange(trans, productStockOccupations);

                        // Rows of this user and order for the listed products are deleted before
                        // insert, so calling again for the same order replaces those products'
                        // details instead of duplicating them. Rows of the order for other
                        // products remain. The product uids are joined into the IN list, so uids
                        // 11 and 12 give "productUid in (11,12)".
                        if (productStockOccupationDetailList != null && productStockOccupationDetailList.Count() > 0)
                        {
                            sql = "DELETE FROM productStockOccupationDetail WHERE userId=@userId AND orderSn=@orderSn AND productUid in (" + string.Join(",", productStockOccupationDetailList.Select(T => T.ProductUid)) + ")";
                            trans.ExecuteNonQuery(sql, new DbParameter[]{
                                CreateHostDbParameter("@userId", userId),CreateHostDbParameter("@orderSn",orderSn)
                            });
                            foreach (ProductStockOccupationDetail pod in productStockOccupationDetailList)
                            {
                                // Every detail is forced to the Normal state before insert,
                                // overwriting whatever the caller set; this changes the caller's
                                // objects.
                                pod.State = ((short)ProductStockOccupationDetailState.Normal);
                            }
                            AddRange(trans, productStockOccupationDetailList);
                        }

                        // Commit comes only after both writes, so a failure in either leaves
                        // neither in the database.
                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        // The message carries the full exception text, stack trace included, and
                        // is both logged and returned to the caller.
                        msg = "新增库存占用失败，详细原因：" + ex.ToString();
                        LoggerFactory.GetLogger().Error(msg, ex);
                        trans.Rollback();
                        return false;
                    }
                }
            }
            return true;
        }

        public void AddRange(TransactionWrapper transaction, IEnumerable<ProductStockOccupation> productStockList)
        {
            // REPLACE INTO overwrites an existing row that collides on the table's unique keys
            // instead of failing with a duplicate error.
            var sql = "REPLACE INTO productStockOccupation (userId, productUid, occupiedQuantity) VALUES (@userId, @productUid, @occupiedQuantity);";

            // One statement per item, all in the given transaction; a failing item throws and
            // leaves commit or rollback to the caller.
            foreach (var p in productStockList)
            {
                transaction.ExecuteNonQuery(sql, CreateParametersForProductStockOccupation(p));
            }
        }

        public void AddRange(TransactionWrapper transaction, IEnumerable<ProductStockOccupationDetail> stockOccupationDetails)
        {
            // A plain INSERT, so existing rows are not removed here; the order-level AddRange
            // deletes matching rows first.
            var sql = "INSERT INTO productStockOccupationDetail (uId, userId, productUid, batchNO, operationType, orderType, orderSn, stockChangeNum, createDatetime, state) " +
                "VALUES (@uId, @userId, @productUid, @batchNO, @operationType, @orderType, @orderSn, @stockChangeNum, @createDatetime, @state);";

            foreach (var p in stockOccupationDetails)
            {
                transaction.ExecuteNonQuery(sql, CreateParametersForProductStockOccupationDetail(p));
            }
        }

        public void Delete(TransactionWrapper tran, int userId, string orderSn)
        {
            // Removes every detail row of the order for this user, regardless of product, within
            // the caller's transaction.
            tran.ExecuteNonQuery("DELETE FROM productStockOccupationDetail WHERE userId=@userId AND orderSn=@orderSn", new DbParameter[]{
                 CreateHostDbParameter("@userId", userId),CreateHostDbParameter("@orderSn",orderSn)
            });
        }

        #region helpers

        /// <summary>
        /// Parameter names must match the placeholders in the REPLACE statement.
        /// </summary>
        DbParameter[] CreateParametersForProductStockOccupation(ProductStockOccupation productStockOccupation)
        {
            return new DbParameter[]
            {
                CreateHostDbParameter("@userId",productStockOccupation.UserId),
                CreateHostDbParameter("@productUid",productStockOccupation.productUid),
                CreateHostDbParameter("@occupiedQuantity",productStockOccupation.occupiedQuantity),
            };
        }

        DbParameter[] CreateParametersForProductStockOccupationDetail(ProductStockOccupationDetail productStockOccupationDetail)
        {
            return new DbParameter[]
            {
                CreateHostDbParameter("@uId",productStockOccupationDetail.UId),
                CreateHostDbParameter("@userId",productStockOccupationDetail.UserId),
                CreateHostDbParameter("@productUid",productStockOccupationDetail.ProductUid),
                CreateHostDbParameter("@batchNO",productStockOccupationDetail.BatchNO),
                CreateHostDbParameter("@operationType",productStockOccupationDetail.OperationType),
                CreateHostDbParameter("@orderType",productStockOccupationDetail.OrderType),
                CreateHostDbParameter("@orderSn",productStockOccupationDetail.OrderSn),
                CreateHostDbParameter("@stockChangeNum",productStockOccupationDetail.StockChangeNum),
                CreateHostDbParameter("@createDatetime",productStockOccupationDetail.CreateDatetime),
                CreateHostDbParameter("@state",productStockOccupationDetail.State),
            };
        }

        #endregion helpers
    }
}
