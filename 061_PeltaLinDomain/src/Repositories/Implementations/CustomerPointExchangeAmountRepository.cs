/*
 * Reads every row of the customerPointExchangeAmount table from the system database and maps each
 * row to a CustomerPointExchangeAmount. A SQLiteException is logged and the caller gets an empty
 * list. Any other exception is logged and then rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;


namespace PeltaLin.Domain.Repositories.Implementations
{
    public class CustomerPointExchangeAmountRepository: ICustomerPointExchangeAmountRepository
    {
        public List<CustomerPointExchangeAmount> GetAllCustomerPointExchangeAmounts()
        {
            var exchangeAmountList = new List<CustomerPointExchangeAmount>();
            string query = string.Format("SELECT * FROM customerPointExchangeAmount");

            try
            {
                DataTable dt = null;
                // The connection is disposed before mapping; the filled DataTable does not need it
                // afterwards.
                using (var connection = DBConnectionFactory.Create(Databases.SYSTEM))
                {
                    dt = connection.GetDataTable(query);
                }
                return dt.ToObjects<CustomerPointExchangeAmount>()?.ToList();
            }
            catch (SQLiteException sqlex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有积分兑换金额规则异常：" + sqlex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取所有积分兑换金额规则异常（Ex）：" + ex.ToString());
                throw ex;
            }
            // Reached only after a SQLiteException has been logged, so the caller gets an empty
            // list instead of an exception.
            return exchangeAmountList;

        }
    }
}
