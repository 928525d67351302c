/*
 * Wraps a provider connection whose connection string and provider name come from the application
 * config entry named in the constructor. CreateOrGetConnection builds the inner connection on
 * first use and reopens it whenever it is found closed, and nearly all members go through it, so
 * an explicit Open is rarely needed. The helpers build provider parameters, expand
 * ArrayDbParameter lists inside 'in (...)' clauses, run text commands, fill DataTables and append
 * limit/offset paging. BeginTransaction returns a TransactionWrapper whose helpers route back
 * through this instance.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;

namespace PeltaLin.HostExtension.Common
{
    /// <summary>
    /// ConnectionWrapper
    /// </summary>
    public class ConnectionWrapper : DbConnection
    {
        #region constructor

        /// <summary>
        /// If there is no entry named connConfigName, the string and provider name stay null and
        /// SuccessInit stays false, so callers can test it before use.
        /// </summary>
        public ConnectionWrapper(string connConfigName)
        {
            _connectionConfigName = connConfigName;
            ConnectionStringSettings cfg = ConfigurationManager.ConnectionStrings[connConfigName];
            if (cfg != null)
            {
                _connectionString = cfg.ConnectionString;
                _connectionProviderName = cfg.ProviderName;
                SuccessInit = true;
            }
        }

        #endregion

        #region properties

        public bool SuccessInit { get; set; }

        private string _connectionConfigName;

        private string _connectionString;
        /// <summary>
        /// The string is read only when the inner connection is first created, so setting it
        /// afterwards does not change an existing inner connection.
        /// </summary>
        public override string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        private string _connectionProviderName;

        /// <summary>
        /// Reading this, DataSource, ServerVersion or State creates and opens the inner connection
        /// if needed.
        /// </summary>
        public override string Database
        {
            get
            {
                return CreateOrGetConnection().Database;
            }
        }

        public override string DataSource
        {
            get
            {
                return CreateOrGetConnection().DataSource;
            }
        }

        public override string ServerVersion
        {
            get
            {
                return this.CreateOrGetConnection().ServerVersion;
            }
        }

        public override ConnectionState State
        {
            get
            {
                return CreateOrGetConnection().State;
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// 获得数据提供程序工厂
        /// </summary>
        /// <returns></returns>
        public DbProviderFactory GetProviderFactory()
        {
            // The factory is looked up once by the configured provider name and then cached.
            if (_dbProviderFactory == null)
            {
                _dbProviderFactory = DbProviderFactories.GetFactory(_connectionProviderName);
            }
            return _dbProviderFactory;
        }

        DbProviderFactory _dbProviderFactory;
        DbConnection _dbConnection;

        /// <summary>
        /// 获得数据库链接
        /// </summary>
        /// <returns></returns>
        public DbConnection CreateOrGetConnection()
        {
            // The inner connection is built once and then reused; after Close it is reopened here
            // rather than recreated.
            if (_dbConnection == null)
            {
                _dbConnection = this.CreateConnection();
            }
            if (_dbConnection.State == ConnectionState.Closed)
            {
                _dbConnection.Open();
            }
            return _dbConnection;
        }

        private DbConnection CreateConnection()
        {
            var connect = this.GetProviderFactory().CreateConnection();

            // The configured text goes through ConnectionStringManager.ProcessString first;
            // ConnectionString still returns the unprocessed value.
            connect.ConnectionString = ConnectionStringManager.Instance.ProcessString(_connectionString);
            return connect;
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return CreateOrGetConnection().BeginTransaction(isolationLevel);
        }

        /// <summary>
        /// Hides the base overloads so the caller gets a TransactionWrapper holding this instance;
        /// the base call still goes through BeginDbTransaction.
        /// </summary>
        public new TransactionWrapper BeginTransaction(IsolationLevel isolationLevel)
        {
            return new TransactionWrapper(this, base.BeginTransaction(isolationLevel));
        }

        public new TransactionWrapper BeginTransaction()
        {
            return new TransactionWrapper(this, base.BeginTransaction());
        }

        /// <summary>
        /// Only the inner connection is closed, and it is kept; any later member that calls
        /// CreateOrGetConnection opens it again.
        /// </summary>
        public override void Close()
        {
            this._dbConnection?.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (this._dbConnection != null)
            {
                this._dbConnection.Dispose();
            }
            base.Dispose(disposing);
        }

        public override void ChangeDatabase(string databaseName)
        {
            this.CreateOrGetConnection().ChangeDatabase(databaseName);
        }

        protected override DbCommand CreateDbCommand()
        {
            return this.CreateOrGetConnection().CreateCommand();
        }

        /// <summary>
        /// CreateOrGetConnection already opens a closed connection, so no further Open call is made.
        /// </summary>
        public override void Open()
        {
            this.CreateOrGetConnection();
        }

        public DbParameter CreateDbParameter(string name, object value, bool toJson = false)
        {
            var dbProviderFactory = this.GetProviderFactory();
            return this.CreateDbParameter(dbProviderFactory, name, value, toJson);
        }

        /// <summary>
        /// With toJson, value is serialized and null or empty text is stored as DBNull; without it,
        /// null becomes DBNull and anything else is stored unchanged. A missing factory is logged
        /// and null is returned.
        /// </summary>
        private DbParameter CreateDbParameter(DbProviderFactory dbProviderFactory, string name, object value, bool toJson = false)
        {
            if (dbProviderFactory == null)
            {
                LoggerFactory.GetLogger().Error("dbProviderFactory is null!");
                return null;
            }

            var parameter = dbProviderFactory.CreateParameter();
            parameter.ParameterName = name;
            //下面代码解决DBNull.Value.ToJson()报错
            if (toJson)
            {
                var str = value.ToJson();
                if (String.IsNullOrEmpty(str))
                {
                    parameter.Value = DBNull.Value;
                }
                else
                {
                    parameter.Value = str;
                }
            }
            else
            {
                // ADO.NET treats a null Value as unset, so SQL NULL has to be sent as
                // DBNull.Value.
                parameter.Value = value == null ? (object)DBNull.Value : value;
            }

            return parameter;
        }

        public ArrayDbParameter CreateDbParameter<T>(string name, IEnumerable<T> values)
        {
            var dbProviderFactory = this.GetProviderFactory();
            var arrayDbParameter = this.CreateDbParameter(dbProviderFactory, name, values);

            return arrayDbParameter;
        }

        private ArrayDbParameter CreateDbParameter<T>(DbProviderFactory dbProviderFactory, string name, IEnumerable<T> values)
        {
            // The list is shared with the ArrayDbParameter before it is filled, so the elements
            // added below are what ToSql returns.
            var dbParameters = new List<DbParameter>();
            var arrayDbParameter = new ArrayDbParameter(name, dbParameters);
            if (dbProviderFactory == null)
            {
                LoggerFactory.GetLogger().Error("dbProviderFactory is null!");
                return null;
            }

            foreach (var item in values)
            {
                var parameter = dbProviderFactory.CreateParameter();
                // Names are the base name, a running index and '_array': name '@ids' with values 5
                // and 7 gives '@ids0_array' and '@ids1_array'.
                parameter.ParameterName = name + dbParameters.Count + "_array";
                if (item == null)
                {
                    parameter.Value = DBNull.Value;
                }
                else
                {
                    parameter.Value = item;
                }
                dbParameters.Add(parameter);
            }
            return arrayDbParameter;
        }

        public DbCommand SetCommand(string commandText, params DbParameter[] param)
        {
            var connection = CreateOrGetConnection();
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
            var command = connection.CreateCommand();
            command.CommandType = CommandType.Text;
            command.CommandTimeout = 60;
            if (param != null)
            {
                // Matches 'in', whitespace, then any run of '(', '[' or whitespace, the array
                // parameter's name and ')'; matching is case-sensitive, so only lowercase 'in' is
                // rewritten.
                string replacePattern = @"in[\s]*[\([\s]*{0}[\s]*[\)]";
                string newSql = "in ({0}) ";
                var parameters = param.ToList();
                foreach (var item in param)
                {
                    var arrayDbParameter = item as ArrayDbParameter;
                    if (arrayDbParameter != null)
                    {
                        IEnumerable<DbParameter> items;
                        // For '@ids' with two elements, 'id in (@ids)' becomes 'id in
                        // (@ids0_array,@ids1_array) '; an empty list gives 'in () '.
                        string sql = string.Format(newSql, arrayDbParameter.ToSql(out items));
                        commandText = Regex.Replace(commandText, string.Format(replacePattern, arrayDbParameter.ParameterName), sql);
                        // The array parameter is swapped for its elements; the loop walks param,
                        // not this copy, so editing the list during the loop is allowed.
                        parameters.Remove(arrayDbParameter);
                        parameters.AddRange(items);
                    }
                }
                command.Parameters.AddRange(parameters.ToArray());
            }

            command.CommandText = commandText;
            return command;
        }

        public int ExecuteNonQuery(string commandText, params DbParameter[] param)
        {
            CreateOrGetConnection();
            return this.SetCommand(commandText, param).ExecuteNonQuery();
        }

        public object ExecuteScalar(string commandText, params DbParameter[] param)
        {
            CreateOrGetConnection();
            return this.SetCommand(commandText, param).ExecuteScalar();
        }

        /// <summary>
        /// recordCount comes from sqlCount run as a scalar, with a null result counted as 0.
        /// pageIndex is 1-based: pageIndex 3 and pageSize 20 append ' limit 20 offset 40'. A
        /// negative pageSize skips paging and returns every row sql matches.
        /// </summary>
        public DataTable GetPageDatas(string sql, string sqlCount, int pageIndex, int pageSize, out int recordCount, params DbParameter[] param)
        {
            CreateOrGetConnection();
            var providerFactory = this.GetProviderFactory();

            var commandCount = this.SetCommand(sqlCount, param);
            recordCount = Convert.ToInt32(commandCount.ExecuteScalar() ?? 0);

            if (pageSize >= 0)
            {
                sql += " limit " + pageSize + " offset " + ((pageIndex - 1) * pageSize);
            }
            return this.GetDataTable(sql, param);
        }

        /// <summary>
        /// Like GetPageDatas but takes the row offset directly: offsetSize 45 and pageSize 15
        /// append ' limit 15 offset 45'.
        /// </summary>
        public DataTable GetPageDatasWithOffset(string sql, string sqlCount, int offsetSize, int pageSize, out int recordCount, params DbParameter[] param)
        {
            CreateOrGetConnection();
            var providerFactory = this.GetProviderFactory();

            var commandCount = this.SetCommand(sqlCount, param);
            recordCount = Convert.ToInt32(commandCount.ExecuteScalar() ?? 0);

            if (pageSize >= 0)
            {
                sql += " limit " + pageSize + " offset " + offsetSize;
            }
            return this.GetDataTable(sql, param);
        }

        /// <summary>
        /// The adapter comes from the same provider factory, so it matches the inner connection's
        /// provider.
        /// </summary>
        public DbDataAdapter CreateDbDataAdapter(DbCommand command)
        {
            var dataAdapter = this.GetProviderFactory().CreateDataAdapter();
            dataAdapter.SelectCommand = command;
            return dataAdapter;
        }


        /// <summary>
        /// Command and adapter are disposed after Fill; the inner connection stays open for later
        /// calls.
        /// </summary>
        public DataTable GetDataTable(string commandText, params DbParameter[] param)
        {
            var datatable = new DataTable();
            using (var command = this.SetCommand(commandText, param))
            {
                using (var adapter = this.CreateDbDataAdapter(command))
                {
                    adapter.Fill(datatable);
                    return datatable;
                }
            }
        }

        #endregion
    }
}
