/*
 * Writes and reads bank-card payment results in the SQLite table unionPayResult. The two Add
 * overloads each store one row: one from a UnionPayResult, the other from a PayDeviceResult. The
 * PayDeviceResult overload uses REPLACE INTO and also writes TicketPaymentUid, merchantTradeNumber
 * and invoiceNumber. All three lookups return only rows for one orderUId whose retCode is '00'.
 * GetPayDeviceResults maps rows from a DataTable through PayDeviceResult.Create, while the two
 * GetUnionPaySuccess methods read rows one at a time from a DBThreadDataReader on the thread
 * connection and map them with the private Reader method. The Add methods and GetPayDeviceResults
 * log errors and return false or an empty array; DeleteOverdue and the reader-based lookups log
 * the error and then rethrow it.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.POSExternalDeviceServiceFramework.PayDevices;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace PeltaLin.Domain.Repositories.Implementations
{
    /// <summary>
    /// 银联返回结果Repository
    /// </summary>
    public class UnionPayResultRepository : IUnionPayResultRepository
    {
        /// <summary>
        /// Add方法
        /// 新增银联返回结果
        /// </summary>
        public bool Add(UnionPayResult unionPayResult)
        {
            // The success path returns from inside the using block, so this false value is
            // returned only after a caught exception.
            bool isSuccess = false;
            // The 20 columns and the 20 placeholders must stay in the same order, and each
            // placeholder needs a matching SQLiteParameter below. This overload leaves
            // TicketPaymentUid, merchantTradeNumber and invoiceNumber unset on the new row.
            const string sql = @"INSERT INTO unionPayResult (retCode,bankNO,bankCard,certificateNumber,amount,message,merchantNumber,terminalNumber,batchNumber,tradingDate,tradingTime,tradingRefNumber,authorizationNumber,settlementDate,lrc,createDate,orderUId,currency,paymentMode,transTicketNo)" +
                @"VALUES (@retCode,@bankNO,@bankCard,@certificateNumber,@amount,@message,@merchantNumber,@terminalNumber,@batchNumber,@tradingDate,@tradingTime,@tradingRefNumber,@authorizationNumber,@settlementDate,@lrc,@createDate,@orderUId,@currency,@paymentMode,@transTicketNo)";

            try
            {
                // Every name here must match a placeholder in sql; adding a column means adding it
                // to the column list, the VALUES list and this array.
                var parameters = new[]
                {
                    new SQLiteParameter("@retCode", unionPayResult.RetCode),
                    new SQLiteParameter("@bankNO", unionPayResult.BankNO),
                    new SQLiteParameter("@bankCard", unionPayResult.BankCard),
                    new SQLiteParameter("@certificateNumber", unionPayResult.CertificateNumber),
                    new SQLiteParameter("@amount", unionPayResult.Amount),
                    new SQLiteParameter("@message", unionPayResult.Message),
                    new SQLiteParameter("@merchantNumber", unionPayResult.MerchantNumber),
                    new SQLiteParameter("@terminalNumber", unionPayResult.TerminalNumber),
                    new SQLiteParameter("@batchNumber", unionPayResult.BatchNumber),
                    new SQLiteParameter("@tradingDate", unionPayResult.TradingDate),
                    new SQLiteParameter("@tradingTime", unionPayResult.TradingTime),
                    new SQLiteParameter("@tradingRefNumber", unionPayResult.TradingRefNumber),
                    new SQLiteParameter("@authorizationNumber", unionPayResult.AuthorizationNumber),
                    new SQLiteParameter("@settlementDate", unionPayResult.SettlementDate),
                    new SQLiteParameter("@lrc", unionPayResult.Lrc),
                    new SQLiteParameter("@createDate", unionPayResult.CreateDate),
                    new SQLiteParameter("@orderUId", unionPayResult.OrderUId),
                    new SQLiteParameter("@currency", unionPayResult.Currency),
                    new SQLiteParameter("@paymentMode", unionPayResult.PaymentMode),
                    new SQLiteParameter("@transTicketNo", unionPayResult.TransTicketNo),
                };
                using (DBThreadConnection connection = DBConnectionFactory.Create())
                {
                    // True when at least one row was written.
                    return connection.ExecuteNonQuery(sql, parameters) > 0;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not its stack trace; the method then
                // returns false.
                LoggerFactory.GetLogger().ErrorAsync(ex.Message);
            }

            return isSuccess;
        }

        public bool Add(PayDeviceResult payDeviceResult)
        {
            bool isSuccess = false;
            // REPLACE INTO is SQLite's INSERT OR REPLACE: if the new row breaks a UNIQUE or
            // primary-key constraint on the table, the existing row is deleted and this one is
            // inserted in its place. The statement has 23 columns, including the three that the
            // other overload does not write.
            const string sql = @"replace INTO unionPayResult (retCode,bankNO,bankCard,certificateNumber,amount,message,merchantNumber,terminalNumber,batchNumber,tradingDate,tradingTime,tradingRefNumber,authorizationNumber,settlementDate,lrc,createDate,orderUId,TicketPaymentUid,merchantTradeNumber,invoiceNumber,currency,paymentMode,transTicketNo)" +
                @"VALUES (@retCode,@bankNO,@bankCard,@certificateNumber,@amount,@message,@merchantNumber,@terminalNumber,@batchNumber,@tradingDate,@tradingTime,@tradingRefNumber,@authorizationNumber,@settlementDate,@lrc,@createDate,@orderUId,@TicketPaymentUid,@merchantTradeNumber,@invoiceNumber,@currency,@paymentMode,@transTicketNo)";

            try
            {
                var parameters = new[]
                {
                    new SQLiteParameter("@retCode", payDeviceResult.RetCode),
                    new SQLiteParameter("@bankNO", payDeviceResult.BankNO),
                    new SQLiteParameter("@bankCard", payDeviceResult.BankCard),
                    new SQLiteParameter("@certificateNumber", payDeviceResult.CertificateNumber),
                    new SQLiteParameter("@amount", payDeviceResult.Amount),
                    new SQLiteParameter("@message", payDeviceResult.Message),
                    new SQLiteParameter("@merchantNumber", payDeviceResult.MerchantNumber),
                    new SQLiteParameter("@terminalNumber", payDeviceResult.TerminalNumber),
                    new SQLiteParameter("@batchNumber", payDeviceResult.BatchNumber),
                    new SQLiteParameter("@tradingDate", payDeviceResult.TradingDate),
                    new SQLiteParameter("@tradingTime", payDeviceResult.TradingTime),
                    new SQLiteParameter("@tradingRefNumber", payDeviceResult.TradingRefNumber),
                    new SQLiteParameter("@authorizationNumber", payDeviceResult.AuthorizationNumber),
                    new SQLiteParameter("@settlementDate", payDeviceResult.SettlementDate),
                    new SQLiteParameter("@lrc", payDeviceResult.Lrc),
                    new SQLiteParameter("@createDate", payDeviceResult.CreateDate),
                    new SQLiteParameter("@orderUId", payDeviceResult.OrderUId),
                    new SQLiteParameter("@TicketPaymentUid", payDeviceResult.TicketPaymentUid),
                    new SQLiteParameter("@merchantTradeNumber", payDeviceResult.MerchantTradeNumber),
                    new SQLiteParameter("@invoiceNumber", payDeviceResult.InvoiceNumber),
                    new SQLiteParameter("@currency", payDeviceResult.Currency),
                    new SQLiteParameter("@paymentMode", payDeviceResult.PaymentMode),
                    new SQLiteParameter("@transTicketNo", payDeviceResult.TransTicketNo),
                };
                using (DBThreadConnection connection = DBConnectionFactory.Create())
                {
                    return connection.ExecuteNonQuery(sql, parameters) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.Message);
            }

            return isSuccess;
        }


        /// <summary>
        /// Returns only successful ('00') payments for the order. Here orderUId is bound as a long,
        /// while the reader-based lookups bind it as a string.
        /// </summary>
        public IEnumerable<PayDeviceResult> GetPayDeviceResults(long orderUId)
        {
            var unionPayResult = new UnionPayResult();
            var sql = @"SELECT * FROM unionPayResult WHERE orderUId = @OrderUId AND retCode='00'";
            try
            {
                System.Data.DataTable dt;
                using (DBThreadConnection connection = DBConnectionFactory.Create())
                {
                    dt = connection.GetDataTable(sql, new SQLiteParameter("@OrderUId", orderUId));
                }
                // Each row is built through PayDeviceResult.Create rather than a property-name
                // mapping.
                return dt.ToObjects<PayDeviceResult>(row=>PayDeviceResult.Create(row));
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据单号获取银联付款记录时出错：" + ex.Message);
                // An empty array on error means callers cannot tell a failed query from an order
                // with no successful bank payments.
                return new PayDeviceResult[0];
            }
        }

        /// <summary>
        /// 用于删除一周前银联付款记录
        /// </summary>
        public bool DeleteOverdue()
        {
            bool isSuccess = false;
            var sql = @"DELETE FROM unionPayResult WHERE createDate < @CreateDate";

            // The cutoff is exactly seven days before the current local time. For example, if this
            // runs at noon, every row whose createDate is earlier than noon seven days ago is
            // deleted.
            var overDay = DateTime.Now.AddDays(-7);
            var parameters = new[]
            {
                new SQLiteParameter("@CreateDate", overDay)
            };

            try
            {
                using (DBThreadConnection connection = DBConnectionFactory.Create())
                {
                    // False here only means no row was old enough to delete; it does not signal a
                    // failure.
                    return connection.ExecuteNonQuery(sql, parameters) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("删除一周前的银联付款记录时出错：" + ex.Message);
                // Unlike Add, this logs and then rethrows, so a database error reaches the caller.
                throw ex;
            }
        }

        /// <summary>
        /// 通过单号获取一条成功记录
        /// </summary>
        /// <param name="orderUId">单号</param>
        /// <returns>银联付款记录</returns>
        public UnionPayResult GetUnionPaySuccessResultByOrderId(string orderUId)
        {
            // If no successful row matches, this empty object is returned instead of null.
            var unionPayResult = new UnionPayResult();
            var sql = @"SELECT * FROM unionPayResult WHERE orderUId = @OrderUId AND retCode='00'";
            try
            {
                var parameters = new[]
                {
                    new SQLiteParameter("@OrderUId", orderUId)
                };

                // Uses the thread connection, whereas the Add methods get theirs from
                // DBConnectionFactory.Create.
                using (DBThreadConnection connection = DBThreadConnection.GetThreadConnection())
                {
                    using (var reader = connection.ExecuteReader(sql, parameters))
                    {
                        // Only the first matching row is read. With no ORDER BY, which row comes
                        // first when there are several depends on SQLite.
                        if (reader.Read())
                        {
                            // Reader reads the current row, so it is called only after Read has
                            // returned true.
                            unionPayResult = Reader(reader);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据单号获取银联付款记录时出错：" + ex.Message);
                throw ex;
            }

            return unionPayResult;
        }
        /// <summary>
        /// 通过单号获取记录集合
        /// </summary>
        /// <param name="orderUId">单号</param>
        /// <returns>银联付款记录集合</returns>
        public IEnumerable<UnionPayResult> GetUnionPaySuccessResultsByOrderId(string orderUId)
        {
            // An order with no successful rows yields this empty list, not null.
            var unionPayResultResult = new List<UnionPayResult>();
            var sql = @"SELECT * FROM unionPayResult WHERE orderUId = @OrderUId AND retCode='00'";
            try
            {
                var parameters = new[]
                {
                    new SQLiteParameter("@OrderUId", orderUId)
                };

                using (DBThreadConnection connection = DBThreadConnection.GetThreadConnection())
                {
                    using (var reader = connection.ExecuteReader(sql, parameters))
                    {
                        // Reader is called once per row; the reader and the connection are
                        // disposed after the loop ends.
                        while (reader.Read())
                        {
                            unionPayResultResult.Add(Reader(reader));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据单号获取银联付款记录时出错：" + ex.Message);
                throw ex;
            }

            return unionPayResultResult;
        }
        #region 私有函数Reader
        /// <summary>
        /// 从DBThreadDataReader提取相关值
        /// </summary>
        /// <param name="reader">DBThreadDataReader</param>
        /// <returns>银联返回结果</returns>
        private UnionPayResult Reader(DBThreadDataReader reader)
        {
            var unionPayResult = new UnionPayResult();
            if (DBNull.Value != reader["retCode"])
                unionPayResult.RetCode = Convert.ToString(reader["retCode"]);
            if (DBNull.Value != reader["bankNO"])
                unionPayResult.BankNO = Convert.ToString(reader["bankNO"]);
            if (DBNull.Value != reader["bankCard"])
                unionPayResult.BankCard = Convert.ToString(reader["bankCard"]);
            if (DBNull.Value != reader["certificateNumber"])
                unionPayResult.CertificateNumber = Convert.ToString(reader["certificateNumber"]);
            if (DBNull.Value != reader["amount"])
                unionPayResult.Amount = Convert.ToString(reader["amount"]);
            if (DBNull.Value != reader["message"])
                unionPayResult.Message = Convert.ToString(reader["message"]);
            if (DBNull.Value != reader["merchantNumber"])
                unionPayResult.MerchantNumber = Convert.ToString(reader["merchantNumber"]);
            if (DBNull.Value != reader["terminalNumber"])
                unionPayResult.TerminalNumber = Convert.ToString(reader["terminalNumber"]);
            if (DBNull.Value != reader["batchNumber"])
                unionPayResult.BatchNumber = Convert.ToString(reader["batchNumber"]);
            if (DBNull.Value != reader["terminalNumber"])
                unionPayResult.TerminalNumber = Convert.ToString(reader["terminalNumber"]);
            if (DBNull.Value != reader["tradingDate"])
                unionPayResult.TradingDate = Convert.ToString(reader["tradingDate"]);
            if (DBNull.Value != reader["tradingTime"])
                unionPayResult.TradingTime = Convert.ToString(reader["tradingTime"]);
            if (DBNull.Value != reader["tradingRefNumber"])
                unionPayResult.TradingRefNumber = Convert.ToString(reader["tradingRefNumber"]);
            if (DBNull.Value != reader["authorizationNumber"])
                unionPayResult.AuthorizationNumber = Convert.ToString(reader["authorizationNumber"]);
            if (DBNull.Value != reader["settlementDate"])
                unionPayResult.SettlementDate = Convert.ToString(reader["settlementDate"]);
            if (DBNull.Value != reader["lrc"])
                unionPayResult.Lrc = Convert.ToString(reader["lrc"]);
            // If the stored value is neither a DateTime nor date text that can be parsed,
            // Convert.ToDateTime throws, and the calling lookup logs and rethrows the exception.
            if (DBNull.Value != reader["createDate"])
                unionPayResult.CreateDate = Convert.ToDateTime(reader["createDate"]);
            if (DBNull.Value != reader["orderUId"])
                unionPayResult.OrderUId = Convert.ToString(reader["orderUId"]);
            // Only the PayDeviceResult overload of Add writes invoiceNumber, merchantTradeNumber
            // and TicketPaymentUid, so rows stored by the other overload leave these properties at
            // their defaults.
            if (DBNull.Value != reader["invoiceNumber"])
                unionPayResult.InvoiceNumber = Convert.ToString(reader["invoiceNumber"]);
            if (DBNull.Value != reader["merchantTradeNumber"])
                unionPayResult.MerchantTradeNumber = Convert.ToString(reader["merchantTradeNumber"]);
            if (DBNull.Value != reader["TicketPaymentUid"])
                unionPayResult.TicketPaymentUid = Convert.ToString(reader["TicketPaymentUid"]);
            if (DBNull.Value != reader["currency"])
                unionPayResult.Currency =Convert.ToString(reader["currency"]);
            if (DBNull.Value != reader["paymentMode"])
                unionPayResult.PaymentMode = Convert.ToString(reader["paymentMode"]);
            if (DBNull.Value != reader["transTicketNo"])
                unionPayResult.TransTicketNo = Convert.ToString(reader["transTicketNo"]);
            return unionPayResult;
        }
        #endregion
    }
}
