/*
 * Stores and reads the payment lines of a ticket in the ticketPayment table. AddTicketPayment
 * writes a list of payments inside a transaction supplied by the caller, and
 * GetTicketPaymentsByTicketUId reads them back through dbReader. Two overloads of
 * ModifyTicketPaymentByTicketUId change the pay method or the amount of existing rows. Errors are
 * logged and reported as false or an empty list rather than thrown, except that the update methods
 * catch only SQLite exceptions.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data;
using System.Data.Common;

namespace PosTouch.DAL
{
    /// <summary>
    /// 单据支付方式数据库操作服务类
    /// </summary>
    class TicketPaymentService
    {
        /// <summary>
        /// 添加单据支付方式
        /// </summary>
        /// <param name="ticketPayment">单据支付方式</param>
        /// <returns>添加是否成功</returns>
        internal static bool AddTicketPayment(PeltaLin.Persistence.TransactionWrapper trans, List<TicketPayment> ticketPayments)
        {
            bool retValue = false;
            // Thirteen columns are written per payment. PaymentContent is not among them, although
            // dbReader reads it back.
            var sql = @"INSERT INTO ticketPayment (uId, ticketUId, payMethod, payMethodCode, amount, paymentDiscountAmount,localOrderNo,externalOrderNo,PaymentId,couponFee,paySellingPrice,busiAmount,busiReceivedAmount )VALUES (@uId, @ticketUId, @payMethod, @payMethodCode, @amount, @paymentDiscountAmount,@localOrderNo,@externalOrderNo,@PaymentId,@couponFee,@paySellingPrice,@busiAmount,@busiReceivedAmount )";
            try
            {
                // A null or empty list writes nothing and returns false, so false does not by
                // itself mean a database error.
                if (ticketPayments != null && ticketPayments.Count > 0)
                {
                    foreach (var ticketPayment in ticketPayments)
                    {
                        SQLiteParameter[] param = new SQLiteParameter[] 
                        { 
                            new SQLiteParameter("@uId", ticketPayment.UId), 
                            new SQLiteParameter("@ticketUId", ticketPayment.TicketUId), 
                            new SQLiteParameter("@payMethod", ticketPayment.PayMethod),
                            new SQLiteParameter("@payMethodCode", ticketPayment.PayMethodCode), 
                            new SQLiteParameter("@amount", ticketPayment.Amount), 
                            new SQLiteParameter("@paymentDiscountAmount", ticketPayment.PaymentDiscountAmount) ,
                            new SQLiteParameter("@localOrderNo", ticketPayment.localOrderNo) ,
                            new SQLiteParameter("@externalOrderNo", ticketPayment.externalOrderNo),
                            new SQLiteParameter("@PaymentId", ticketPayment.PaymentId),
                            new SQLiteParameter("@couponFee", ticketPayment.couponFee),
                            new SQLiteParameter("@paySellingPrice", ticketPayment.PaySellingPrice),
                            new SQLiteParameter("@busiAmount", ticketPayment.BusiAmount),
                            new SQLiteParameter("@busiReceivedAmount", ticketPayment.BusiReceivedAmount)
                        };
                        // Each insert runs on the caller's transaction, and this method neither
                        // commits nor rolls back. The row count is ignored, so a payment counts as
                        // written whenever no exception is thrown.
                        DBHelper.ExecuteCommand(trans, sql, param);
                    }
                    // Reached only after every insert has run. An exception partway leaves the
                    // earlier inserts in the open transaction and returns false, and the caller
                    // decides whether to roll them back.
                    retValue = true;
                }
            }
            catch (Exception exSqlite)
            {
                LoggerFactory.GetLogger().ErrorAsync("事务添加支付方式失败：" + exSqlite.ToString());
            }
            return retValue;
        }

        /// <summary>
        /// 获取单据信息
        /// </summary>
        /// <param name="ticketUId">单据编号</param>
        /// <returns></returns>
        internal static List<TicketPayment> GetTicketPaymentsByTicketUId(long ticketUId)
        {
            List<TicketPayment> payMethods = new List<TicketPayment>();
            // Returns all payment rows of the ticket. An unknown ticket or an error gives an empty
            // list, and rows read before an error are kept.
            var sql = @"SELECT * FROM ticketPayment WHERE ticketUId = @ticketUId";
            try
            {
                using (var reader = DBHelper.GetReader(sql, new SQLiteParameter[] { new SQLiteParameter("@ticketUId", ticketUId) }))
                {
                    while (reader.Read())
                    {
                        payMethods.Add(dbReader(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("查询单据支付方式：" + ex.ToString());
            }

            return payMethods;
        }

        /// <summary>
        /// 更换单据付款方式编号
        /// </summary>
        /// <param name="ticketUId">单据编号</param>
        /// <param name="paymethod">付款方式</param>
        /// <returns></returns>
        internal static bool ModifyTicketPaymentByTicketUId(long ticketUId, String paymethod,decimal amount)
        {
            bool retValue = false;
            // payMethod is both set and matched with the same value, so only rows of this ticket
            // that already use that method are touched, and only their amount actually changes. If
            // one ticket has two cash lines, both get the new amount.
            var sql = @"UPDATE ticketPayment SET payMethod = @payMethod,amount=@amount WHERE ticketUId = @ticketUId and payMethod = @payMethod";
            try
            {
                SQLiteParameter[] param = new SQLiteParameter[] 
                        {
                            new SQLiteParameter("@payMethod", paymethod), 
                            new SQLiteParameter("@amount", amount), 
                            new SQLiteParameter("@ticketUId", ticketUId) 
                        };
                retValue = DBHelper.GetScalar(sql, param) > 0;
            }
            catch (System.Data.SQLite.SQLiteException exSqlite)
            {
                // Only SQLite exceptions are caught here; any other exception reaches the caller.
                LoggerFactory.GetLogger().ErrorAsync("更换单据支付方式：" + exSqlite.ToString());
            }
            return retValue;
        }
  /// <summary>
        /// 更换单据付款方式编号
        /// </summary> 
        /// <param name="ticketUId">单据编号</param>
        /// <param name="paymethod">付款方式</param>
        /// <returns></returns>
        internal static bool ModifyTicketPaymentByTicketUId(long ticketUId, String paymethod)
        {
            bool retValue = false;
            // Without a payMethod filter, this rewrites the method on every payment row of the
            // ticket. For example, a split cash and card payment becomes two rows of the new
            // method with their amounts unchanged.
            var sql = @"UPDATE ticketPayment SET payMethod = @payMethod WHERE ticketUId = @ticketUId";
            try
            {
                SQLiteParameter[] param = new SQLiteParameter[] 
                        {
                            new SQLiteParameter("@payMethod", paymethod), 
                            new SQLiteParameter("@ticketUId", ticketUId) 
                        };
                retValue = DBHelper.GetScalar(sql, param) > 0;
            }
            catch (System.Data.SQLite.SQLiteException exSqlite)
            {
                LoggerFactory.GetLogger().ErrorAsync("更换单据支付方式：" + exSqlite.ToString());
            }
            return retValue;
        }

        /// <summary>
        /// reader序列化
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private static TicketPayment dbReader(DBThreadDataReader reader)
        {
            // Fields are set only for non-NULL columns, so missing values keep the TicketPayment
            // defaults.
            TicketPayment ticketPayment = new TicketPayment();
            if (DBNull.Value != reader["uId"])
            {
                ticketPayment.UId = Convert.ToInt64(reader["uId"]);
            }
            if (DBNull.Value != reader["ticketUId"])
            {
                ticketPayment.TicketUId = Convert.ToInt64(reader["ticketUId"]);
            }
            if (DBNull.Value != reader["payMethod"])
            {
                ticketPayment.PayMethod = Convert.ToString(reader["payMethod"]);
            }
            if (DBNull.Value != reader["payMethodCode"])
            {
                ticketPayment.PayMethodCode = Convert.ToInt32(reader["payMethodCode"]);
            }
            if (DBNull.Value != reader["amount"])
            {
                ticketPayment.Amount = Convert.ToDecimal(reader["amount"]);
            }
            if (DBNull.Value != reader["paymentDiscountAmount"])
            {
                ticketPayment.PaymentDiscountAmount = Convert.ToDecimal(reader["paymentDiscountAmount"]);
            }
            if (DBNull.Value != reader["externalOrderNo"])
            {
                ticketPayment.externalOrderNo = Convert.ToString(reader["externalOrderNo"]);
            }
            if (DBNull.Value != reader["localOrderNo"])
            {
                ticketPayment.localOrderNo = Convert.ToString(reader["localOrderNo"]);
            }
            if (DBNull.Value != reader["PaymentId"])
            {
                ticketPayment.PaymentId = Convert.ToInt64(reader["PaymentId"]);
            }
            if (DBNull.Value != reader["PaymentContent"])
            {
                // PaymentContent holds JSON that JsonHelper.ToObject turns into a
                // TicketPaymentContent. If the conversion throws, the read loop in
                // GetTicketPaymentsByTicketUId ends, logs the error and returns the rows read so
                // far.
                ticketPayment.PaymentContent = JsonHelper.ToObject<TicketPaymentContent>( Convert.ToString(reader["PaymentContent"]));
                 
            }
            if (DBNull.Value != reader["PaySellingPrice"])
            {
                ticketPayment.PaySellingPrice = Convert.ToDecimal(reader["PaySellingPrice"]);
            }
            if (DBNull.Value != reader["busiAmount"])
            {
                ticketPayment.BusiAmount =Convert.ToDecimal(reader["busiAmount"]);
            }
            if (DBNull.Value != reader["busiReceivedAmount"])
            {
                ticketPayment.BusiReceivedAmount = Convert.ToDecimal(reader["busiReceivedAmount"]);
            }
            return ticketPayment;
        }

    }
}
