/*
 * Reads and deletes stockFlowOutNotify and stockFlowOutReturnNotify records in SQLite, and reads
 * the StockFlowItemSN and StockFlowItemBatch rows of a stock flow. There are two read paths. The
 * list methods stream a few columns through DataProviders.DBHelper.GetReader and fill objects one
 * column at a time, so Items is never set. The by-id methods load the whole row into a DataTable
 * and build the object with a private Create helper, which also decodes the items column. Read
 * methods log and rethrow, while delete methods log and return false.
 */
using Newtonsoft.Json;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Objects.ProductArrival;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Linq;

namespace PeltaLin.Domain.Repositories.Implementations
{
    public class ProductArrivalRepository : IProductArrivalRepository
    {
        /// <summary>
        /// Only id, company and dateTime are selected, so Items on each result is left as the
        /// constructor set it. Use GetStockFlowOutReturnNotifyById to get the items.
        /// </summary>
        public List<StockFlowOutReturnNotify> GetStockFlowOutReturnNotifys()
        {
            List<StockFlowOutReturnNotify> list = new List<StockFlowOutReturnNotify>();
            string SQL = "SELECT id,company,dateTime FROM stockFlowOutReturnNotify";
            try
            {
                // The using block disposes the reader even when a conversion inside the loop
                // throws.
                using (var reader = DataProviders.DBHelper.GetReader(SQL))
                {
                    while (reader.Read())
                    {
                        StockFlowOutReturnNotify st = new StockFlowOutReturnNotify();
                        // Each column is compared to DBNull first because Convert.ToInt64 and
                        // Convert.ToDateTime throw on DBNull and Convert.ToString turns it into an
                        // empty string. With the check, a NULL company leaves Company untouched
                        // rather than setting it to "".
                        if (DBNull.Value != reader["id"])
                            st.Id = Convert.ToInt64(reader["id"]);
                        if (DBNull.Value != reader["company"])
                            st.Company = Convert.ToString(reader["company"]);
                        if (DBNull.Value != reader["dateTime"])
                            st.DateTime = Convert.ToDateTime(reader["dateTime"]);
                        list.Add(st);
                    }

                }


                return list;
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                // The exception is logged and then rethrown, so callers of the read methods must
                // handle failures themselves.
                throw ex;
            }
        }

        public StockFlowOutReturnNotify GetStockFlowOutReturnNotifyById(long id)
        {
            string sqlTagets = "SELECT * FROM stockFlowOutReturnNotify where id = @id";
            try
            {
                DataTable findDataTable;
                using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.SQLite))
                {
                    findDataTable = connection.GetDataTable(sqlTagets, new SQLiteParameter("@id",id));
                }
                // Mapping happens after the connection is disposed. FirstOrDefault returns null
                // when no row has this id.
                return findDataTable
                    .ToObjects(row => CreateStockFlowOutReturnNotify(row))
                    .FirstOrDefault();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }
        public long Id { get; set; }
        public string Company { get; set; }
        public DateTime DateTime { get; set; }
        public List<StockFlowOutReturnNotifyItem> Items { get; set; }
        /// <summary>
        /// Builds the full notice from one row. The items column is passed through
        /// JsonHelper.ToObject twice: first into a string, then from that string into the item
        /// list. This fits a column that holds the item array as JSON which was itself serialized
        /// as a JSON string.
        /// </summary>
        private StockFlowOutReturnNotify CreateStockFlowOutReturnNotify(DataRow row)
        {

            return new StockFlowOutReturnNotify
            {
                Id = row.GetValue<long>("id"),
                Company = row.GetValue<string>("company"),
                DateTime = row.GetValue<DateTime>("dateTime"),
                Items = JsonHelper.ToObject<List<StockFlowOutReturnNotifyItem>>(JsonHelper.ToObject<string>(row.GetValue<string>("items"))),
            };
        }

        /// <summary>
        /// Returns true when at least one row was deleted, and false for an id that does not exist.
        /// SQLiteException and other exceptions are caught separately only to log different
        /// messages, and both leave the result false.
        /// </summary>
        public bool DeleteStockFlowOutReturnNotifyById(long id)
        {
            bool flag = false;
            string sqlTagets = "DELETE FROM stockFlowOutReturnNotify WHERE id = @id";
            try
            {
                using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.SQLite))
                {
                    int count = connection.ExecuteNonQuery(sqlTagets, new SQLiteParameter("@id", id));
                    flag = count > 0 ? true : false;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据id删除调货退货数据(sql)：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据id删除调货退货数据：" + ex.ToString());
            }
            return flag;
        }

        /// <summary>
        /// Works the same way as GetStockFlowOutReturnNotifys, but also reads the type column,
        /// which is converted with Convert.ToInt32 when it is not NULL. Items stays unset here too.
        /// </summary>
        public List<StockFlowOutNotify> GetStockFlowOutNotifys()
        {
            List<StockFlowOutNotify> list = new List<StockFlowOutNotify>();
            string SQL = "SELECT id,company,dateTime,type FROM stockFlowOutNotify";
            try
            {
                using (var reader = DataProviders.DBHelper.GetReader(SQL))
                {
                    while (reader.Read())
                    {
                        StockFlowOutNotify st = new StockFlowOutNotify();
                        if (DBNull.Value != reader["id"])
                            st.Id = Convert.ToInt64(reader["id"]);
                        if (DBNull.Value != reader["company"])
                            st.Company = Convert.ToString(reader["company"]);
                        if (DBNull.Value != reader["dateTime"])
                            st.DateTime = Convert.ToDateTime(reader["dateTime"]);
                        if (DBNull.Value != reader["type"])
                            st.Type = Convert.ToInt32(reader["type"]);
                        list.Add(st);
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
        /// Loads the full row, including items and type, and returns null when no row matches.
        /// Errors are logged and rethrown.
        /// </summary>
        public StockFlowOutNotify GetStockFlowOutNotifyById(long id)
        {
            string sqlTagets = "SELECT * FROM stockFlowOutNotify where id = @id";
            try
            {
                DataTable findDataTable;
                using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.SQLite))
                {
                    findDataTable = connection.GetDataTable(sqlTagets, new SQLiteParameter("@id", id));
                }
                return findDataTable
                    .ToObjects(row => CreateStockFlowOutNotify(row))
                    .FirstOrDefault();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }


        /// <summary>
        /// Same contract as DeleteStockFlowOutReturnNotifyById: true only if the count of deleted
        /// rows is above zero, and false on any caught exception.
        /// </summary>
        public bool DeleteStockFlowOutNotifyById(long id)
        {
            bool flag = false;
            string sqlTagets = "DELETE FROM stockFlowOutNotify WHERE id = @id";
            try
            {
                using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.SQLite))
                {
                    int count = connection.ExecuteNonQuery(sqlTagets, new SQLiteParameter("@id", id));
                    flag = count > 0 ? true : false;
                }
            }
            catch (SQLiteException ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据id删除调货数据(sql)：" + ex.ToString());
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync("根据id删除调货数据：" + ex.ToString());
            }
            return flag;
        }
        /// <summary>
        /// Uses the same two-step decoding of the items column as CreateStockFlowOutReturnNotify,
        /// and additionally reads type as an int.
        /// </summary>
        private StockFlowOutNotify CreateStockFlowOutNotify(DataRow row)
        {

            return new StockFlowOutNotify
            {
                Id = row.GetValue<long>("id"),
                Type = row.GetValue<int>("type"),
                Company = row.GetValue<string>("company"),
                DateTime = row.GetValue<DateTime>("dateTime"),
                Items = JsonHelper.ToObject<List<StockFlowOutNotifyItem>>(JsonHelper.ToObject<string>(row.GetValue<string>("items"))),
            };
        }



        /// <summary>
        /// Both filters are bound as parameters. Rows are mapped by the generic
        /// ToObjects&lt;StockFlowItemSN&gt;() with no custom factory, so the mapping depends on
        /// column names matching the type.
        /// </summary>
        public List<StockFlowItemSN> GetStockFlowItemSNs(long stockFlowId, long productUid)
        {
            string sql = "SELECT * FROM stockflowitemsn where stockFlowId = @stockFlowId AND productUid = @productUid";
            try
            {
                DataTable dataTable;
                SQLiteParameter[] parameters = new SQLiteParameter[]
                {
                        new SQLiteParameter("@stockFlowId", stockFlowId),
                        new SQLiteParameter("@productUid", productUid)
                };
                using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.SQLite))
                {
                    dataTable = connection.GetDataTable(sql, parameters);
                }
                return dataTable.ToObjects<StockFlowItemSN>().ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }


        public List<StockFlowItemBatch> GetStockFlowItemBatchs(long stockFlowId, IEnumerable<long> productUids)
        {
            // The product uids are written straight into the SQL text: for example, { 3, 7 }
            // becomes In (3,7). Only stockFlowId is a bound parameter. An empty productUids gives
            // In (), which SQLite accepts and which matches no rows.
            var sql = string.Format(@"SELECT * FROM stockFlowItemBatch where stockFlowId = @stockFlowId AND productUid In ({0})", string.Join(",", productUids));
            try
            {

                DataTable dataTable;
                SQLiteParameter[] parameters = new SQLiteParameter[]
                {
                        new SQLiteParameter("@stockFlowId", stockFlowId)

                };
                using (DBThreadConnection connection = DBConnectionFactory.Create(Databases.SQLite))
                {
                    dataTable = connection.GetDataTable(sql, parameters);
                }
                return dataTable.ToObjects<StockFlowItemBatch>().ToList();
            }
            catch (Exception ex)
            {
                LoggerFactory.GetLogger().ErrorAsync(ex.ToString());
                throw ex;
            }
        }
    }
}
