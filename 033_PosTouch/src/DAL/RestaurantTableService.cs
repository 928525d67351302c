/*
 * Reads and writes rows of the SQLite restaurantTable table as RestaurantTable objects, sending
 * each statement to DBHelper with parameters or as built text. Results come back as booleans,
 * single objects, lists or a map from table to markNo. Single writes report success as a count
 * above zero. Batch writes report whatever DBHelper.ExecTSQL returns for two dictionaries keyed by
 * UId. Reads either map a DBThreadDataReader through Reader or map a DataTable row by row in
 * GetRestaurantTablesBySql. Every method with its own catch except GetRestaurantTable logs the
 * exception and rethrows it, and the class holds no state, so calls may come in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Domain.Objects;
using System.Data;

namespace PosTouch.DAL
{
	/// <summary>
	/// Members are internal or private except GetRestaurantTable, which is public.
	/// </summary>
	static class RestaurantTableService
	{
		#region
		/// <summary>
		/// 添加
		/// </summary>
		/// <param name="restaurantTable"></param>
		/// <returns></returns>
        internal static bool AddRestaurantTable(RestaurantTable restaurantTable)
        {
            bool blnRes = false;
            // Only these seven columns are written, so tableOrder, seatingQuantity, tableType and
            // seatingFee are not set by this insert; column list and parameter names must stay in
            // step.
            string sql = "INSERT INTO restaurantTable (uId, restaurantAreaUId, number, name, enable, createdDatetime, updatedDatetime)"
                       + "VALUES (@uId, @restaurantAreaUId, @number, @name, @enable, @createdDatetime, @updatedDatetime)";
            try
            {
                SQLiteParameter[] cmdParameters = new SQLiteParameter[]{
                    new SQLiteParameter("@uId", restaurantTable.UId),
                    new SQLiteParameter("@restaurantAreaUId", restaurantTable.RestaurantAreaUId),
                    new SQLiteParameter("@number", restaurantTable.Number),
                    new SQLiteParameter("@name", restaurantTable.Name),
                    new SQLiteParameter("@enable", restaurantTable.Enable),
                    new SQLiteParameter("@createdDatetime", restaurantTable.CreatedDatetime),
                    new SQLiteParameter("@updatedDatetime", restaurantTable.UpdatedDatetime)
                };

                // True only when DBHelper reports a count above zero; a count of zero gives false
                // without an exception.
                blnRes = DBHelper.ExecuteCommand(sql, cmdParameters) > 0;
            }
            catch (Exception ex)
            {
                // Logs the full exception text and then rethrows, so the caller still sees the
                // failure and blnRes is never returned.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return blnRes;
        }

		/// <summary>
		/// 批量添加
		/// </summary>
		/// <param name="restaurantTableList"></param>
		/// <returns></returns>
        internal static bool AddRestaurantTableList(List<RestaurantTable> restaurantTableList)
        {
            bool blnRes = false;
            string sql = "INSERT INTO restaurantTable (uId, restaurantAreaUId, number, name, enable, createdDatetime, updatedDatetime)"
                       + "VALUES (@uId, @restaurantAreaUId, @number, @name, @enable, @createdDatetime, @updatedDatetime)";
            // Both dictionaries are keyed by the table's UId, pairing each SQL text with its
            // parameter set for DBHelper.ExecTSQL.
            Dictionary<long, string> dictSql = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> dictPara = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                long orderUId = 0;
                foreach (RestaurantTable restaurantTable in restaurantTableList)
                {
                    orderUId = restaurantTable.UId;
                    // A UId already seen keeps its first entry: for UIds 5, 5, 9 only two inserts
                    // are queued, and the second table with UId 5 is dropped without notice.
                    if (!dictSql.ContainsKey(orderUId))
                    {
                        dictSql.Add(orderUId, sql);
                    }
                    SQLiteParameter[] cmdParameters = new SQLiteParameter[]{
                        new SQLiteParameter("@uId", restaurantTable.UId),
                        new SQLiteParameter("@restaurantAreaUId", restaurantTable.RestaurantAreaUId),
                        new SQLiteParameter("@number", restaurantTable.Number),
                        new SQLiteParameter("@name", restaurantTable.Name),
                        new SQLiteParameter("@enable", restaurantTable.Enable),
                        new SQLiteParameter("@createdDatetime", restaurantTable.CreatedDatetime),
                        new SQLiteParameter("@updatedDatetime", restaurantTable.UpdatedDatetime)
                    };
                    // Checked separately but in step with dictSql, so each key ends up with one
                    // SQL text and one parameter array, both taken from its first table.
                    if (!dictPara.ContainsKey(orderUId))
                    {
                        dictPara.Add(orderUId, cmdParameters);
                    }
                }

                // An empty list reaches this call with two empty dictionaries, and the result is
                // whatever DBHelper.ExecTSQL returns for that.
                blnRes = DBHelper.ExecTSQL(dictSql, dictPara);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return blnRes;
        }

		/// <summary>
		/// 根据主键删除
		/// </summary>
		/// <param name="restaurantTable"></param>
		/// <returns></returns>
        internal static bool DeleteRestaurantTable(RestaurantTable restaurantTable)
        {
            // Only the object's UId is used; its other fields play no part in the delete.
            return DeleteRestaurantTableByUId(restaurantTable.UId);
        }

		/// <summary>
		/// 根据主键删除
		/// </summary>
		/// <param name="uId"></param>
		/// <returns></returns>
        internal static bool DeleteRestaurantTableByUId(long uId)
        {
            bool blnRes = false;
            // Removes the row with this UId; the result is false when no such row exists.
            string sql = "DELETE from restaurantTable WHERE UId = @UId";
            try
            {
                SQLiteParameter[] cmdParameters = new SQLiteParameter[] 
            { 
               new SQLiteParameter("@uId", uId) 
            };

                blnRes = DBHelper.ExecuteCommand(sql, cmdParameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return blnRes;
        }

		/// <summary>
		/// 根据主键修改
		/// </summary>
		/// <param name="restaurantTable"></param>
		/// <returns></returns>
        internal static bool ModifyRestaurantTable(RestaurantTable restaurantTable)
        {
            bool blnRes = false;
            // Every column except uId is overwritten from the object, createdDatetime included, so
            // callers must pass the full current row and not just the changed fields.
            string sql = "UPDATE restaurantTable SET restaurantAreaUId = @restaurantAreaUId, number = @number, name = @name, enable = @enable, createdDatetime = @createdDatetime, updatedDatetime = @updatedDatetime WHERE uId = @uId";
            try
            {
                SQLiteParameter[] cmdParameters = new SQLiteParameter[] 
            { 
                new SQLiteParameter("@uId", restaurantTable.UId),
                new SQLiteParameter("@restaurantAreaUId", restaurantTable.RestaurantAreaUId),
                new SQLiteParameter("@number", restaurantTable.Number),
                new SQLiteParameter("@name", restaurantTable.Name),
                new SQLiteParameter("@enable", restaurantTable.Enable),
                new SQLiteParameter("@createdDatetime", restaurantTable.CreatedDatetime),
                new SQLiteParameter("@updatedDatetime", restaurantTable.UpdatedDatetime)
            };

                // False when no row has this uId; no row is inserted in that case.
                blnRes = DBHelper.ExecuteCommand(sql, cmdParameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return blnRes;
        }


		/// <summary>
		/// 根据主键批量修改
		/// </summary>
		/// <param name="restaurantTableList"></param>
		/// <returns></returns>
        internal static bool ModifyRestaurantTables(List<RestaurantTable> restaurantTableList)
        {
            bool blnRes = false;
            string sql = "UPDATE restaurantTable SET restaurantAreaUId = @restaurantAreaUId, number = @number, name = @name, enable = @enable, createdDatetime = @createdDatetime, updatedDatetime = @updatedDatetime WHERE uId = @uId";

            
            Dictionary<long, string> dictSql = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> dictPara = new Dictionary<long, SQLiteParameter[]>();
            try
            {
                long orderUId = 0;
                foreach (RestaurantTable restaurantTable in restaurantTableList)
                {
                    orderUId = restaurantTable.UId;
                    // As in AddRestaurantTableList, the first table with a given UId wins and
                    // later duplicates are skipped, so two edits of one table in one list apply
                    // only the first.
                    if (!dictSql.ContainsKey(orderUId))
                    {
                        dictSql.Add(orderUId, sql);
                    }
                    SQLiteParameter[] cmdParameters = new SQLiteParameter[]{
                        new SQLiteParameter("@uId", restaurantTable.UId),
                        new SQLiteParameter("@restaurantAreaUId", restaurantTable.RestaurantAreaUId),
                        new SQLiteParameter("@number", restaurantTable.Number),
                        new SQLiteParameter("@name", restaurantTable.Name),
                        new SQLiteParameter("@enable", restaurantTable.Enable),
                        new SQLiteParameter("@createdDatetime", restaurantTable.CreatedDatetime),
                        new SQLiteParameter("@updatedDatetime", restaurantTable.UpdatedDatetime)
                    };
                    if (!dictPara.ContainsKey(orderUId))
                    {
                        dictPara.Add(orderUId, cmdParameters);
                    }
                }

                // All queued updates go to DBHelper.ExecTSQL in one call, and its result is
                // returned as is.
                blnRes = DBHelper.ExecTSQL(dictSql, dictPara);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return blnRes;
        }





		/// <summary>
		/// 获取全部
		/// </summary>
		/// <returns></returns>
        internal static IList<RestaurantTable> GetAllRestaurantTables()
        {
            // There is no ORDER BY, so the list follows whatever order SQLite returns, and mapping
            // goes through the DataTable path, which leaves seatingFee unset.
            string sql = "SELECT * FROM restaurantTable";
            return GetRestaurantTablesBySql(sql);
        }

		/// <summary>
		/// 根据主键获取
		/// </summary>
		/// <param name="uId"></param>
		/// <returns></returns>
        internal static RestaurantTable GetRestaurantTableByUId(long uId)
        {
            string sql = "SELECT * FROM restaurantTable WHERE UId = @UId";

            try
            {
                // Only the first row is read; the using block disposes the reader on both return
                // paths and when an exception leaves it.
                using (DBThreadDataReader dr = DBHelper.GetReader(sql, new SQLiteParameter[] { new SQLiteParameter("@UId", uId) }))
                {
                    if (dr.Read())
                    {
                        return Reader(dr);
                    }
                    else
                    {
                        // A missing UId yields null here, unlike the name lookups below, which
                        // return a blank object.
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// reader
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        static private RestaurantTable Reader(DBThreadDataReader reader)
        {
            // Maps the current reader row into a new RestaurantTable, setting a property only when
            // its column is not DBNull, so a null column leaves that property as the constructor
            // left it. Each cast unboxes, so the provider must return exactly that type for the
            // column or an InvalidCastException is thrown.
            RestaurantTable model = new RestaurantTable();
            if (DBNull.Value != reader["uId"])
            {
                model.UId = (long)reader["uId"];
            }
            if (DBNull.Value != reader["restaurantAreaUId"])
            {
                model.RestaurantAreaUId = (long)reader["restaurantAreaUId"];
            }
            if (DBNull.Value != reader["number"])
            {
                model.Number = (string)reader["number"];
            }
            if (DBNull.Value != reader["name"])
            {
                model.Name = (string)reader["name"];
            }
            if (DBNull.Value != reader["enable"])
            {
                model.Enable = (int)reader["enable"];
            }
            if (DBNull.Value != reader["createdDatetime"])
            {
                model.CreatedDatetime = (DateTime)reader["createdDatetime"];
            }
            if (DBNull.Value != reader["updatedDatetime"])
            {
                model.UpdatedDatetime = (DateTime)reader["updatedDatetime"];
            }
            // tableOrder, seatingQuantity, tableType and seatingFee are read here but are not
            // written by any insert or update statement in this class.
            if (DBNull.Value != reader["tableOrder"])
            {
                model.tableOrder = (int)reader["tableOrder"];
            }
            if (DBNull.Value != reader["seatingQuantity"])
            {
                model.seatingQuantity = (int)reader["seatingQuantity"];
            }
            if (DBNull.Value != reader["tableType"])
            {
                model.tableType = (int)reader["tableType"];
            }
            if (DBNull.Value != reader["seatingFee"])
            {
                // seatingFee is the only field read through a nullable decimal cast.
                model.seatingFee = (decimal?)reader["seatingFee"];
            }
            return model;
        }

        /// <summary>
        /// Runs the given SQL text through DBHelper.GetDataSet and maps each DataRow the way Reader
        /// does, except that seatingFee is not read. The DataTable is disposed after all rows are
        /// mapped, and an empty result gives an empty list, never null.
        /// </summary>
        static private IList<RestaurantTable> GetRestaurantTablesBySql(string safeSql)
        {
            IList<RestaurantTable> list = new List<RestaurantTable>();
            try
            {
                using (DataTable dt = DBHelper.GetDataSet(safeSql))
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        RestaurantTable model = new RestaurantTable();
                        if (DBNull.Value != row["uId"])
                        {
                            model.UId = (long)row["uId"];
                        }
                        if (DBNull.Value != row["restaurantAreaUId"])
                        {
                            model.RestaurantAreaUId = (long)row["restaurantAreaUId"];
                        }
                        if (DBNull.Value != row["number"])
                        {
                            model.Number = (string)row["number"];
                        }
                        if (DBNull.Value != row["name"])
                        {
                            model.Name = (string)row["name"];
                        }
                        if (DBNull.Value != row["enable"])
                        {
                            model.Enable = (int)row["enable"];
                        }
                        if (DBNull.Value != row["createdDatetime"])
                        {
                            model.CreatedDatetime = (DateTime)row["createdDatetime"];
                        }
                        if (DBNull.Value != row["updatedDatetime"])
                        {
                            model.UpdatedDatetime = (DateTime)row["updatedDatetime"];
                        }
                        if (DBNull.Value != row["tableOrder"])
                        {
                            model.tableOrder = (int)row["tableOrder"];
                        }
                        if (DBNull.Value != row["seatingQuantity"])
                        {
                            model.seatingQuantity = (int)row["seatingQuantity"];
                        }
                        if (DBNull.Value != row["tableType"])
                        {
                            model.tableType = (int)row["tableType"];
                        }
                        list.Add(model);
                    }
                }
                return list;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Same mapping as the single-argument overload, with the parameters passed on to
        /// DBHelper.GetDataSet.
        /// </summary>
        static private IList<RestaurantTable> GetRestaurantTablesBySql(string sql, params SQLiteParameter[] paramValues)
        {
            IList<RestaurantTable> list = new List<RestaurantTable>();
            try
            {
                using (DataTable dt = DBHelper.GetDataSet(sql, paramValues))
                {
                    foreach (DataRow row in dt.Rows)
                    {
                        RestaurantTable model = new RestaurantTable();
                        if (DBNull.Value != row["uId"])
                        {
                            model.UId = (long)row["uId"];
                        }
                        if (DBNull.Value != row["restaurantAreaUId"])
                        {
                            model.RestaurantAreaUId = (long)row["restaurantAreaUId"];
                        }
                        if (DBNull.Value != row["number"])
                        {
                            model.Number = (string)row["number"];
                        }
                        if (DBNull.Value != row["name"])
                        {
                            model.Name = (string)row["name"];
                        }
                        if (DBNull.Value != row["enable"])
                        {
                            model.Enable = (int)row["enable"];
                        }
                        if (DBNull.Value != row["createdDatetime"])
                        {
                            model.CreatedDatetime = (DateTime)row["createdDatetime"];
                        }
                        if (DBNull.Value != row["updatedDatetime"])
                        {
                            model.UpdatedDatetime = (DateTime)row["updatedDatetime"];
                        }
                        if (DBNull.Value != row["tableOrder"])
                        {
                            model.tableOrder = (int)row["tableOrder"];
                        }
                        if (DBNull.Value != row["seatingQuantity"])
                        {
                            model.seatingQuantity = (int)row["seatingQuantity"];
                        }
                        if (DBNull.Value != row["tableType"])
                        {
                            model.tableType = (int)row["tableType"];
                        }
                        list.Add(model);
                    }
                }
                return list;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }


        #endregion



		/// <summary>
		/// 根据区域UID删除桌台信息
		/// </summary>
		/// <param name="areaUId"></param>
		/// <returns></returns>
        internal static bool DeleteRestaurantTableByAreaUId(long areaUId)
        {
            bool blnRes = false;
            // Removes every table of the area at once; true when at least one row went, false for
            // an area with no tables.
            string sql = "DELETE from restaurantTable WHERE restaurantAreaUId = @AreaUId";
            try
            {
                SQLiteParameter[] cmdParameters = new SQLiteParameter[] 
            { 
               new SQLiteParameter("@AreaUId", areaUId) 
            };

                blnRes = DBHelper.ExecuteCommand(sql, cmdParameters) > 0;
            }
            catch (Exception ex)
            {
                // Only the message is logged here, not the full text with stack trace as in the
                // methods above; the exception is still rethrown.
                LoggerFactory.GetLogger().ErrorAsync(ex.Message);
                throw ex;
            }
            return blnRes;
        }

        /// <summary>
        /// 根据桌台UID列表查询桌台信息
        /// </summary>
        /// <returns></returns>
        internal static List<RestaurantTable> GetRestaurantTableByTableUIds(string tableUIds, int tableType)
        {
            List<RestaurantTable> list = new List<RestaurantTable>();
            // tableUIds must be one string with a semicolon after every id, such as "12;305;". A
            // row matches when the text contains its whole UId followed by ';', so "12;" and "305;"
            // match here. An id with no semicolon after it is never matched. A null tableType
            // counts as type 0.
            string sql = "SELECT * FROM restaurantTable WHERE ifnull(tableType,0)=@tableType and ';'||@TableUIds LIKE '%;'||UId||';%' ORDER BY tableOrder";
            try
            {
                SQLiteParameter[] cmdParameters = new SQLiteParameter[] 
            { 
                new SQLiteParameter("@TableUIds", tableUIds), 
                new SQLiteParameter("@tableType", tableType) 
            };
                // Rows come back ordered by tableOrder and each is mapped by Reader; no match
                // gives an empty list.
                using (DBThreadDataReader dr = DBHelper.GetReader(sql, cmdParameters))
                {
                    while (dr.Read())
                    {
                        list.Add(Reader(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.Message);
                throw ex;
            }
            return list;
        }

        /// <summary>
        /// Gets restaurant table by table uids.
        /// </summary>
        /// <param name="tableUids">The table uids.</param>
        /// <returns></returns>
        internal static List<RestaurantTable> GetRestaurantTableByTableUIds(IEnumerable<long> tableUids)
        {
            List<RestaurantTable> list = new List<RestaurantTable>();
            // A null or empty sequence returns an empty list before any SQL runs, which also keeps
            // the IN clause from being empty. Count() and the later string.Join each walk the
            // sequence, so it is enumerated twice.
            if (tableUids == null || tableUids.Count() == 0)
            {
                return list;
            }

            // The ids are written into the text as numbers joined by commas, so {3, 7} gives "uid
            // In (3,7)". A repeated id only repeats inside the list, and its row still comes back
            // once.
            string sql = string.Format("SELECT * FROM restaurantTable WHERE uid In ({0}) ORDER BY tableOrder", string.Join(",", tableUids));
            try
            {
                using (DBThreadDataReader dr = DBHelper.GetReader(sql))
                {
                    while (dr.Read())
                    {
                        list.Add(Reader(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.Message);
                throw ex;
            }
            return list;
        }

        /// <summary>
        /// 根据区域UID查询桌台信息
        /// </summary>
        /// <returns></returns>
        internal static List<RestaurantTable> GetRestaurantTableByAreaUId(long areaUId, string key, int tableType)
        {
            List<RestaurantTable> list = new List<RestaurantTable>();
            // By default this lists every table in the area with the given type, where a null
            // tableType counts as type 0.
            string sql = "SELECT * FROM restaurantTable WHERE restaurantAreaUId = @AreaUId and ifnull(tableType,0)=@tableType ORDER BY tableOrder";

            try
            {
                SQLiteParameter[] cmdParameters = null;

                // A null or empty key means no name filter. Otherwise the name must equal the key
                // exactly, so this is not a partial search.
                if (string.IsNullOrEmpty(key))
                {
                    cmdParameters = new SQLiteParameter[] 
                    { 
                        new SQLiteParameter("@AreaUId", areaUId), 
                        new SQLiteParameter("@tableType", tableType) 
                    };
                }
                else
                {
                    sql = "SELECT * FROM restaurantTable WHERE restaurantAreaUId = @AreaUId and ifnull(tableType,0)=@tableType AND name == @Key ORDER BY tableOrder";
                    cmdParameters = new SQLiteParameter[] 
                    { 
                        new SQLiteParameter("@AreaUId", areaUId), 
                        new SQLiteParameter("@Key", key),
                        new SQLiteParameter("@tableType", tableType) 
                    };
                }


                using (DBThreadDataReader dr = DBHelper.GetReader(sql, cmdParameters))
                {
                    while (dr.Read())
                    {
                        list.Add(Reader(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.Message);
                throw ex;
            }
            return list;
        }

        /// <summary>
        /// 根据桌台名称查询桌台信息
        /// </summary>
        /// <returns></returns>
        internal static RestaurantTable GetAllRestaurantTableByKeyword(string key, int tableType)
        {
            // Starts from a blank RestaurantTable, which is what the caller gets for an empty key
            // or for no match, never null.
            RestaurantTable restaurantTable = new RestaurantTable();
            if (string.IsNullOrEmpty(key))
            {
                return restaurantTable;
            }

            // Searches all areas at once; a null tableType counts as 0.
            string sql = "SELECT * FROM restaurantTable WHERE ifnull(tableType,0)=@tableType AND name == @Key";

            try
            {
                SQLiteParameter[] cmdParameters = cmdParameters = new SQLiteParameter[] 
                    { 
                        new SQLiteParameter("@Key", key),
                        new SQLiteParameter("@tableType", tableType) 
                    };

                using (DBThreadDataReader dr = DBHelper.GetReader(sql, cmdParameters))
                {
                    // Several tables of one type can share a name, and the loop overwrites on
                    // every row, so the last row read is the one returned.
                    while (dr.Read())
                    {
                        restaurantTable = Reader(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.Message);
                throw ex;
            }
            return restaurantTable;
        }


        /// <summary>
        /// 获取桌台信息
        /// </summary>
        /// <returns></returns>
        internal static Dictionary<long, List<long>> GetTableMap(int tableType)
        {
            // Maps each table UId to the markNo values of the hangorder rows that list that table.
            Dictionary<long, List<long>> dic = new Dictionary<long, List<long>>();
            // hangorder.tableUId holds semicolon-ended ids and is matched the same way as in
            // GetRestaurantTableByTableUIds, while GROUP BY keeps each markNo and table pair once.
            // Example: an order with markNo 101 and tableUId "4;9;" adds 101 to the lists of
            // tables 4 and 9.
            string sql = @"SELECT t.[uId], o.[markNo] FROM restaurantTable t INNER JOIN hangorder o ON ';'||o.tableUId LIKE '%;'||t.UId||';%' where ifnull(tableType,0)=@tableType GROUP BY markNO, t.[uId]";

            try
            {
                using (DBThreadDataReader dr = DBHelper.GetReader(sql, new SQLiteParameter[] { new SQLiteParameter("@tableType", tableType) }))
                {
                    while (dr.Read())
                    {
                        long tableUid = 0;
                        long markNo = 0;
                        // A null uId or markNo becomes 0, so such rows gather under key 0 or add a
                        // 0 to a table's list.
                        if (DBNull.Value != dr["uId"])
                        {
                            tableUid = Convert.ToInt64(dr["uId"]);
                        }

                        if (DBNull.Value != dr["markNo"])
                        {
                            markNo = Convert.ToInt64(dr["markNo"]);
                        }

                        // The list is created the first time a table is seen and appended to
                        // afterwards. A table with no matching hang order gets no key at all, not
                        // an empty list.
                        if (dic.ContainsKey(tableUid))
                        {
                            dic[tableUid].Add(markNo);
                        }
                        else
                        {
                            List<long> list = new List<long>();
                            list.Add(markNo);
                            dic.Add(tableUid, list);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.Message);
                throw ex;
            }



            // An empty dictionary comes back when no hang order matches any table of this type.
            return dic;
        }
        #region 后台数据


        public static RestaurantTable GetRestaurantTable(string areaName, string tableName, int tableType)
        {
            RestaurantTable table = new RestaurantTable();
            // Finds a table by its own name and its area's name together, since a table name alone
            // may repeat across areas; LIMIT 1 takes one row if several match.
            string sql = "SELECT t.* FROM restaurantTable t INNER JOIN restaurantArea a ON t.[restaurantAreaUId] = a.[uid] WHERE ifnull(t.tableType,0)=@tableType and t.name = @TableName AND a.[name] = @AreaName LIMIT 1";
            SQLiteParameter[] cmdParameters = new SQLiteParameter[] 
            { 
                new SQLiteParameter("@TableName", tableName),
                new SQLiteParameter("@AreaName", areaName),
                new SQLiteParameter("@tableType", tableType) 
            };
            try
            {

                using (DBThreadDataReader dr = DBHelper.GetReader(sql, cmdParameters))
                {
                    if (dr.Read())
                    {
                        table = Reader(dr);
                    }

                }
            }
            catch (Exception ex)
            {
                // Unlike the rest of the class, a failure here is only logged and not rethrown, so
                // the caller gets the blank table and cannot tell an error from no match.
                LoggerFactory.GetLogger().ErrorAsync(ex.Message);
            }
            return table;

        } 
        #endregion
    }
}
