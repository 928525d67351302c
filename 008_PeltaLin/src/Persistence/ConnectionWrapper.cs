using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Data.Log;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Persistence.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using PeltaLin.HostExtension.Common;

namespace PeltaLin.Persistence
{
    public class ConnectionWrapper : DbConnection, ISQLExecutor
	{
		/// <summary>
		/// Serialises creating and opening the inner connection, so two threads that find it
		/// missing or closed do not both build or open one.
		/// </summary>
		private readonly object connectionOpenLock = new object();

		protected ConnectionWrapper()
		{

		}

		/// <summary>
		/// Compared by exact string against the provider name given to Init; only this value sets
		/// IsSQLite.
		/// </summary>
		public const string SQLiteProvider = "System.Data.SQLite";
		public const string MySqlProvider = "MySql.Data.MySqlClient";

		public override string ConnectionString { get => _connectionString; set => _connectionString = value; }
		public override string Database => CreateOrGetConnection().Database;
		public override string DataSource => CreateOrGetConnection().DataSource;
		public override string ServerVersion => CreateOrGetConnection().ServerVersion;
		public override ConnectionState State => CreateOrGetConnection().State;

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
			var conn = CreateOrGetConnection();

			return SQLiteRetryPolicy.Execute(IsSQLite, "BeginTransaction", ()=> conn.BeginTransaction(isolationLevel));
		}

		public override void Close()
		{
			_dbConnection?.Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (_dbConnection != null)
				_dbConnection.Dispose();
			base.Dispose(disposing);
		}

		public override void ChangeDatabase(string databaseName)
		{
			CreateOrGetConnection().ChangeDatabase(databaseName);
		}

		protected override DbCommand CreateDbCommand()
		{
			var command = CreateOrGetConnection().CreateCommand();
			// as in SetCommand: parameter names match ignoring case (the host's @SourceType / "@sourceType")
			var sqliteCommand = command as SQLiteCommand;
			if (sqliteCommand != null)
			{
				sqliteCommand.Parameters.NoCase = true;
			}
			return command;
		}

		public override void Open()
		{
			using (new SqlitePerformanceCounter(SqlitePerformanceType.ConnectionOpenTimeSpent, true))
			{
				CreateOrGetConnection();
			}
		}

		#region Constructor

		/// <summary>
		/// State set by Init; _dbProviderFactory is cached on first use, and _dbConnection stays
		/// null until the first CreateOrGetConnection call or after a failed open.
		/// </summary>
		protected string _connectionString;
		protected string _connectionProviderName;
		protected DbProviderFactory _dbProviderFactory;
		protected DbConnection _dbConnection;

        public ConnectionWrapper(string connectionString, string providerName)
		{
			Init(connectionString, providerName);
		}

		/// <summary>
		/// Stores the settings without connecting, so a bad connection string only fails on the
		/// first real use.
		/// </summary>
		public void Init(string connectionString, string providerName)
		{
			_connectionString = connectionString;
			_connectionProviderName = providerName;
			SuccessInit = true;
			SQLiteInit();
		}

		public bool SuccessInit { get; private set; }
		public bool IsSQLite { get; private set; }

		public override int ConnectionTimeout => CreateOrGetConnection().ConnectionTimeout;

		private void SQLiteInit()
		{
			IsSQLite = _connectionProviderName == SQLiteProvider;
		}

		/// <summary>
		/// Looked up once and cached; on the SQLite path SetCommand uses SQLiteFactory.Instance
		/// instead of this factory.
		/// </summary>
		public DbProviderFactory GetProviderFactory()
		{
			if (_dbProviderFactory == null)
			{
				_dbProviderFactory = DbProviderFactories.GetFactory(_connectionProviderName);
			}
			return _dbProviderFactory;
		}

		public DbConnection CreateOrGetConnection()
		{
			// Fast path without the lock for a connection that is already in use; any state other
			// than Closed counts as usable.
			if (_dbConnection != null && _dbConnection.State != ConnectionState.Closed)
				return _dbConnection;

			lock (connectionOpenLock)
			{
				if (_dbConnection == null)
				{
					_dbConnection = CreateConnection();
				}

				// Also reached when a connection that Close shut down is asked for again, so the
				// same object is reopened rather than replaced.
				if (_dbConnection.State == ConnectionState.Closed)
				{
					using (new SqlitePerformanceCounter(SqlitePerformanceType.ConnectionOpenTimeSpent, true))
					{
						try
						{
							_dbConnection.Open();
							ApplyConnectionPragmas();
						}
						catch
						{
							try
							{
								_dbConnection.Dispose();
							}
							finally
							{
								_dbConnection = null;
							}
							throw;
						}
					}
				}

				return _dbConnection;
			}
		}

		private void ApplyConnectionPragmas()
		{
			if (_dbConnection is SQLiteConnection sqliteConnection)
			{
				// Use centralized SQLite connection configuration
				SqliteConnectionFactory.ApplyConnectionPragmas(sqliteConnection, true);
			}
		}	
		/// <summary>
		/// Virtual so a subclass can supply its own connection; the base SQLite path bypasses the
		/// provider factory.
		/// </summary>
		protected virtual DbConnection CreateConnection()
		{
			if (IsSQLite)
			{
				return new SQLiteConnection(_connectionString);
			}
			else
			{
				var conn = GetProviderFactory().CreateConnection();
				conn.ConnectionString = _connectionString;
				return conn;
			}
		}

		#endregion

		#region Transaction

		/// <summary>
		/// Failures, including those left after the SQLite retries, come back wrapped in
		/// AggregateException, so callers must unwrap them. The wrapper is also kept in
		/// currentTransaction; the DbConnection path through BeginDbTransaction neither records it
		/// nor wraps errors.
		/// </summary>
		public virtual TransactionWrapper BeginTransaction(IsolationLevel isolationLevel)
		{
			var conn = CreateOrGetConnection();
			try
			{
				currentTransaction = new TransactionWrapper(this, SQLiteRetryPolicy.Execute(IsSQLite, "BeginTransaction", () => conn.BeginTransaction(isolationLevel)));
				return currentTransaction;
			}
			catch (Exception e)
			{
				throw new AggregateException(e);
			}

		}

		public virtual TransactionWrapper BeginTransaction()
		{
			var conn = CreateOrGetConnection();
			try
			{
				currentTransaction = new TransactionWrapper(this, SQLiteRetryPolicy.Execute(IsSQLite, "BeginTransaction", () => conn.BeginTransaction()));
				return currentTransaction;
			}
			catch (Exception e)
			{
				throw new AggregateException(e);
			}
		}

		protected TransactionWrapper currentTransaction;

		#endregion

		#region Command

		public DbParameter CreateDbParameter(string name, object value, bool toJson = false)
		{
			var dbProviderFactory = GetProviderFactory();
			return CreateDbParameter(dbProviderFactory, name, value, toJson);
		}



		/// <summary>
		/// With toJson, an empty serialised result is stored as DBNull; without it, a null value
		/// also becomes DBNull.
		/// </summary>
		private DbParameter CreateDbParameter(DbProviderFactory dbProviderFactory, string name, object value, bool toJson = false)
		{
			if (dbProviderFactory == null)
			{
				LoggerFactory.GetLogger().Error("dbProviderFactory is null!");
				return null;
			}
			DbParameter param = dbProviderFactory.CreateParameter();
			param.ParameterName = name;

            if (toJson)
            {
				string jsonVal = value.ToJson();
				if (string.IsNullOrEmpty(jsonVal))
					param.Value = DBNull.Value;
                else
					param.Value = jsonVal;
			}
			else
            {
				param.Value = value ?? DBNull.Value;
			}          

			return param;
		}
		public ArrayDbParameter CreateDbParameter<T>(string name, IEnumerable<T> values)
		{
			var dbProviderFactory = GetProviderFactory();
			return CreateDbParameter(dbProviderFactory, name, values);
		}
		/// <summary>
		/// Each value gets its own parameter named from the base name plus its position, e.g. name
		/// "ids" with values 5, null gives ids0_array = 5 and ids1_array = DBNull.
		/// </summary>
		private ArrayDbParameter CreateDbParameter<T>(DbProviderFactory dbProviderFactory, string name, IEnumerable<T> values)
		{
			if (dbProviderFactory == null)
			{
				LoggerFactory.GetLogger().Error("dbProviderFactory is null!");
				return null;
			}
			var parameters = new List<DbParameter>();
			var arrayParameter = new ArrayDbParameter(name, parameters);
			foreach (var v in values)
			{
				var param = dbProviderFactory.CreateParameter();
				param.ParameterName = $"{name}{ parameters.Count}{"_array"}";
                if (v == null)
                {
					param.Value = DBNull.Value;
				}
				else
                {
					param.Value = v;
				}
				parameters.Add(param);
			}
			return arrayParameter;
		}

		/// <summary>
		/// Opens the connection if needed, builds a command bound to the given transaction (null
		/// for none) and sets text type with a fixed timeout.
		/// </summary>
		protected internal virtual CommandWrapper SetCommand(TransactionWrapper transaction, string commandText, params DbParameter[] param)
		{
			var conn = CreateOrGetConnection();
			if(conn.State != ConnectionState.Open)
            {
				conn.Open();
            }
			CommandWrapper cmd;
			if (IsSQLite)
			{
				var sqlitCommand = ((SQLiteConnection)conn).CreateCommand();
				// System.Data.SQLite 2.0.4 matches parameter names case-sensitively unless NoCase is set;
				// the SQL here was written for matching that ignores case (e.g. @UsedCoupons / "@usedCoupons").
				sqlitCommand.Parameters.NoCase = true;
				cmd = new CommandWrapper(this, transaction, sqlitCommand, SQLiteFactory.Instance);
			}
			else
			{
				var command = conn.CreateCommand();
				var dbProviderFactory = GetProviderFactory();

				cmd = new CommandWrapper(this,transaction, command, dbProviderFactory);
			}

			cmd.CommandType = CommandType.Text;
			cmd.CommandTimeout = 60; //60秒
			if (param != null)
			{
				// The loop reads the original array while editing this copy, so removing an array
				// parameter and adding its expanded parameters does not disturb the iteration.
				var list = param.ToList();
				foreach (var p in param)
				{			
					if (p is ArrayDbParameter)
					{
						var arrayList = (ArrayDbParameter)p;
						list.Remove(arrayList);
						IEnumerable<DbParameter> parameters;
                        string nameList = arrayList.ToSql(out parameters);
						// The SQL text is rewritten before CommandText is assigned below, so the
						// expanded names land in the command that actually runs.
						commandText = ReplaceArrayPlaceholders(commandText, arrayList.ParameterName, nameList);
						list.AddRange(parameters);
					}
				}
				cmd.Parameters.AddRange(list.ToArray());
			}

			cmd.CommandText = commandText;
			// The counter is given the parameters as passed in, including any ArrayDbParameter,
			// not the expanded list.
			cmd.Counter.Init(commandText, param);
			return cmd;
		}

		private static string ReplaceArrayPlaceholders(string sql, string paramName, string nameList)
		{
			if (string.IsNullOrEmpty(sql) || string.IsNullOrEmpty(paramName))
				return sql;

			// Handle both formats: "Column IN (@paramName)" and "Column IN (paramName)"
			// Pattern for IN (paramName)
			var inPatternWithAt = $@"\bIN\s*\(\s*{Regex.Escape(paramName)}\s*\)";
			// Pattern for IN (@paramName)
			var inPatternWithAtSign = $@"\bIN\s*\(\s*@{Regex.Escape(paramName)}\s*\)";
			// Pattern for IN (:paramName)
			var inPatternWithColon = $@"\bIN\s*\(\s*:{Regex.Escape(paramName)}\s*\)";
			
			sql = Regex.Replace(sql, inPatternWithAt, $"IN ({nameList})", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, inPatternWithAtSign, $"IN ({nameList})", RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, inPatternWithColon, $"IN ({nameList})", RegexOptions.IgnoreCase);
			
			// Also handle explicit markers for array replacement
			var arrayPlaceholder = $"/*ARRAY:{paramName}*/";
			var inPlaceholder = $"/*IN:{paramName}*/";
			sql = sql.Replace(arrayPlaceholder, nameList);
			sql = sql.Replace(inPlaceholder, $"IN ({nameList})");

			// Also support placeholders like "@paramName[]" or ":paramName[]" in user SQL
			sql = Regex.Replace(sql, $@"@{Regex.Escape(paramName)}\[\]", nameList, RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, $@":{Regex.Escape(paramName)}\[\]", nameList, RegexOptions.IgnoreCase);
			sql = Regex.Replace(sql, $@"{Regex.Escape(paramName)}\[\]", nameList, RegexOptions.IgnoreCase);

			return sql;
		}

		public DataReaderWrapper ExecuteReader( string commandText, params DbParameter[] param)
		{
			return ExecuteReader(null, commandText, param);
		}

		/// <summary>
		/// If building the reader throws, the command is disposed here; on success it is left
		/// undisposed, so it lives on with the returned DataReaderWrapper.
		/// </summary>
		public DataReaderWrapper ExecuteReader(TransactionWrapper transaction, string commandText, params DbParameter[] param)
		{
			CreateOrGetConnection();
			var cmd = SetCommand(transaction, commandText, param);
			try
			{
				return new DataReaderWrapper(this, cmd, true);
			}
			catch
			{
				cmd.Dispose();
				throw;
			}
		}

		public int ExecuteNonQuery(string commandText, params DbParameter[] param)
		{
			return ExecuteNonQuery(null, commandText, param);
		}

		public int ExecuteNonQuery(TransactionWrapper transaction, string commandText, params DbParameter[] param)
		{
			CreateOrGetConnection();
			using (var cmd = SetCommand(transaction, commandText, param))
			{
				return cmd.ExecuteNonQuery();
			}
		}

		public object ExecuteScalar(string commandText, params DbParameter[] param)
		{
			return ExecuteScalar(null, commandText, param);
		}

		public object ExecuteScalar(TransactionWrapper transaction, string commandText, params DbParameter[] param)
		{
			CreateOrGetConnection();
			using (var cmd = SetCommand(transaction, commandText, param))
			{
				return cmd.ExecuteScalar();
			}
		}

		public override DataTable GetSchema()
		{
			return CreateOrGetConnection().GetSchema();
		}

		public override DataTable GetSchema(string collectionName)
		{
			return CreateOrGetConnection().GetSchema(collectionName);
		}

		/// <summary>
		/// Runs the count query and the data query with the same parameters; a null or DBNull count
		/// leaves recordCount at 0.
		/// </summary>
		public DataTable GetPageDatas(string sql, string sqlCount, out int recordCount, params DbParameter[] param)
		{
			var val = ExecuteScalar(sqlCount, param);
			recordCount = 0;
			if (val != null && !(val is DBNull))
			{
				// Convert.ToInt32 accepts whatever numeric type the provider returns for the
				// count, such as the 64-bit integer SQLite gives.
				recordCount = Convert.ToInt32(val);
			}
			return GetDataTable(sql, param);
		}

		public DataTable GetPageDatas(string sql, string sqlCount, int pageNum, int pageSize, out int recordCount, params DbParameter[] param)
		{
			var val = ExecuteScalar(sqlCount, param);
			recordCount = 0;
			if (val != null && !(val is DBNull))
			{
				recordCount = Convert.ToInt32(val);
			}

			// Pages are 1-based: pageNum 3 with pageSize 20 appends "limit 20 offset 40". A
			// negative pageSize appends nothing and returns every row.
			if (pageSize >= 0)
			{
				sql = $"{sql} limit {pageSize} offset {(pageNum - 1) * pageSize}";
			}

			return GetDataTable(sql, param);
		}

		public DataTable GetPageDatas(TransactionWrapper transaction, string sql, string sqlCount, int pageNum, int pageSize, out int recordCount, params DbParameter[] param)
		{
			var val = ExecuteScalar(transaction, sqlCount, param);
			recordCount = 0;
			if (val != null && !(val is DBNull))
			{
				recordCount = Convert.ToInt32(val);
			}

			if (pageSize >= 0)
			{
				sql = $"{sql} limit {pageSize} offset {(pageNum - 1) * pageSize}";
			}

			return GetDataTable(transaction, sql, param);
		}


		/// <summary>
		/// Same as paging by number, except the caller gives the row offset directly, e.g.
		/// offsetSize 45 and pageSize 15 appends "limit 15 offset 45".
		/// </summary>
		public DataTable GetPageDatasWithOffset(string sql, string sqlCount, int offsetSize, int pageSize, out int recordCount, params DbParameter[] param)
		{
			var val = ExecuteScalar(sqlCount, param);
			recordCount = 0;
			if (val != null && !(val is DBNull))
			{
				recordCount = Convert.ToInt32(val);
			}

			if (pageSize >= 0)
			{
				sql = $"{sql} limit {pageSize} offset {offsetSize}";
			}

			return GetDataTable(sql, param);
		}

		public DataTable GetPageDatasWithOffset(TransactionWrapper transaction, string sql, string sqlCount, int offsetSize, int pageSize, out int recordCount, params DbParameter[] param)
		{
			var val = ExecuteScalar(transaction, sqlCount, param);
			recordCount = 0;
			if (val != null && !(val is DBNull))
			{
				recordCount = Convert.ToInt32(val);
			}

			if (pageSize >= 0)
			{
				sql = $"{sql} limit {pageSize} offset {offsetSize}";
			}

			return GetDataTable(transaction, sql, param);
		}

		internal DbDataAdapter CreateDbDataAdapter(DbCommand command)
		{
			var adapter = GetProviderFactory().CreateDataAdapter();
			adapter.SelectCommand = command;
			return adapter;
		}

		public DataTable GetDataTable(string commandText, params DbParameter[] param)
		{
			return GetDataTable(null, commandText, param);
		}

		/// <summary>
		/// The fill runs under the SQLite retry policy, keyed by the final command text, and the
		/// timing counter is stopped only after the table is filled.
		/// </summary>
		public DataTable GetDataTable(TransactionWrapper transaction, string commandText, params DbParameter[] param)
		{
			using (var cmd = SetCommand(transaction, commandText, param))
			{
				using (var ada = cmd.CreateAdapter())
				{
					DataTable dt = new DataTable();
					SQLiteRetryPolicy.Execute(IsSQLite, cmd.CommandText, () =>
					{
						// Cleared on every attempt so rows loaded by a failed fill are not kept
						// when the fill is retried.
						dt.Clear();
						return ada.Fill(dt);
					});
					cmd.Counter.Entry = "DbDataAdapter";
					cmd.Counter.Stop();
					return dt;
				}
			}
		}

		#endregion

		/// <summary>
		/// Handlers attach to the inner connection itself, creating and opening it if needed, so
		/// state changes are raised by that connection.
		/// </summary>
		public event StateChangeEventHandler StateChange
		{
			add => CreateOrGetConnection().StateChange += value;
			remove => CreateOrGetConnection().StateChange -= value;
		}
	}
}
