/*
 * A batching variant of the stock occupation writer, marked obsolete. Its public AddRange follows
 * the same steps as the client service: open a transaction, upsert occupation rows, delete the
 * order's details for the listed products, mark the details Normal, insert them through
 * BaseDataService.BatchAdd, then commit, or roll back with a message. Occupation rows go through a
 * private AddRange that builds multi-row REPLACE statements in chunks of 30. Its parameter names
 * carry a per-row index suffix so they don't collide within one command. Delete purges detail rows
 * up to a given date on the caller's connection. The helpers take a suffix that shapes both the
 * parameter names and, when empty, the column list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PeltaLin.Domain.Objects;
using PeltaLin.HostExtension.Common;
using PeltaLin.Persistence;
using System.Data.Common;
using System.Data;

namespace PeltaLin.HostExtension
{
    /// <summary>
    /// Any code that uses this class gets a compiler warning carrying this message.
    /// </summary>
    [Obsolete("poscomm库的库存表已不再使用")]
    public class ProductStockOccupationService : BaseDataService
    {
        /// <summary>
        /// 库存占用表，库存占用详细表
        /// </summary>
        /// <param name="orderSn"></param>
        /// <param name="userId"></param>
        /// <param name="productStockOccupations"></param>
        /// <param name="productStockOccupationDetailList"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public bool AddRange(string orderSn, int userId, IEnumerable<ProductStockOccupation> productStockOccupations, IEnumerable<ProductStockOccupationDetail> productStockOccupationDetailList, out string msg)
        {
            msg = "";
            string sql;
            ConnectionWrapper wrapper;
            using (wrapper = CreateHostConn(userId))
            {
                using (TransactionWrapper trans = wrapper.BeginTransaction())
                {
                    try
                    {
                        // 添加到库存表
                        if (productStockOccupations != null && productStockOccupations.Count() > 0)
                            AddRange(trans, productStockOccupations, CreateParametersForProductStockOccupation);

                        // Same replacement rule as the client service: only this order's details
                        // for the listed product uids are deleted before the new ones are
                        // inserted.
                        if (productStockOccupationDetailList != null && productStockOccupationDetailList.Count() > 0)
                        {
                            sql = "DELETE FROM productStockOccupationDetail WHERE userId=@userId AND orderSn=@orderSn AND productUid in (" + string.Join(",", productStockOccupationDetailList.Select(T => T.ProductUid)) + ")";
                            trans.ExecuteNonQuery(sql, new DbParameter[]{
                                CreateHostDbParameter("@userId", userId),CreateHostDbParameter("@orderSn",orderSn)
                            });
                            foreach (ProductStockOccupationDetail pod in productStockOccupationDetailList)
                            {
                                pod.State = ((short)ProductStockOccupationDetailState.Normal);
                            }
                            // BatchAdd gets the table name and the suffix-aware parameter factory,
                            // so the detail helper must keep its optional suffix argument to fit
                            // the delegate.
                            base.BatchAdd(trans, "productStockOccupationDetail", productStockOccupationDetailList, CreateParametersForProductStockOccupationDetail);
                        }

                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        msg = "新增库存占用失败，详细原因：" + ex.ToString();
                        LoggerFactory.GetLogger().Error(msg, ex);
                        trans.Rollback();
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Groups rows into chunks of 30 and sends each as one REPLACE with several VALUES tuples.
        /// A chunk is flushed when i reaches a multiple of 30 or the last item. For example, 65
        /// items flush at 30, 60 and 65, giving chunks of 30, 30 and 5. An empty list runs no
        /// statement and returns true.
        /// </summary>
        private bool AddRange(TransactionWrapper conn, IEnumerable<ProductStockOccupation> productStockList, CreateParameters<ProductStockOccupation> method)
        {
            Int32 count = productStockList.Count();
            Int32 i = 0;
            List<ProductStockOccupation> productStockListTemp = new List<ProductStockOccupation>();
            foreach (ProductStockOccupation p in productStockList)
            {
                ++i;
                productStockListTemp.Add(p);
                if (i == count || i % 30 == 0)//表示是本次获取数据的最后一笔，下次继续获取，需要重新创建临时集合对象
                {
                    string valuesSql = string.Empty;
                    var allParam = new List<DbParameter>();
                    // j restarts at 0 for each chunk, so every chunk reuses the names @userId0 to
                    // @userId29; this works because each chunk is a separate command.
                    int j = -1;//防止参数名重复,后缀使用
                    foreach (ProductStockOccupation pso in productStockListTemp)
                    {
                        j++;
                        string valuesTempSql = string.Empty;//先保存一条的数据
                        // With j = 2 the parameters are @userId2, @productUid2 and
                        // @occupiedQuantity2, so this row's tuple reads
                        // "(@userId2,@productUid2,@occupiedQuantity2)".
                        var param = method(pso, j.ToString());
                        //values 部分将参数添加到可执行体      
                        foreach (var parameter in param)
                        {
                            if (valuesTempSql.Any())
                            {
                                valuesTempSql += ",";
                            }
                            valuesTempSql += parameter.ParameterName;
                        }

                        allParam.AddRange(param);

                        //有多条数据
                        if (valuesSql.Any())
                        {
                            valuesSql += ", ";
                        }
                        // Tuples are joined with ", ", giving "(@userId0,...), (@userId1,...)" for
                        // a chunk of two.
                        valuesSql += "(" + valuesTempSql + ")";
                    }

                    //列
                    string columnsSql = string.Empty;
                    // The column list comes from the parameter names with an empty suffix and "@"
                    // removed, yielding userId,productUid,occupiedQuantity. The helper's parameter
                    // order therefore sets the column order, and its names must equal the column
                    // names.
                    foreach (var parameter in method(productStockListTemp[0], ""))
                    {
                        if (columnsSql.Any())
                        {
                            columnsSql += ",";
                        }
                        columnsSql += parameter.ParameterName.Replace("@", "");
                    }

                    //可执行主体
                    var executeSql = "REPLACE INTO productStockOccupation (" + columnsSql + ") VALUES " + valuesSql;

                    // A chunk that affects no rows makes the method return false at once. Chunks
                    // already run stay inside the caller's transaction.
                    if (conn.ExecuteNonQuery(executeSql, allParam.ToArray()) > 0)
                    {
                    }
                    else
                    {
                        return false;
                    }
                    // A fresh list starts the next chunk, so rows already sent are not repeated.
                    productStockListTemp = new List<ProductStockOccupation>();
                }
            }
            return true;
        }

        /// <summary>
        /// 删除业务员需要客户端低于某日期的库存占用
        /// </summary>
        /// <param name="conn"></param>
        /// <param name="dateTime"></param>
        public void Delete(ConnectionWrapper conn, DateTime dateTime)
        {
            // Deletes detail rows of every user with createDatetime on or before the given time,
            // with no userId filter. It runs on the given connection without a transaction.
            var cmd = "DELETE FROM productStockOccupationDetail WHERE createDatetime<=@dateTime ";

            conn.ExecuteNonQuery(cmd, new DbParameter[] { 
                CreateHostDbParameter("@dateTime", dateTime) 
            });
        }

        #region helpers

        /// <summary>
        /// The optional suffix lets this method serve as the CreateParameters delegate; an empty
        /// suffix gives the bare names used to build the column list.
        /// </summary>
        private DbParameter[] CreateParametersForProductStockOccupation(ProductStockOccupation data, string suff = "")
        {
            var pms = new List<DbParameter>();
            pms.Add(CreateHostDbParameter("@userId" + suff, data.UserId));
            pms.Add(CreateHostDbParameter("@productUid" + suff, data.productUid));
            pms.Add(CreateHostDbParameter("@occupiedQuantity" + suff, data.occupiedQuantity));
            return pms.ToArray();
        }

        private DbParameter[] CreateParametersForProductStockOccupationDetail(ProductStockOccupationDetail data, string suff = "")
        {
            var pms = new List<DbParameter>();
            pms.Add(CreateHostDbParameter("@uId" + suff, data.UId));
            pms.Add(CreateHostDbParameter("@userId" + suff, data.UserId));
            pms.Add(CreateHostDbParameter("@productUid" + suff, data.ProductUid));
            pms.Add(CreateHostDbParameter("@batchNO" + suff, data.BatchNO));
            pms.Add(CreateHostDbParameter("@operationType" + suff, data.OperationType));
            pms.Add(CreateHostDbParameter("@orderType" + suff, data.OrderType));
            pms.Add(CreateHostDbParameter("@orderSn" + suff, data.OrderSn));
            pms.Add(CreateHostDbParameter("@stockChangeNum" + suff, data.StockChangeNum));
            pms.Add(CreateHostDbParameter("@createDatetime" + suff, data.CreateDatetime));
            pms.Add(CreateHostDbParameter("@state" + suff, data.State));
            return pms.ToArray();
        }

        #endregion
    }
}
