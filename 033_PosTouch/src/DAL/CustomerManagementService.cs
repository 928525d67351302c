using System.Data.SQLite;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using System;

namespace PosTouch.DAL
{
    /// <summary>
    /// 会员管理制度
    /// </summary>
    class CustomerManagementService
    {
        /// <summary>
        /// Returns the first customerManagement row, mapped by dbReader. If the table is empty or
        /// the query throws, the freshly constructed default object is returned instead of null.
        /// </summary>
        public CustomerManagement GetCustomerManagement()
        {
            CustomerManagement customerManagement = new CustomerManagement();
            string sqlCommand = @"SELECT * FROM customerManagement LIMIT 1";
            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(sqlCommand))
                {
                    if (reader.Read())
                    {
                        customerManagement = dbReader(reader);
                    }
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("会员管理制度查询出错：" + ex);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("会员管理制度查询出错(Ex)：" + ex);
            }
            return customerManagement;
        }

        /// <summary>
        /// Copies four settings columns from the current reader row. A NULL column leaves that
        /// property at its default.
        /// </summary>
        private CustomerManagement dbReader(DBThreadDataReader reader)
        {
            CustomerManagement customerManagement = new CustomerManagement();
            if (DBNull.Value != reader["userId"])
            {
                customerManagement.UserId = Convert.ToInt64(reader["userId"]);
            }
            if (DBNull.Value != reader["customerDay"])
            {
                customerManagement.CustomerDay = Convert.ToInt32(reader["customerDay"]);
            }

            if (DBNull.Value != reader["customerDayPointMultiple"])
            {
                customerManagement.CustomerDayPointMultiple = Convert.ToDecimal(reader["customerDayPointMultiple"]);
            }
            if (DBNull.Value != reader["defaultCategoryUidForClient"])
            {
                customerManagement.DefaultCategoryUidForClient = Convert.ToInt64(reader["defaultCategoryUidForClient"]);
            }
            return customerManagement;
        }
    }
}
