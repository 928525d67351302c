/*
 * Writes one customer pay-upgrade record into the SQLite CustomerPayUpgrade table from a
 * PayUpGradeCategoryDto. It returns true when a row is inserted, and logs then rethrows any error.
 */
using System;
using System.Data.SQLite;
using PeltaLin.Domain.Objects;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class CustomerPayUpgradeCategory : ICustomerPayUpgradeCategory
    {
        public bool AddCustomerPayUpgradeCategory(PayUpGradeCategoryDto model)
        {
            bool result = false;
            string sql = @"INSERT INTO CustomerPayUpgrade (uId, userId, payAmount, payMethod, cashierUid, guiderUid, createTime)
                VALUES (@uId, @userId, @payAmount, @payMethod, @cashierUid, @guiderUid, @createTime)";

            try
            {
                using (var conn = DBConnectionFactory.Create())
                {
                    // Maps DTO fields onto differently named columns: customerUid goes to userId,
                    // upgradePayAmount to payAmount, payMethodCode to payMethod and datetime to
                    // createTime. A null guider writes a null guiderUid.
                    result = conn.ExecuteNonQuery(sql,
                        new SQLiteParameter("@uId", model.uid),
                        new SQLiteParameter("@userId", model.customerUid),
                        new SQLiteParameter("@payAmount", model.upgradePayAmount),
                        new SQLiteParameter("@payMethod", model.payMethodCode),
                        new SQLiteParameter("@cashierUid", model.cashierUid),
                        new SQLiteParameter("@guiderUid", model.guider?.GuiderUid),
                        new SQLiteParameter("@createTime", model.datetime)
                        ) > 0;
                }
            }
            catch (Exception ex)
            {
                Infrastructure.Data.Log.LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                // The exception is rethrown after logging, so the caller must handle insert
                // failures.
                throw ex;
            }

            return result;
        }
    }
}
