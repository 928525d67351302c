/*
 * Runs sync SQL statements inside one transaction on the thread's main-database connection. Init
 * must run first to open the connection and a transaction. executeSQL turns sync parameters into
 * SQLite parameters and executes them through ExecuteCommand, SaveChanges commits, and Dispose
 * releases both. Queries are not supported, and the mapping and definition setters ignore their
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using cn.dalrerio.peltalin.sync;
using cn.dalrerio.peltalin.sync.query;
using cn.dalrerio.peltalin.sync.subscription;
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Persistence;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 首次新提交工作中心
    /// </summary>
    public class FirstSyncUnitOfWork : ISqliteUnitOfWork, SQLExecutor
    {
        private DBThreadConnection connection;
        private TransactionWrapper transaction;

        #region Init
        public void Init()
        {
            // ExecuteCommand relies on this connection, so Init must run before any executeSQL
            // call.
            this.connection = DBThreadConnection.GetThreadConnection(Databases.Main, 1000);
            transaction = connection.BeginTransaction();
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Releases the transaction before its connection and nulls both, so a second Dispose does
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            if (transaction != null)
            {
                transaction.Dispose();
                transaction = null;
            }
            if (connection != null)
            {
                connection.Dispose();
                connection = null;
            }
        }
        #endregion

        protected SQLiteParameter[] BuildParameters(IEnumerable<SQLParameter> sqlParameters)
        {
            var parameters = new SQLiteParameter[sqlParameters.Count()];
            for (var index = 0; index < parameters.Length; index++)
            {
                parameters[index] = new SQLiteParameter("@" + sqlParameters.ElementAt(index).name,
                    sqlParameters.ElementAt(index).value);
            }
            return parameters;
        }

        public virtual void ExecuteCommand(string commandText, params SQLiteParameter[] param)
        {
            // After SaveChanges the transaction is null, so the next command opens a new one on
            // the same connection.
            if (this.transaction == null)
            {
                this.transaction = this.connection.BeginTransaction();
            }

            this.transaction.ExecuteNonQuery(commandText, param);
        }

        public void executeSQL(string sql, IList<SQLParameter> sqlParameters)
        {
            ExecuteCommand(sql, this.BuildParameters(sqlParameters));
        }

        public IList<RowResult> query(string sql, IList<SQLParameter> sqlParameters)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns true even when no transaction was open to commit.
        /// </summary>
        public bool SaveChanges()
        {
            if (this.transaction != null)
            {
                this.transaction.Commit();
                this.transaction.Dispose();
                this.transaction = null;
            }

            return true;
        }

        public void setMapping(Mapping mapping)
        {
        }

        public void setSyncDefinitionItem(SyncDefinition syncDefinition, SyncDefinitionItem syncDefinitionItem)
        {
        }
    }
}
