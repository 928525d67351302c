/*
 * Records privilege card sales and refunds as single INSERT statements into two tables of the
 * Private SQLite database. Each method maps the model's properties to named parameters, opens and
 * disposes its own connection, and returns true when a row was inserted. Any exception, not only
 * an SQLite one, is logged and then rethrown, so failures reach the caller instead of becoming
 * false.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Persistence;
using System;

namespace PeltaLin.Domain.Repositories
{
    /// <summary>
    /// CustomerPrivilegeCardSaleRepository
    /// </summary>
    public class CustomerPrivilegeCardSaleRepository : ICustomerPrivilegeCardSaleRepository
    {
        /// <summary>
        /// Inserts one sale row, including userId and both payMethod and payMethodCode. The model's
        /// Uid is written as given; no uid is generated here.
        /// </summary>
        public bool AddCustomerPrivilegeCardSale(CustomerPrivilegeCardSale model)
        {
            bool res = false;
            var sql = @"INSERT INTO customerPrivilegeCardSale ( uid, userId, customerUid,privilegeCardUid,cashierUId,buyDate,payMethod,payMethodCode,payAmount) 
                VALUES (  @uid, @userId, @customerUid,@privilegeCardUid,@cashierUId,@buyDate,@payMethod,@payMethodCode,@payAmount)";
            try
            {
                using (var conn = Objects.DBConnectionFactory.Create(Objects.Databases.Private))
                {
                    // ExecuteNonQuery's affected-row count becomes the result, so a plain INSERT
                    // that succeeds gives true.
                    res = conn.ExecuteNonQuery(sql, new System.Data.SQLite.SQLiteParameter[] {
                        new System.Data.SQLite.SQLiteParameter("@uid",model.Uid)
                        ,new System.Data.SQLite.SQLiteParameter("@userId",model.UserId)
                        ,new System.Data.SQLite.SQLiteParameter("@customerUid",model.CustomerUid)
                        ,new System.Data.SQLite.SQLiteParameter("@privilegeCardUid",model.PrivilegeCardUid)
                        ,new System.Data.SQLite.SQLiteParameter("@cashierUId",model.CashierUId)
                        ,new System.Data.SQLite.SQLiteParameter("@buyDate",model.BuyDate)
                        ,new System.Data.SQLite.SQLiteParameter("@payMethod",model.PayMethod)
                        ,new System.Data.SQLite.SQLiteParameter("@payMethodCode",model.PayMethodCode)
                        ,new System.Data.SQLite.SQLiteParameter("@payAmount",model.PayAmount)
                    }) > 0;  
                }  
            }
            catch(Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增customerPrivilegeCardSale失败：" + ex.ToString());
                // Because the exception is rethrown after logging, a failed insert always surfaces
                // as an exception rather than a false return.
                throw ex;
            }
            return res;

        }

        /// <summary>
        /// Inserts one refund row. Unlike a sale, it has no userId or payMethod column, only
        /// payMethodCode, and it stores RefundDateTime and RefundAmount.
        /// </summary>
        public bool AddCustomerPrivilegeCardRefund(CustomerPrivilegeCardRefund model)
        {
            bool res = false;
            var sql = @"INSERT INTO customerPrivilegeCardRefund ( uid, customerUid,privilegeCardUid,cashierUId,refundDateTime,payMethodCode,refundAmount) 
                VALUES (  @uid, @customerUid,@privilegeCardUid,@cashierUId,@refundDateTime,@payMethodCode,@refundAmount)";
            try
            {
                using (var conn = Objects.DBConnectionFactory.Create(Objects.Databases.Private))
                {
                    res = conn.ExecuteNonQuery(sql, new System.Data.SQLite.SQLiteParameter[] {
                        new System.Data.SQLite.SQLiteParameter("@uid",model.Uid)
                        ,new System.Data.SQLite.SQLiteParameter("@customerUid",model.CustomerUid)
                        ,new System.Data.SQLite.SQLiteParameter("@privilegeCardUid",model.PrivilegeCardUid)
                        ,new System.Data.SQLite.SQLiteParameter("@cashierUId",model.CashierUid)
                        ,new System.Data.SQLite.SQLiteParameter("@refundDateTime",model.RefundDateTime)
                        ,new System.Data.SQLite.SQLiteParameter("@payMethodCode",model.PayMethodCode)
                        ,new System.Data.SQLite.SQLiteParameter("@refundAmount",model.RefundAmount)

                    }) > 0;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("新增customerPrivilegeCardRefund失败：" + ex.ToString());
                throw ex;
            }
            return res;
        }
    }
}
