/*
 * Stores one prepaid card refund as a new row in the prepaidCardRefund table. It builds one
 * parameter per column from the refund object, runs the insert on a fresh connection, and reports
 * the outcome as a bool instead of throwing.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Data.SQLite;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class PrepaidCardRefundRepository : IPrepaidCardRefundRepository
    {
        public bool AddPrepaidCardRefund(PrepaidCardRefund prepaidCardRefund)
        {
            bool result = false;
            string sql = @"INSERT INTO prepaidCardRefund (uid,customerUid,cashierUid,prepaidCardUid,payMethod,payMethodCode,refundAmount,refundDateTime,remark)
                        VALUES (@uid,@customerUid,@cashierUid,@prepaidCardUid,@payMethod,@payMethodCode,@refundAmount,@refundDateTime,@remark)";
            try
            {
                // These nine parameter names match the VALUES placeholders one to one, so adding a
                // column means changing the column list, the placeholders and this array together.
                SQLiteParameter[] parameters = new SQLiteParameter[]{
                    new SQLiteParameter("@uid",prepaidCardRefund.Uid),
                    new SQLiteParameter("@customerUid",prepaidCardRefund.CustomerUid),
                    new SQLiteParameter("@cashierUid",prepaidCardRefund.CashierUid),
                    new SQLiteParameter("@prepaidCardUid",prepaidCardRefund.PrepaidCardUid),
                    new SQLiteParameter("@payMethod",prepaidCardRefund.PayMethod),
                    new SQLiteParameter("@payMethodCode",prepaidCardRefund.PayMethodCode),
                    new SQLiteParameter("@refundAmount",prepaidCardRefund.RefundAmount),
                    new SQLiteParameter("@refundDateTime",prepaidCardRefund.RefundDateTime),
                    new SQLiteParameter("@remark",prepaidCardRefund.Remark)
                };
                using (var conn = PeltaLin.Domain.Objects.DBConnectionFactory.Create(Databases.PeltaLin))
                {
                    // A single-row INSERT that succeeds affects 1 row, so the result is true; a
                    // count of 0 leaves it false.
                    result = conn.ExecuteNonQuery(sql, parameters) > 0;
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace. The method then
                // returns false, so a failed insert looks the same to callers as one that wrote
                // nothing.
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync("新增prepaidCardRefund时出错。" + ex.Message);
            }
            return result;
        }
    }
}
