/*
 * Reads and writes rows of the restaurantArea SQLite table and maps each row to a RestaurantArea
 * object. Single-row inserts, updates and deletes go through DBHelper.ExecuteCommand and report
 * success when at least one row changed. List inserts and updates build two dictionaries keyed by
 * UId, one holding the SQL text and one holding the parameters, and pass both to DBHelper.ExecTSQL
 * in a single call. Queries left-join restaurantTable to count the enabled tables in each area,
 * and they filter on areaType with a null value treated as 0. Methods that catch an exception log
 * it through LoggerFactory and then rethrow it, so callers still see the failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;

using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;

namespace PosTouch.DAL
{
    /// <summary>
    /// Holds no fields. Each call builds its own SQL text and parameter array, so calls share no
    /// state beyond what DBHelper keeps.
    /// </summary>
    internal static class RestaurantAreaService
    {
        /// <summary>
        /// areaType is not in the column list, so the inserted row gets whatever default the table
        /// defines for that column.
        /// </summary>
        internal static bool AddRestaurantArea(RestaurantArea restaurantArea)
        {
            bool success = false;
            string sql = @"INSERT INTO restaurantArea (uId, name, userId)VALUES (@uId, @name, @userId)";

            try
            {
                SQLiteParameter[] SQLiteParameters =
				{
					new SQLiteParameter("@uId", restaurantArea.UId),
					new SQLiteParameter("@name", restaurantArea.Name),
					new SQLiteParameter("@userId", restaurantArea.UserId)
				};

                // An insert that affects no rows yields false instead of throwing; only database
                // errors reach the catch below.
                success = DBHelper.ExecuteCommand(sql, SQLiteParameters) > 0;
            }
            catch (Exception ex)
            {
                // The value returned by the log call is ignored, and the exception is then
                // rethrown so the caller still sees the failure.
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return success;
        }

        /// <summary>
        /// The SQL text and the parameters are keyed by UId, so items that share a UId become a
        /// single statement that uses the first item's values. For example, UIds 5, 7, 5 produce
        /// two statements, for 5 and 7. An empty list hands two empty dictionaries to ExecTSQL.
        /// </summary>
        internal static bool AddRestaurantAreaList(List<RestaurantArea> restaurantAreaList)
        {
            bool success = false;
            string sql = @"INSERT INTO restaurantArea (uId, name, userId)VALUES (@uId, @name, @userId)";
            // ExecTSQL receives this map together with dic_Key2Parameters, so both maps must hold
            // the same keys; each key's value here is the same insert text.
            Dictionary<long, String> dic_Key2sql = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> dic_Key2Parameters = new Dictionary<long, SQLiteParameter[]>();

            try
            {
                long id = 0;
                foreach (RestaurantArea item in restaurantAreaList)
                {
                    id = item.UId;

                    // Dictionary.Add throws on a repeated key, so this check, and the matching one
                    // for the parameters, lets a repeated UId pass silently.
                    if (!dic_Key2sql.ContainsKey(id))
                    {
                        dic_Key2sql.Add(id, sql);
                    }

                    SQLiteParameter[] SQLiteParameters =
				    {
					    new SQLiteParameter("@uId", item.UId),
					    new SQLiteParameter("@name", item.Name),
					    new SQLiteParameter("@userId", item.UserId)
				    };

                    if (!dic_Key2Parameters.ContainsKey(id))
                    {
                        dic_Key2Parameters.Add(id, SQLiteParameters);
                    }
                }

                // All collected statements go to ExecTSQL in one call, and its boolean result is
                // returned unchanged.
                success = DBHelper.ExecTSQL(dic_Key2sql, dic_Key2Parameters);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return success;
        }

        /// <summary>
        /// Only the UId of the passed object is used, so its other fields do not affect which row
        /// is removed.
        /// </summary>
        internal static bool DeleteRestaurantArea(RestaurantArea restaurantArea)
        {
            return DeleteRestaurantAreaByUId(restaurantArea.UId);
        }

        internal static bool DeleteRestaurantAreaByUId(long uId)
        {
            bool success = false;
            string sql = @"DELETE from restaurantArea WHERE UId = @UId";

            try
            {
                SQLiteParameter[] SQLiteParameters =
				{
					new SQLiteParameter("@uId", uId)
				};

                // Returns false when no row has the given UId, so deleting a missing area is not
                // treated as an error.
                success = DBHelper.ExecuteCommand(sql, SQLiteParameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return success;
        }

        /// <summary>
        /// Matches the row on uId and overwrites name and userId. areaType is left unchanged, and
        /// the method returns false when no row has that uId.
        /// </summary>
        internal static bool ModifyRestaurantArea(RestaurantArea restaurantArea)
        {
            bool success = false;
            string sql = @"UPDATE restaurantArea SET name = @name, userId = @userId WHERE uId = @uId";

            try
            {
                SQLiteParameter[] SQLiteParameters =
				{
					new SQLiteParameter("@uId", restaurantArea.UId),
					new SQLiteParameter("@name", restaurantArea.Name),
					new SQLiteParameter("@userId", restaurantArea.UserId)
				};

                success = DBHelper.ExecuteCommand(sql, SQLiteParameters) > 0;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
            return success;
        }

        /// <summary>
        /// Follows the same per-UId rules as AddRestaurantAreaList: a repeated UId is updated once,
        /// using the first item's name and userId.
        /// </summary>
        internal static bool ModifyRestaurantAreas(List<RestaurantArea> restaurantAreaList)
        {
            bool success = false;
            string sql = @"UPDATE restaurantArea SET name = @name, userId = @userId WHERE uId = @uId";
            Dictionary<long, String> dic_Key2sql = new Dictionary<long, string>();
            Dictionary<long, SQLiteParameter[]> dic_Key2Parameters = new Dictionary<long, SQLiteParameter[]>();

            try
            {
                long id = 0;
                foreach (RestaurantArea item in restaurantAreaList)
                {
                    id = item.UId;

                    if (!dic_Key2sql.ContainsKey(id))
                    {
                        dic_Key2sql.Add(id, sql);
                    }

                    SQLiteParameter[] SQLiteParameters =
				    {
					    new SQLiteParameter("@uId", item.UId),
					    new SQLiteParameter("@name", item.Name),
					    new SQLiteParameter("@userId", item.UserId)
				    };

                    if (!dic_Key2Parameters.ContainsKey(id))
                    {
                        dic_Key2Parameters.Add(id, SQLiteParameters);
                    }
                }

                success = DBHelper.ExecTSQL(dic_Key2sql, dic_Key2Parameters);
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }

            return success;
        }

        /// <summary>
        /// The left join keeps areas that have no enabled tables, and count(b.restaurantAreaUId)
        /// counts only matched rows, so such areas get 0. For example, an area with three tables,
        /// one of them with enable = 0, gets tableCount 2. The ifnull call lets rows with a null
        /// areaType match areaType 0.
        /// </summary>
        internal static IList<RestaurantArea> GetAllRestaurantAreas(int areaType)
        {
            string sql = @"SELECT a.*,count(b.restaurantAreaUId) tableCount FROM restaurantArea  a
left join restaurantTable b on a.uId == b.restaurantAreaUId and b.enable = 1
where ifnull(a.areaType,0)=@areaType
 group by a.uId
";
            return GetRestaurantAreasBySql(sql, new SQLiteParameter("@areaType", areaType));
        }



        /// <summary>
        /// The count query wraps the same grouped query, so recordCount is the number of areas, not
        /// the number of tables. areaType is an int that is formatted straight into both SQL
        /// strings.
        /// </summary>
        internal static IList<RestaurantArea> GetRestaurantAreaListPager(int areaType, ref int recordCount, int pageIndex, int pageSize)
        {
            List<RestaurantArea> restaurantList = new List<RestaurantArea>();
            string sqlCount = string.Format(@"SELECT COUNT(*) FROM  (SELECT a.*,count(b.restaurantAreaUId) FROM restaurantArea  a
left join restaurantTable b on a.uId == b.restaurantAreaUId and b.enable = 1
where ifnull(a.areaType, 0)= {0}
 group by a.uId)", areaType);
            string sql = string.Format(@"SELECT a.*,count(b.restaurantAreaUId) tableCount FROM restaurantArea  a
left join restaurantTable b on a.uId == b.restaurantAreaUId and b.enable = 1
where ifnull(a.areaType,0)= {0}
 group by a.uId", areaType);

            // ExecutePager receives recordCount by reference, so the total it sets reaches the
            // caller, and the using block disposes the reader after the page is read.
            using (DBThreadDataReader reader = DBHelper.ExecutePager(ref recordCount, pageIndex, pageSize, sql, sqlCount))
            {
                while (reader.Read())
                {
                    restaurantList.Add(Reader(reader));
                }
            }

            return restaurantList;
        }

        /// <summary>
        /// Returns null when no row has that UId. Database errors are logged and then rethrown.
        /// </summary>
        internal static RestaurantArea GetRestaurantAreaByUId(long uId)
        {
            string sql = @"SELECT * FROM restaurantArea WHERE UId = @UId";

            try
            {
                using (DBThreadDataReader reader = DBHelper.GetReader(sql,
                                                    new SQLiteParameter("@UId", uId)))
                {
                    // Only the first row is mapped; because the lookup is by UId, at most one row
                    // is expected.
                    return reader.Read() ? Reader(reader) : null;
                }
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Maps the reader's current row. A column that holds DBNull leaves the matching property
        /// at its default value instead of throwing on the cast.
        /// </summary>
        private static RestaurantArea Reader(DBThreadDataReader reader)
        {
            RestaurantArea restaurantArea = new RestaurantArea();

            if (DBNull.Value != reader["uId"])
            {
                restaurantArea.UId = (long)reader["uId"];
            }
            if (DBNull.Value != reader["name"])
            {
                restaurantArea.Name = (string)reader["name"];
            }
            if (DBNull.Value != reader["userId"])
            {
                restaurantArea.UserId = (long)reader["userId"];
            }
            if (DBNull.Value != reader["areaType"])
            {
                restaurantArea.areaType = (int)reader["areaType"];
            }
            // tableCount is read through GetValue, with 0 passed as the fallback value.
            restaurantArea.TableCount = reader.GetValue<int>("tableCount", 0);
            return restaurantArea;
        }

        private static IList<RestaurantArea> GetRestaurantAreasBySql(string safeSql)
        {
            List<RestaurantArea> restaurantAreaList = new List<RestaurantArea>();

            try
            {
                using (DataTable dt = DBHelper.GetDataSet(safeSql))
                {
                    foreach (DataRow rdr in dt.Rows)
                    {
                        RestaurantArea restaurantArea = new RestaurantArea();

                        if (DBNull.Value != rdr["uId"])
                        {
                            restaurantArea.UId = (long)rdr["uId"];
                        }

                        if (DBNull.Value != rdr["name"])
                        {
                            restaurantArea.Name = (string)rdr["name"];
                        }

                        if (DBNull.Value != rdr["userId"])
                        {
                            restaurantArea.UserId = (long)rdr["userId"];
                        }

                        try
                        {
                            if (DBNull.Value != rdr["tableCount"])
                            {
                                restaurantArea.TableCount = int.Parse(rdr["tableCount"].ToString());
                            }
                        }
                        catch
                        {
                        }
                        restaurantAreaList.Add(restaurantArea);
                    }
                }
                return restaurantAreaList;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Used by GetAllRestaurantAreas. It loads the whole result into a DataTable before mapping
        /// it, and null columns leave the matching properties at their defaults.
        /// </summary>
        private static IList<RestaurantArea> GetRestaurantAreasBySql(string sql, params SQLiteParameter[] paramValues)
        {
            List<RestaurantArea> restaurantAreaList = new List<RestaurantArea>();

            try
            {
                using (DataTable dt = DBHelper.GetDataSet(sql, paramValues))
                {
                    foreach (DataRow rdr in dt.Rows)
                    {
                        RestaurantArea restaurantArea = new RestaurantArea();

                        if (DBNull.Value != rdr["uId"])
                        {
                            restaurantArea.UId = (long)rdr["uId"];
                        }

                        if (DBNull.Value != rdr["name"])
                        {
                            restaurantArea.Name = (string)rdr["name"];
                        }

                        if (DBNull.Value != rdr["userId"])
                        {
                            restaurantArea.UserId = (long)rdr["userId"];
                        }

                        // tableCount and areaType share one try block with an empty catch. If
                        // either conversion throws, the remaining assignment is skipped and the
                        // area is still added to the list.
                        try
                        {
                            if (DBNull.Value != rdr["tableCount"])
                            {
                                // The count value is turned into a string and then parsed, so any
                                // numeric type the provider returns converts to int.
                                restaurantArea.TableCount = Convert.ToInt32(rdr["tableCount"].ToString());
                            }
                            if (DBNull.Value != rdr["areaType"])
                            {
                                restaurantArea.areaType = (int)(rdr["areaType"] == null ? 0 : rdr["areaType"]);
                            }
                        }
                        catch
                        {

                        }
                        restaurantAreaList.Add(restaurantArea);
                    }
                }
                return restaurantAreaList;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Counts only restaurantArea rows and does no join, so tables have no effect on the
        /// result. A null areaType is counted under 0, the same as in the list queries.
        /// </summary>
        internal static int GetRestaurantAreaCount(int areaType)
        {
            return Convert.ToInt32(DBHelper.GetScalarX("SELECT COUNT(1) FROM restaurantArea where ifnull(areaType,0)=@areaType",
                                                    new SQLiteParameter("@areaType", areaType)));
        }
    }
}
