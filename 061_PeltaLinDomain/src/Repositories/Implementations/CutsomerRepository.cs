/*
 * Serves customer-related data from the order database and keeps a small in-process record of
 * recently handled customers. The recent-customer list is static, so every instance shares it, and
 * one static lock guards each add, clear and read of it. Each query method opens a connection per
 * call and loads rows into a DataTable or a reader, then maps them to objects. On any exception a
 * query logs the error and returns the default it started with instead of throwing. The deposit
 * amount is cached in a static field after its first non-null read until RefreshCache clears it.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using PeltaLin.Infrastructure;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using PeltaLin.Infrastructure.Data;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class CutsomerRepository : ICutsomerRepository, ICacheable
    {
        /// <summary>
        /// Capacity of the recent-customer list; AddLastCustomer trims to this size before
        /// inserting.
        /// </summary>
        private int tempLastCount = 5;

        /// <summary>
        /// Static lock object, so adds, clears and reads on the shared list from any instance or
        /// thread do not interleave.
        /// </summary>
        private static readonly object tempCustomerListLock = new object();
        private static List<Customer> _tempCustomerList = new List<Customer>();

        /// <summary>
        /// Keeps the list newest-first with at most tempLastCount entries: when it is full, the
        /// oldest entry at the end is dropped before the new one goes in front. Example with the
        /// limit of 5: [E,D,C,B,A] plus F removes index 4 (A) and gives [F,E,D,C,B]. No duplicate
        /// check is made, so the same customer can appear more than once.
        /// </summary>
        public bool AddLastCustomer(Customer c)
        {
            try
            {
                lock (tempCustomerListLock)
                {
                    if (_tempCustomerList.Count == tempLastCount)
                    {
                        _tempCustomerList.RemoveAt(tempLastCount - 1);
                    }
                    _tempCustomerList.Insert(0, c);
                }

                return true;
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("AddLastCustomer失败：" + ex.ToString());
                // Any exception inside the lock is logged but not rethrown, and the caller sees
                // only false.
                return false;
            }
        }

        public bool ClearLastCustomer()
        {
            lock (tempCustomerListLock)
            {
                _tempCustomerList.Clear();
            }

            return true;
        }

        /// <summary>
        /// Returns the most recently added customer at index 0, or null when the list is empty or
        /// has been cleared.
        /// </summary>
        public Customer GetLastCustomer()
        {
            lock (tempCustomerListLock)
            {
                return _tempCustomerList.FirstOrDefault();
            }
        }


        /// <summary>
        /// Loads only enabled categories. An empty list comes back both when none match and when
        /// the query fails, because the initial list is kept on error.
        /// </summary>
        public List<CustomerCategory> GetCustomerCategorys()
        {
            var list = new List<CustomerCategory>();
            string sql = "SELECT * FROM customerCategory where enable=1 ";

            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.OrderDb))
                {
                    dt = conn.GetDataTable(sql);
                }
                list = dt.ToObjects<CustomerCategory>(true).ToList();
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取CustomerCategory列表时出错：" + ex.ToString());
            }

            return list;
        }

        public IEnumerable<decimal> GetCustomerCategoryDiscounts()
        {
            var list = new List<decimal>();
            // DISTINCT collapses categories that share a discount value, and rows with
            // discountType 1 are left out.
            string sql = @"SELECT distinct discount FROM customerCategory where enable=1 And discountType !=1";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.OrderDb))
                {
                    dt = conn.GetDataTable(sql);
                }
                // Each row's discount column is read as a decimal.
                list = dt.ToObjects<decimal>(row => row.GetValue<decimal>("discount"), true);
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取CustomerCategoryDiscounts列表时出错：" + ex.ToString());
            }
            return list;
        }

        /// <summary>
        /// 根据属性key获取顾客属性
        /// </summary>
        public UserCustomerAttribute GetUserCustomerAttributeByAttributeKey(string attributeKey)
        {
            // The result is a fresh empty instance when no row matches or the query fails, and
            // never null, so callers cannot test for null to detect absence.
            var model = new UserCustomerAttribute();
            string sql = "SELECT * FROM userCustomerAttribute where attributeKey=@attributeKey";

            try
            {
                // Unlike the other queries here, this one goes through DBThreadConnection and
                // reads with a data reader rather than a DataTable.
                using (var conn = DBThreadConnection.GetThreadConnection(Databases.OrderDb, 1000))
                {
                    var parameters = new[] { new SQLiteParameter("@attributeKey", attributeKey) };
                    using (var reader = conn.ExecuteReader(sql, parameters))
                    {
                        // Only the first matching row is mapped, and any further rows with the
                        // same key are ignored.
                        if (reader.Read())
                        {
                            model = Reader(reader);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取userCustomerAttribute列表时出错：" + ex.ToString());
            }
            return model;
        }

        /// <summary>
        /// 查询全部
        /// </summary>
        public List<UserCustomerAttribute> GetAllUserCustomerAttributes()
        {
            var list = new List<UserCustomerAttribute>();
            string sql = "SELECT * FROM userCustomerAttribute";

            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.OrderDb))
                {
                    dt = conn.GetDataTable(sql);
                }
                list = dt.ToObjects<UserCustomerAttribute>(true).ToList();
            }
            catch (System.Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("获取userCustomerAttribute列表时出错：" + ex.ToString());
            }
            return list;
        }

        /// <summary>
        /// Maps one reader row column by column. A column holding DBNull is skipped, so that
        /// property keeps its default from the new UserCustomerAttribute. The reader must already
        /// be positioned on a row by Read().
        /// </summary>
        private UserCustomerAttribute Reader(DBThreadDataReader reader)
        {
            var info = new UserCustomerAttribute();

            if (!reader["uid"].Equals(System.DBNull.Value))
                info.uid = System.Convert.ToInt64(reader["uid"]);
            if (!reader["userId"].Equals(System.DBNull.Value))
                info.userId = System.Convert.ToInt64(reader["userId"]);
            if (!reader["attributeKey"].Equals(System.DBNull.Value))
                info.attributeKey = System.Convert.ToString(reader["attributeKey"]);
            if (!reader["attributeValue"].Equals(System.DBNull.Value))
                info.attributeValue = System.Convert.ToString(reader["attributeValue"]);
            if (!reader["isRequire"].Equals(System.DBNull.Value))
                info.isRequire = System.Convert.ToInt32(reader["isRequire"]);
            if (!reader["isEditable"].Equals(System.DBNull.Value))
                info.isEditable = System.Convert.ToInt32(reader["isEditable"]);
            if (!reader["groupType"].Equals(System.DBNull.Value))
                info.groupType = System.Convert.ToInt32(reader["groupType"]);
            if (!reader["attributeDataType"].Equals(System.DBNull.Value))
                info.attributeDataType = System.Convert.ToInt32(reader["attributeDataType"]);
            return info;
        }

        /// <summary>
        /// Shared cache of the deposit amount. Null means it is not loaded or has been cleared, so
        /// each call queries again until a non-null value is stored.
        /// </summary>
        static decimal? _customerDeposit;

        public decimal? GetCustomerDepositRule()
        {
            // After the first non-null result, calls return the cached value without touching the
            // database.
            if (_customerDeposit != null) return _customerDeposit;
            string sql = "SELECT depositAmount FROM customerDepositRule";
            try
            {
                DataTable dt;
                using (var conn = DBConnectionFactory.Create(Databases.OrderDb))
                {
                    dt = conn.GetDataTable(sql);
                }
                // Only the first row's depositAmount is used, and other rows in
                // customerDepositRule are ignored.
                _customerDeposit = dt.FirstOrDefault(o => o.GetValue<decimal>("depositAmount"), true);
            }
            catch (System.Exception ex)
            {
                // On failure the cache stays null, so the next call tries the database again.
                LoggerFactory.GetLogger().ErrorAsync("获取customerDepositRule时出错：" + ex.ToString());
            }
            return _customerDeposit;
        }

        /// <summary>
        /// Drops the cached deposit whatever syncEntityName is, so the next GetCustomerDepositRule
        /// reads the table again.
        /// </summary>
        public void RefreshCache(string syncEntityName)
        {
            _customerDeposit = null;
        }
    }
}
