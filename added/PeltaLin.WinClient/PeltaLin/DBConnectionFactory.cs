/*
 * DBConnectionFactory holds one provider factory and connection string in the static
 * ConnectionFactory instance, and every static member reads that instance. Because nothing guards
 * against null, ConnectionFactory must be set before Create, CreateDbParameter or GetDataTable
 * runs, or they throw NullReferenceException. DBConnectionExtensions then runs commands on the
 * connections Create returns.
 */
using System.Data;
using System.Data.Common;

namespace PeltaLin
{
    /// <summary>
    /// Opens connections to the client database that ClientEnvironment was created with.
    /// </summary>
    internal class DBConnectionFactory
    {
        private readonly DbProviderFactory providerFactory;
        private readonly string connectionString;

        public DBConnectionFactory(DbProviderFactory dbProviderFactory, string connectionString)
        {
            providerFactory = dbProviderFactory;
            this.connectionString = connectionString;
        }

        /// <summary>
        /// The process-wide factory, set by ClientEnvironment.
        /// </summary>
        public static DBConnectionFactory ConnectionFactory { get; set; }

        internal DbProviderFactory ProviderFactory
        {
            get { return providerFactory; }
        }

        /// <summary>
        /// An open connection.
        /// </summary>
        public static DbConnection Create()
        {
            // The connection comes back already open and is not disposed here, so the caller owns
            // it and must dispose it.
            DbConnection conn = ConnectionFactory.providerFactory.CreateConnection();
            conn.ConnectionString = ConnectionFactory.connectionString;
            conn.Open();
            return conn;
        }

        public static DbParameter CreateDbParameter(string name, object value)
        {
            DbParameter parameter = ConnectionFactory.providerFactory.CreateParameter();
            parameter.ParameterName = name;
            // A null argument becomes DBNull.Value, because ADO.NET treats a parameter whose Value
            // is null as not supplied rather than as SQL NULL.
            parameter.Value = value ?? System.DBNull.Value;
            return parameter;
        }
    }

    /// <summary>
    /// Commands on connections made by DBConnectionFactory.
    /// </summary>
    internal static class DBConnectionExtensions
    {
        public static int ExecuteNonQuery(this DbConnection connection, string commandText, params DbParameter[] param)
        {
            // Only the command is disposed here; the connection stays open for the caller.
            using (DbCommand command = connection.SetCommand(commandText, param))
            {
                return command.ExecuteNonQuery();
            }
        }

        public static DataTable GetDataTable(this DbConnection connection, string commandText, params DbParameter[] param)
        {
            // This call passes on the process-wide provider factory, so it needs ConnectionFactory
            // set, just as Create does.
            return connection.GetDataTable(DBConnectionFactory.ConnectionFactory.ProviderFactory, commandText, param);
        }
    }
}
