using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Newtonsoft.Json;
using PeltaLin.Persistence;

namespace PeltaLin.HostExtension.Common
{
    /// <summary>
    /// The parameters of one row for an insert; suff keeps the names of several rows in one
    /// statement apart (@userId0, @userId1 ...). The names without the @ are the columns.
    /// </summary>
    public delegate DbParameter[] CreateParameters<T>(T data, string suff);

    /// <summary>
    /// Base of the host data services: connections come from ConnBuilder.Instance, parameters
    /// from the provider of the host database.
    /// </summary>
    public class BaseDataService
    {
        private static DbProviderFactory hostProviderFactory;

        private static ConnectionWrapper peltalinDbConnection;

        /// <summary>
        /// The connection of the store's mini-program database (config PeltalinDB); SuccessInit
        /// is false where that database is not configured, and its tables are then not updated.
        /// </summary>
        protected static ConnectionWrapper peltaLinDBConnectionWrapper
        {
            get { return peltalinDbConnection ?? (peltalinDbConnection = ConnBuilder.Instance.CreatePeltalinConnByUserId()); }
        }

        public virtual ConnectionWrapper CreateHostConn(int userId = 0)
        {
            return ConnBuilder.Instance.CreateHostConnByUserId(userId);
        }

        public virtual ConnectionWrapper CreateHostConnByArea(int areaId = 0)
        {
            return ConnBuilder.Instance.CreateHostConnByAreaId(areaId);
        }

        public virtual ConnectionWrapper CreatePeltalinConn(int userId = 0)
        {
            return ConnBuilder.Instance.CreatePeltalinConnByUserId(userId);
        }

        /// <summary>
        /// An opened connection to the host database; the caller disposes it. The host keeps one
        /// database, so a read-only request gets the same connection.
        /// </summary>
        protected DbConnection CreateConnection(bool readOnly = false)
        {
            var conn = CreateHostConn();
            conn.Open();
            return conn;
        }

        /// <summary>
        /// Taken from the host database's own connection, so no provider registration is needed.
        /// </summary>
        protected DbProviderFactory DbProviderFactory
        {
            get
            {
                if (hostProviderFactory == null)
                {
                    using (var conn = CreateHostConn())
                    {
                        hostProviderFactory = DbProviderFactories.GetFactory(conn.CreateOrGetConnection());
                    }
                }
                return hostProviderFactory;
            }
        }

        protected DbParameter CreateDbParameter(string name, object value, bool toJson = false)
        {
            return CreateParameter(DbProviderFactory, name, value, toJson);
        }

        public DbParameter CreateHostDbParameter(string name, object value, bool toJson = false)
        {
            return CreateParameter(DbProviderFactory, name, value, toJson);
        }

        public DbParameter CreatePeltalinDbParameter(string name, object value, bool toJson = false)
        {
            using (var conn = CreatePeltalinConn())
            {
                return CreateParameter(DbProviderFactories.GetFactory(conn.CreateOrGetConnection()), name, value, toJson);
            }
        }

        /// <summary>
        /// A sequence other than a string becomes an ArrayDbParameter, which the wrapper expands
        /// into one parameter per element for "in (@name)".
        /// </summary>
        private static DbParameter CreateParameter(DbProviderFactory factory, string name, object value, bool toJson)
        {
            if (!toJson && value is IEnumerable values && !(value is string) && !(value is byte[]))
            {
                var items = new List<DbParameter>();
                foreach (var item in values)
                {
                    var p = factory.CreateParameter();
                    p.ParameterName = name + items.Count + "_array";
                    p.Value = item ?? DBNull.Value;
                    items.Add(p);
                }
                return new ArrayDbParameter(name, items);
            }

            var parameter = factory.CreateParameter();
            parameter.ParameterName = name;
            if (toJson)
            {
                string json = value == null ? null : JsonConvert.SerializeObject(value);
                parameter.Value = string.IsNullOrEmpty(json) ? (object)DBNull.Value : json;
            }
            else
            {
                parameter.Value = value ?? DBNull.Value;
            }
            return parameter;
        }
    
        /// <summary>
        /// Inserts the rows into the table, at most 30 rows per statement. Returns false when a
        /// statement inserts no row; the statements run before it stay (the caller's
        /// transaction decides). An empty list inserts nothing and succeeds.
        /// </summary>
        public bool BatchAdd<T>(ISQLExecutor conn, string tableName, IEnumerable<T> items, CreateParameters<T> createParameters)
        {
            if (items == null)
            {
                return true;
            }
            var list = items.ToList();
            for (int start = 0; start < list.Count; start += 30)
            {
                var batch = list.Skip(start).Take(30).ToList();
                var values = new List<string>();
                var allParam = new List<DbParameter>();
                for (int j = 0; j < batch.Count; j++)
                {
                    var param = createParameters(batch[j], j.ToString());
                    values.Add("(" + string.Join(",", param.Select(p => p.ParameterName)) + ")");
                    allParam.AddRange(param);
                }
                var columns = string.Join(",", createParameters(batch[0], "").Select(p => p.ParameterName.Replace("@", "")));
                var sql = "insert into " + tableName + " (" + columns + ") values " + string.Join(", ", values);
                if (conn.ExecuteNonQuery(sql, allParam.ToArray()) <= 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
