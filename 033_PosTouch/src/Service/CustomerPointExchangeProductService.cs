/*
 * 添加会员积分兑换商品SQL操作类
 * */
using System;
using PosTouch._Model;
using log4net;
using PosTouch.DAL;
using System.Data.SQLite;
using System.Collections.Generic;
using System.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Domain.Objects;

namespace PosTouch.Service
{
    /// <summary>
    /// Static methods over the customerPointExchangeProduct table. Each one builds parameterized
    /// SQL and runs it through DBHelper, or through a DBConnectionFactory connection for the full
    /// list. Every method except dbReader catches and logs its exceptions, so callers only ever see
    /// failure as false, null or an empty object.
    /// </summary>
    class CustomerPointExchangeProductService
    {
        #region 添加数据库API
        /// <summary>
        /// 添加会员积分兑换商品设置
        /// </summary>
        /// <param name="customerPointExchangeProduct"></param>
        /// <returns></returns>
        internal static bool AddCustomerPointExchangeProduct(CustomerPointExchangeProduct customerPointExchangeProduct)
        {
            //返回值
            bool isExcute = false;
            //SQL语句
            string sql = "INSERT INTO customerPointExchangeProduct (userId, productUid, pointExchangeOneProduct) VALUES (@userId, @productUid, @pointExchangeOneProduct)";
            // The parameters are built inside the try, so a null argument throws a
            // NullReferenceException here, which is logged and becomes a false result.
            try
            {
                //参数
                SQLiteParameter[] parameters = new SQLiteParameter[]
                    {
                        new SQLiteParameter("@userId", customerPointExchangeProduct.userId),
                        new SQLiteParameter("@productUid", customerPointExchangeProduct.productUid),
                        new SQLiteParameter("@pointExchangeOneProduct",customerPointExchangeProduct.pointExchangeOneProduct),

                    };
                //执行语句成功
                isExcute = DBHelper.ExecuteCommand(sql, parameters) > 0 ? true : false;
            }
            catch (Exception ex)
            {
                
                LoggerFactory.GetLogger().ErrorAsync("新增积分兑换商品失败：" + ex.ToString());
            }
            // True only when the insert reports at least one affected row; false covers both zero
            // rows and a logged exception.
            return isExcute;
            
        }

        /// <summary>
        /// 批量新增会员积分兑换商品
        /// </summary>
        /// <param name="customerPointExchangeProductList"></param>
        /// <returns></returns>
        internal static bool AddCustomerPointExchangeProductList(List<CustomerPointExchangeProduct> customerPointExchangeProductList)
        {
            //返回值
            bool isExcute = false;
            //SQL语句
            string addSql = "INSERT INTO customerPointExchangeProduct (userId, productUid, pointExchangeOneProduct)" +
                        "VALUES (@userId, @productUid, @pointExchangeOneProduct)";

            //SQL语句字典（key：商品uid，value：语句）
            Dictionary<long, string> mTSQLDic = new Dictionary<long, string>();


            // Keyed by productUid like mTSQLDic, so each key carries exactly one statement and one
            // parameter array for ExecTSQL.
            Dictionary<long, SQLiteParameter[]> parameterDic = new Dictionary<long, SQLiteParameter[]>();

            try
            {
                long productUid = 0;
                foreach (CustomerPointExchangeProduct cpep in customerPointExchangeProductList)
                {
                    productUid = cpep.productUid;
                    if (!mTSQLDic.ContainsKey(productUid))
                    {
                        mTSQLDic.Add(productUid, addSql);
                    }
                    
                    //参数
                    SQLiteParameter[] parameters = new SQLiteParameter[]
                    {
                        new SQLiteParameter("@userId", cpep.userId),
                        new SQLiteParameter("@productUid", productUid),
                        new SQLiteParameter("@pointExchangeOneProduct",cpep.pointExchangeOneProduct),
                    };
                    if (!parameterDic.ContainsKey(productUid))
                    {
                        parameterDic.Add(productUid, parameters);
                    }

                }
                // An empty list produces two empty dictionaries, and the result then rests
                // entirely on ExecTSQL.
                isExcute = DBHelper.ExecTSQL<long>(mTSQLDic, parameterDic);
            }
            catch (Exception ex)
            {
                // Any exception, including a null list reaching the foreach, ends here as false
                // after logging.
                isExcute = false;
                LoggerFactory.GetLogger().ErrorAsync("批量新增积分兑换商品失败：" + ex.ToString());
            }
            return isExcute;
        }
        #endregion

        #region 删除数据库API
        /// <summary>
        /// 通过商品Uid删除兑换商品
        /// </summary>
        /// <param name="productUid"></param>
        /// <returns></returns>
        internal static bool DeleteCustomerPointExchangeProductByUId(long productUid)
        {
            //返回值
            bool isExcute = false;
            //SQL语句
            string sql = "DELETE FROM CustomerPointExchangeProduct WHERE productUid = @productUid";
            //参数
            SQLiteParameter[] parameters = new SQLiteParameter[]
            {
                new SQLiteParameter("@productUid", productUid)
            };
            // Removes every row with this productUid. The result is true if at least one row went,
            // so false means either nothing matched or an error was logged.
            try
            {
                isExcute = DBHelper.ExecuteCommand(sql, parameters) > 0 ? true : false;
            }
            catch (Exception ex)
            {
                
                LoggerFactory.GetLogger().ErrorAsync("删除积分兑换商品失败：" + ex.ToString());
            }
            return isExcute;
            
        }
        #endregion

        #region 修改数据库API
        /// <summary>
        /// 修改会员积分兑换商品设置
        /// </summary>
        /// <param name="customerPointExchangeProduct"></param>
        /// <returns></returns>
        public static bool ModifyCustomerPointExchangeProduct(CustomerPointExchangeProduct customerPointExchangeProduct)
        {
            //返回值
            bool isExcute = false;
            //SQL语句
            string sql = "UPDATE CustomerPointExchangeProduct SET userId = @userId, pointExchangeOneProduct = @pointExchangeOneProduct WHERE productUid = @productUid";
            //参数
            SQLiteParameter[] parameters = new SQLiteParameter[]
            {
                new SQLiteParameter("@userId", customerPointExchangeProduct.userId),
                new SQLiteParameter("@productUid", customerPointExchangeProduct.productUid),
                new SQLiteParameter("@pointExchangeOneProduct",customerPointExchangeProduct.pointExchangeOneProduct),
            };
            // Rows are matched by productUid, which this update cannot change; userId and
            // pointExchangeOneProduct are overwritten on every matching row.
            try
            {
                isExcute = DBHelper.ExecuteCommand(sql, parameters) > 0 ? true : false;
            }
            catch (Exception ex)
            {
                
                LoggerFactory.GetLogger().ErrorAsync("修改积分兑换商品失败：" + ex.ToString());
            }
            return isExcute;
            
        }
        #endregion

        #region 查询数据库API
        /// <summary>
        /// 根据uid查询兑换商品
        /// </summary>
        /// <param name="uid">商品uid</param>
        /// <returns></returns>
        internal static CustomerPointExchangeProduct GetCustomerPointExchangeProductByUId(long uid)
        {
            CustomerPointExchangeProduct cpep = null;
            //SQL语句
            string sql = "SELECT * FROM CustomerPointExchangeProduct WHERE uid = @uid";
            //参数
            SQLiteParameter[] parameters = new SQLiteParameter[]
            {
                new SQLiteParameter("@uid",uid)
            };
            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(sql, parameters))
                {

                    // Only the first row is mapped. dbReader copies productUid,
                    // pointExchangeOneProduct and userId, so the uid used in the filter is not set
                    // on the result.
                    if (reader.Read())
                    {
                        cpep = dbReader(reader);
                    }
                    else
                    {
                        cpep = new CustomerPointExchangeProduct();
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据uid查询积分兑换商品失败：" + ex.ToString());
            }
            return cpep;
        }

        /// <summary>
        /// 根据productUid和pointExchangeOneProduct查询积分兑换商品
        /// </summary>
        /// <param name="productUId"></param>
        /// <returns></returns>
        internal static CustomerPointExchangeProduct GetCustomerPointExchangeProductByProductUId(long productUId, decimal customerPoint)
        {
            CustomerPointExchangeProduct cpep = null;
            // Matches a setting for the product whose point cost is at or below the customer's
            // points. For example, with customerPoint 100 a row costing 80 matches and one costing
            // 120 does not. With no ORDER BY, if several rows qualify, which one Read returns
            // first is left to SQLite.
            string sql = "SELECT * FROM CustomerPointExchangeProduct WHERE productUId = @productUId AND pointExchangeOneProduct "
                + "<= @pointExchangeOneProduct";
            SQLiteParameter[] pars = new SQLiteParameter[]
            {
                new SQLiteParameter("@productUId",productUId),
                new SQLiteParameter("@pointExchangeOneProduct",customerPoint)
            };
            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(sql, pars))
                {

                    if (reader.Read())
                    {
                        cpep = dbReader(reader);
                    }
                    else
                    {
                        // When no setting is affordable the caller gets a default object, not
                        // null, so it must inspect the fields to detect the miss.
                        cpep = new CustomerPointExchangeProduct();
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据商品uid查询积分兑换失败：" + ex.ToString());
            }
            return cpep;
        }

        /// <summary>
        /// 获取所有会员积分兑换商品设置
        /// </summary>
        /// <returns></returns>
        internal static IEnumerable<CustomerPointExchangeProduct> GetAllCustomerPointExchangeProduct()
        {
            IEnumerable<CustomerPointExchangeProduct> lstCustomerPointExchangeProduct = null;
            //SQL例句
            string sql = "SELECT * FROM CustomerPointExchangeProduct order by pointExchangeOneProduct";
            try
            {
                DataTable dt;
                // The connection is disposed once the DataTable is filled; the mapping below works
                // on the in-memory table only.
                using (var conn = DBConnectionFactory.Create(Databases.POSDB))
                {
                    dt = conn.GetDataTable(sql);
                }


                // The rows arrive sorted by pointExchangeOneProduct in ascending order. Each
                // column is read through GetValue with an explicit fallback, 0 or
                // default(decimal).
                lstCustomerPointExchangeProduct = dt.ToObjects<CustomerPointExchangeProduct>(row => new CustomerPointExchangeProduct
                {


                    productUid = row.GetValue<long>("productUid", 0),
                    pointExchangeOneProduct = row.GetValue<decimal>("pointExchangeOneProduct", default(decimal)),
                    userId = row.GetValue<long>("userId", 0)

                });
            }
            catch (Exception ex)
            {
                
                LoggerFactory.GetLogger().ErrorAsync("查询积分兑换失败：" + ex.ToString());
            }
            // Null only if the query or the mapping threw; a table with no rows does not reach the
            // catch.
            return lstCustomerPointExchangeProduct;
        }

        /// <summary>
        /// 查询是否设置了兑换商品
        /// </summary>
        /// <returns></returns>
        internal static bool IsExistsExchangeProduct()
        {
            bool isExists = false;
            //SQL语句
            string sql = "SELECT COUNT(1) FROM CustomerPointExchangeProduct";
            try
            {
                // COUNT(1) counts the whole table with no filter, so any single row makes this
                // true; an exception leaves it false.
                isExists = DBHelper.GetScalar(sql) > 0 ? true : false;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询是否设置了兑换商品：" + ex.ToString());
            }
            return isExists;
        }
        #endregion
        /// <summary>
        /// Shared row mapper for the single-row lookups. Each column is copied only when it is not
        /// DBNull, so a NULL leaves that property at its default value.
        /// </summary>
        private static CustomerPointExchangeProduct dbReader(DBThreadDataReader reader)
        {
            CustomerPointExchangeProduct cpep = new CustomerPointExchangeProduct();

            if (DBNull.Value != reader["productUid"])
            {
                cpep.productUid = Convert.ToInt64(reader["productUid"]);
            }
            if (DBNull.Value != reader["pointExchangeOneProduct"])
            {
                cpep.pointExchangeOneProduct = Convert.ToDecimal(reader["pointExchangeOneProduct"]);
            }
            if (DBNull.Value != reader["userId"])
            {
                cpep.userId = Convert.ToInt64(reader["userId"]);
            }


            return cpep;
        }
    }
}
