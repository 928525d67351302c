/*
 * Reads and writes rows of the SQLite supplier table as Supplier objects, using DBHelper to run
 * the SQL and a shared logger to record errors. Single-record writes build one parameter array and
 * count as successful when DBHelper.ExecuteCommand reports at least one changed row. List writes
 * build two dictionaries keyed by supplier id, one holding the SQL text and one holding the
 * parameters, and hand both to DBHelper.ExecTSQL. Deletion is either a physical DELETE by id or a
 * batch update that sets enable to -1, which the list queries then skip because they accept only
 * enable NULL or 1. Every method that catches an exception logs its full text and rethrows it, so
 * callers still see the failure.
 */
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

namespace PosTouch.DAL
{
    /// <summary>
    /// Holds no fields, so each call is independent and builds its SQL text and parameters locally;
    /// nothing needs to be called first.
    /// </summary>
    internal static class SupplierService
    {
        #region AddSupplier

        /// <summary>
        /// 增加供应商
        /// </summary>
        /// <param name="supplier"></param>
        /// <returns></returns>
        internal static bool AddSupplier(Supplier supplier)
        {
            // A failure rethrows rather than returning, so false only comes back when
            // ExecuteCommand reports zero affected rows.
            bool result = false;

            // The twelve column names and twelve placeholders line up one to one with the
            // parameter array below, so adding a column means changing all three together. The uId
            // is taken from the caller's object rather than generated by this statement.
            string safeSql = @"INSERT INTO supplier (uId, name, number, linkman, gender, tel, email, address, remarks, enable, createdDatetime, updatedDatetime)
            VALUES (@uId, @name, @number, @linkman, @gender, @tel, @email, @address, @remarks, @enable, @createdDatetime, @updatedDatetime)";

            try
            {
                // Each placeholder in safeSql gets one named parameter, read directly from the
                // matching field of the Supplier.
                SQLiteParameter[] sqlParams = new SQLiteParameter[] 
                    {
                        new SQLiteParameter("@uId", supplier.uid),
                        new SQLiteParameter("@name", supplier.name),
                        new SQLiteParameter("@number", supplier.number), 
                        new SQLiteParameter("@linkman", supplier.linkman),
                        new SQLiteParameter("@gender", supplier.gender),
                        new SQLiteParameter("@tel", supplier.tel),
                        new SQLiteParameter("@email", supplier.email),
                        new SQLiteParameter("@address", supplier.address),
                        new SQLiteParameter("@remarks", supplier.remarks),
                        new SQLiteParameter("@enable", supplier.enable),
                        new SQLiteParameter("@createdDatetime", supplier.createdDatetime),
                        new SQLiteParameter("@updatedDatetime", supplier.updatedDatetime) 
                    };
                // The comparison turns the affected-row count into a bool: inserting one row
                // yields 1, giving true, and 0 gives false.
                result = DBHelper.ExecuteCommand(safeSql, sqlParams) > 0;
            }
            catch (Exception e)
            {
                // The exception is logged before it is rethrown, so its text and stack trace are
                // recorded even if a caller later swallows it.
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }

            return result;
        }

        #endregion

        #region AddSupplierList

        /// <summary>
        /// 增加供应商列表
        /// </summary>
        /// <param name="supplierList"></param>
        /// <returns></returns>
        internal static bool AddSupplierList(List<Supplier> supplierList)
        {
            // Stays false only if ExecTSQL returns false; any exception leaves the method through
            // the rethrow below.
            bool result = false;
            // Uses the same statement as AddSupplier, so both methods must change together if the
            // column list changes.
            string safeSql = @"INSERT INTO supplier (uId, name, number, linkman, gender, tel, email, address, remarks, enable, createdDatetime, updatedDatetime)
            VALUES (@uId, @name, @number, @linkman, @gender, @tel, @email, @address, @remarks, @enable, @createdDatetime, @updatedDatetime)";

            // Both maps use the supplier uid as their key, one mapping to the SQL text and the
            // other to that supplier's values, so ExecTSQL can pair each statement with its
            // parameters by key.
            Dictionary<long, string> tsSqlQueue = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> tsSqlQueueValueArray = new Dictionary<long, SQLiteParameter[]>();

            try
            {
                long uId = 0;
                foreach (Supplier supplier in supplierList)
                {
                    uId = supplier.uid;
                    // Repeated uids are queued once: for a list holding two suppliers with uid 5,
                    // each map ends with a single key 5.
                    if (!tsSqlQueue.ContainsKey(uId))
                    {
                        tsSqlQueue.Add(uId, safeSql);
                    }

                    // A parameter array is built for every supplier, but the ContainsKey check
                    // below stores it only for the first supplier with that uid, so later
                    // duplicates are dropped.
                    SQLiteParameter[] sqlParams = new SQLiteParameter[] 
                    {
                        new SQLiteParameter("@uId", supplier.uid),
                        new SQLiteParameter("@name", supplier.name),
                        new SQLiteParameter("@number", supplier.number), 
                        new SQLiteParameter("@linkman", supplier.linkman),
                        new SQLiteParameter("@gender", supplier.gender),
                        new SQLiteParameter("@tel", supplier.tel),
                        new SQLiteParameter("@email", supplier.email),
                        new SQLiteParameter("@address", supplier.address),
                        new SQLiteParameter("@remarks", supplier.remarks),
                        new SQLiteParameter("@enable", supplier.enable),
                        new SQLiteParameter("@createdDatetime", supplier.createdDatetime),
                        new SQLiteParameter("@updatedDatetime", supplier.updatedDatetime) 
                    };

                    if (!tsSqlQueueValueArray.ContainsKey(uId))
                    {
                        tsSqlQueueValueArray.Add(uId, sqlParams);
                    }
                }
                // An empty list leaves both maps empty and still calls ExecTSQL, whose return
                // value then becomes the result.
                result = DBHelper.ExecTSQL<long>(tsSqlQueue, tsSqlQueueValueArray);
            }
            catch (Exception e)
            {
                // Logged and rethrown the same way as the single-record insert.
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }

            return result;
        }
        #endregion

        #region DeleteSupplier

        /// <summary>
        /// 删除供应商
        /// </summary>
        /// <param name="supplier"></param>
        /// <returns></returns>
        internal static bool DeleteSupplier(Supplier supplier)
        {
            // Only the uid of the object is used; every other field is ignored. A null supplier
            // throws NullReferenceException here, before any logging happens.
            return DeleteSupplierByUId(supplier.uid);

        }

        /// <summary>
        /// 删除指定物理Id的供应商信息
        /// </summary>
        /// <returns></returns>
        internal static bool DeleteSupplierByUId(long uId)
        {
            bool result = false;
            // Removes the row physically, unlike LogicDeleteSupplierForBatch, which keeps the row
            // and only changes its enable value.
            string safeSql = @"DELETE from supplier WHERE UId = @UId";
            try
            {
                SQLiteParameter[] sqlParams = new SQLiteParameter[] { new SQLiteParameter("@uId", uId) };
                // Returns false when no row has the given id, because zero rows are affected.
                result = DBHelper.ExecuteCommand(safeSql, sqlParams) > 0;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }

            return result;
        }


        /// <summary>
        /// 批量删除供应商
        /// </summary>
        /// <returns></returns>
        internal static bool LogicDeleteSupplierForBatch(List<long> ids)
        {
            // Performs a logical delete: rows stay in the table with enable = -1, so
            // GetAllSuppliers and GetSupplierListPager no longer return them, while
            // GetSupplierByUId, which has no enable filter, still does.
            bool result = false;
            string safeSql = @"UPDATE supplier SET enable = -1 WHERE uId = @uId";
            try
            {
                // Uses the same two-map pattern as the list insert, keyed by the id itself, so an
                // id repeated in the list produces one queued update.
                Dictionary<long, string> tsSqlQueue = new Dictionary<long, string>();
                Dictionary<long, SQLiteParameter[]> tsSqlQueueValueArray = new Dictionary<long, SQLiteParameter[]>();

                foreach(long id in ids)
                {
                    if (!tsSqlQueue.ContainsKey(id))
                    {
                        tsSqlQueue.Add(id, safeSql);
                    }

                    // Each id gets its own one-element array, because the two maps store
                    // parameters per key.
                    SQLiteParameter[] sqlParams = new SQLiteParameter[] { new SQLiteParameter("@uId", id) };

                    if (!tsSqlQueueValueArray.ContainsKey(id))
                    {
                        tsSqlQueueValueArray.Add(id, sqlParams);
                    }
                }

                // The result is whatever ExecTSQL reports for the whole queued batch.
                result = DBHelper.ExecTSQL<long>(tsSqlQueue, tsSqlQueueValueArray);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }

            return result;
        }

        #endregion

        #region ModifySupplier

        /// <summary>
        /// 修改供应商
        /// </summary>
        /// <param name="supplier"></param>
        /// <returns></returns>
        internal static bool ModifySupplier(Supplier supplier)
        {
            // Every column except uId is overwritten with the object's values, including
            // createdDatetime, so the caller must pass the full record, for example one loaded
            // with GetSupplierByUId, to avoid losing stored data.
            bool result = false;
            string safeSql = @"UPDATE supplier SET name = @name, number = @number, linkman = @linkman, 
	                    gender = @gender, tel = @tel, email = @email, address = @address, remarks = @remarks, 
                        enable = @enable, createdDatetime = @createdDatetime, updatedDatetime = @updatedDatetime WHERE uId = @uId";

            try
            {
                SQLiteParameter[] sqlParams = new SQLiteParameter[] 
                    { 
                        new SQLiteParameter("@uId", supplier.uid),
                        new SQLiteParameter("@name", supplier.name),
                        new SQLiteParameter("@number", supplier.number), 
                        new SQLiteParameter("@linkman", supplier.linkman),
                        new SQLiteParameter("@gender", supplier.gender),
                        new SQLiteParameter("@tel", supplier.tel),
                        new SQLiteParameter("@email", supplier.email),
                        new SQLiteParameter("@address", supplier.address),
                        new SQLiteParameter("@remarks", supplier.remarks),
                        new SQLiteParameter("@enable", supplier.enable),
                        new SQLiteParameter("@createdDatetime", supplier.createdDatetime),
                        new SQLiteParameter("@updatedDatetime", supplier.updatedDatetime) 
                    };
                // An update never inserts, so a uid with no matching row gives 0 affected rows and
                // returns false.
                result = DBHelper.ExecuteCommand(safeSql, sqlParams) > 0;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }

            return result;
        }

        /// <summary>
        /// 修改供应商列表
        /// </summary>
        /// <param name="supplierList"></param>
        /// <returns></returns>
        internal static bool ModifySuppliers(List<Supplier> supplierList)
        {
            // The list form of ModifySupplier, using the same UPDATE text for each supplier.
            bool result = false;

            string safeSql = @"UPDATE supplier SET name = @name, number = @number, linkman = @linkman, 
	                gender = @gender, tel = @tel, email = @email, address = @address, remarks = @remarks, 
                    enable = @enable, createdDatetime = @createdDatetime, updatedDatetime = @updatedDatetime WHERE uId = @uId";

            // The two maps are keyed by uid, as in AddSupplierList, and are filled before the try
            // block starts.
            Dictionary<long, string> tsSqlQueue = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> tsSqlQueueValueArray = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                long uId = 0;
                foreach (Supplier supplier in supplierList)
                {
                    uId = supplier.uid;
                    // If two suppliers in the list share a uid, only the first one's values are
                    // queued, so the later edit is not applied.
                    if (!tsSqlQueue.ContainsKey(uId))
                    {
                        tsSqlQueue.Add(uId, safeSql);
                    }

                    SQLiteParameter[] sqlParams = new SQLiteParameter[] 
                    {
                        new SQLiteParameter("@uId", supplier.uid),
                        new SQLiteParameter("@name", supplier.name),
                        new SQLiteParameter("@number", supplier.number), 
                        new SQLiteParameter("@linkman", supplier.linkman),
                        new SQLiteParameter("@gender", supplier.gender),
                        new SQLiteParameter("@tel", supplier.tel),
                        new SQLiteParameter("@email", supplier.email),
                        new SQLiteParameter("@address", supplier.address),
                        new SQLiteParameter("@remarks", supplier.remarks),
                        new SQLiteParameter("@enable", supplier.enable),
                        new SQLiteParameter("@createdDatetime", supplier.createdDatetime),
                        new SQLiteParameter("@updatedDatetime", supplier.updatedDatetime) 
                    };
                    if (!tsSqlQueueValueArray.ContainsKey(uId))
                    {
                        tsSqlQueueValueArray.Add(uId, sqlParams);
                    }
                }
                // The result comes from ExecTSQL, which receives one statement and one parameter
                // array per distinct uid.
                result = DBHelper.ExecTSQL<long>(tsSqlQueue, tsSqlQueueValueArray);
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }

            return result;
        }

        #endregion

        #region SelectSupplier

        /// <summary>
        ///获取所有可用的供应商
        /// </summary>
        /// <returns></returns>
        internal static List<Supplier> GetAllSuppliers()
        {
            // The filter keeps active and unset rows: enable 1 or NULL is returned, while -1, set
            // by the logical delete, and any other value are left out.
            return GetSuppliersBySql("SELECT * FROM supplier WHERE enable IS NULL OR enable = 1");
        }

        /// <summary>
        /// 获取供应商分页
        /// </summary>
        /// <param name="recordCount"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        internal static List<Supplier> GetSupplierListPager(ref int recordCount, int pageIndex, int pageSize)
        {
            List<Supplier> supplierList = new List<Supplier>();

            // The count query and the page query share the same WHERE clause, so recordCount
            // counts exactly the rows that paging walks through.
            string countSql = @"SELECT COUNT(*) FROM supplier WHERE enable IS NULL or enable == @enable";
            // Ordering by uId gives the pages a fixed order, so the same pageIndex returns the
            // same rows between calls.
            string pagerSql = @"SELECT * FROM supplier WHERE enable IS NULL OR enable == @enable ORDER BY uId";

            // A single parameter array serves both statements and binds enable to 1.
            SQLiteParameter[] parColums = new SQLiteParameter[]{
                new  SQLiteParameter("enable", 1)
            };
            // recordCount is passed by reference into ExecutePager together with both SQL strings,
            // and the reader is disposed by the using block once every row has been read.
            using (DBThreadDataReader pageReader = DBHelper.ExecutePager(ref recordCount, pageIndex, pageSize, pagerSql, countSql, parColums))
            {
                // Each row on the page goes through Reader, so its null handling and type casts
                // apply here as well.
                while (pageReader.Read())
                {
                    supplierList.Add(Reader(pageReader));
                }
            }

            return supplierList;
        }

        /// <summary>
        /// 获取指定物理Id的供应商
        /// </summary>
        /// <returns></returns>
        internal static Supplier GetSupplierByUId(long uId)
        {
            // There is no enable filter, so a logically deleted row with enable -1 is still
            // returned by this lookup.
            string safeSql = @"SELECT * FROM supplier WHERE UId = @UId";
            try
            {
                SQLiteParameter[] sqlParams = new SQLiteParameter[] { new SQLiteParameter("@UId", uId) };
                using (DBThreadDataReader reader = DBHelper.GetReader(safeSql, sqlParams))
                {
                    // Only the first row is read; when no row matches, Read returns false and the
                    // method returns null rather than an empty Supplier.
                    return reader.Read() ? Reader(reader) : null;
                }
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// reader
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private static Supplier Reader(DBThreadDataReader reader)
        {
            // Columns are fetched by name, so the SELECT must return all twelve. A DBNull column
            // leaves the field at whatever the new Supplier holds by default.
            Supplier supplier = new Supplier();

            if (DBNull.Value != reader["uId"])
            {
                // An unboxing cast to long succeeds only when the provider returns the value as
                // Int64; any other boxed type throws InvalidCastException.
                supplier.uid = (long)reader["uId"];
            }
            if (DBNull.Value != reader["name"])
            {
                supplier.name = (string)reader["name"];
            }
            if (DBNull.Value != reader["number"])
            {
                supplier.number = (string)reader["number"];
            }
            if (DBNull.Value != reader["linkman"])
            {
                supplier.linkman = (string)reader["linkman"];
            }
            if (DBNull.Value != reader["gender"])
            {
                supplier.gender = (string)reader["gender"];
            }
            if (DBNull.Value != reader["tel"])
            {
                supplier.tel = (string)reader["tel"];
            }
            if (DBNull.Value != reader["email"])
            {
                supplier.email = (string)reader["email"];
            }
            if (DBNull.Value != reader["address"])
            {
                supplier.address = (string)reader["address"];
            }
            if (DBNull.Value != reader["remarks"])
            {
                supplier.remarks = (string)reader["remarks"];
            }
            // A logically deleted row comes back with enable -1, while a NULL column leaves enable
            // untouched, so callers can tell the two apart only as far as the Supplier default
            // allows.
            if (DBNull.Value != reader["enable"])
            {
                supplier.enable = (long)reader["enable"];
            }
            if (DBNull.Value != reader["createdDatetime"])
            {
                // A boxed DateTime can be unboxed straight to DateTime?, so this works as long as
                // the provider returns the column as DateTime rather than as text.
                supplier.createdDatetime = (DateTime?)reader["createdDatetime"];
            }
            if (DBNull.Value != reader["updatedDatetime"])
            {
                supplier.updatedDatetime = (DateTime?)reader["updatedDatetime"];
            }
            return supplier;
        }

        /// <summary>
        /// 根据自定义SQL查询
        /// </summary>
        /// <returns></returns>
        private static List<Supplier> GetSuppliersBySql(string safeSql)
        {
            // Loads the whole result into a DataTable before mapping, then applies the same
            // column-by-column rules as Reader but over DataRow, so a mapping change has to be
            // made here, in Reader and in the parameterised overload.
            List<Supplier> supplierList = new List<Supplier>();
            try
            {
                // The SQL text is executed exactly as given, with no parameters, and the DataTable
                // is disposed when the loop ends.
                using (DataTable dt = DBHelper.GetDataSet(safeSql))
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        Supplier supplier = new Supplier();

                        // The same DBNull checks and unboxing casts as Reader: a missing value
                        // keeps the default, and a mismatched stored type throws.
                        if (DBNull.Value != dr["uId"])
                        {
                            supplier.uid = (long)dr["uId"];
                        }
                        if (DBNull.Value != dr["name"])
                        {
                            supplier.name = (string)dr["name"];
                        }
                        if (DBNull.Value != dr["number"])
                        {
                            supplier.number = (string)dr["number"];
                        }
                        if (DBNull.Value != dr["linkman"])
                        {
                            supplier.linkman = (string)dr["linkman"];
                        }
                        if (DBNull.Value != dr["gender"])
                        {
                            supplier.gender = (string)dr["gender"];
                        }
                        if (DBNull.Value != dr["tel"])
                        {
                            supplier.tel = (string)dr["tel"];
                        }
                        if (DBNull.Value != dr["email"])
                        {
                            supplier.email = (string)dr["email"];
                        }
                        if (DBNull.Value != dr["address"])
                        {
                            supplier.address = (string)dr["address"];
                        }
                        if (DBNull.Value != dr["remarks"])
                        {
                            supplier.remarks = (string)dr["remarks"];
                        }
                        if (DBNull.Value != dr["enable"])
                        {
                            supplier.enable = (long)dr["enable"];
                        }
                        if (DBNull.Value != dr["createdDatetime"])
                        {
                            supplier.createdDatetime = (DateTime?)dr["createdDatetime"];
                        }
                        if (DBNull.Value != dr["updatedDatetime"])
                        {
                            supplier.updatedDatetime = (DateTime?)dr["updatedDatetime"];
                        }
                        supplierList.Add(supplier);
                    }
                }
                // A query that matches no rows returns an empty list, never null.
                return supplierList;
            }
            catch (Exception e)
            {
                // Any failure, including a cast error during mapping, is logged with its full text
                // and rethrown.
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
        }

        /// <summary>
        /// 根据自定义SQL查询
        /// </summary>
        /// <returns></returns>
        private static List<Supplier> GetSuppliersBySql(string sql, params SQLiteParameter[] paramValues)
        {
            // Differs from the overload above only in passing paramValues through to GetDataSet;
            // the row mapping is identical.
            List<Supplier> supplierList = new List<Supplier>();

            try
            {
                // The params array lets callers pass zero or more parameters, and GetDataSet
                // receives them as a single array.
                using (DataTable dt = DBHelper.GetDataSet(sql, paramValues))
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        Supplier supplier = new Supplier();

                        if (DBNull.Value != dr["uId"])
                        {
                            supplier.uid = (long)dr["uId"];
                        }
                        if (DBNull.Value != dr["name"])
                        {
                            supplier.name = (string)dr["name"];
                        }
                        if (DBNull.Value != dr["number"])
                        {
                            supplier.number = (string)dr["number"];
                        }
                        if (DBNull.Value != dr["linkman"])
                        {
                            supplier.linkman = (string)dr["linkman"];
                        }
                        if (DBNull.Value != dr["gender"])
                        {
                            supplier.gender = (string)dr["gender"];
                        }
                        if (DBNull.Value != dr["tel"])
                        {
                            supplier.tel = (string)dr["tel"];
                        }
                        if (DBNull.Value != dr["email"])
                        {
                            supplier.email = (string)dr["email"];
                        }
                        if (DBNull.Value != dr["address"])
                        {
                            supplier.address = (string)dr["address"];
                        }
                        if (DBNull.Value != dr["remarks"])
                        {
                            supplier.remarks = (string)dr["remarks"];
                        }
                        if (DBNull.Value != dr["enable"])
                        {
                            supplier.enable = (long)dr["enable"];
                        }
                        if (DBNull.Value != dr["createdDatetime"])
                        {
                            supplier.createdDatetime = (DateTime?)dr["createdDatetime"];
                        }
                        if (DBNull.Value != dr["updatedDatetime"])
                        {
                            supplier.updatedDatetime = (DateTime?)dr["updatedDatetime"];
                        }
                        supplierList.Add(supplier);
                    }
                }
                // An empty result again gives an empty list, and the DataTable has already been
                // disposed by the using block.
                return supplierList;
            }
            catch (Exception e)
            {
                LoggerFactory.GetLogger().ErrorAsync(e.ToString());
                throw e;
            }
        }

        #endregion
    }
}
