/*
 * Wraps a DbDataReader opened from a CommandWrapper and exposes it as a DbDataReader tied to a
 * DBThreadConnection. The constructor, Read and NextResult run through SQLiteRetryPolicy.Execute
 * with the connection's IsSQLite flag and the command text. Every other member forwards straight
 * to the inner reader. The command's Counter is labelled at construction and stopped on Close and
 * on Dispose. When disposeConn is set, as DBThreadConnection.ExecuteReader does, disposing the
 * reader also disposes the connection, which then calls InternalUnlock on its pooled item.
 */
using PeltaLin.Infrastructure.Data.Sqlite;
using PeltaLin.Persistence;
using PeltaLin.Persistence.Database;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Text;

namespace PeltaLin.Domain.Objects
{
    public class DBThreadDataReader : DbDataReader
    {
        /// <summary>
        /// This field is kept for its Counter and CommandText, which Close, Dispose and the retried
        /// calls all use.
        /// </summary>
        private CommandWrapper command;
        private DbDataReader sqliteDataReader;
        /// <summary>
        /// The connection is still needed after construction because Read and NextResult read
        /// connection.Connection.IsSQLite on every call. It must therefore stay undisposed while
        /// the reader is in use.
        /// </summary>
        private DBThreadConnection connection;
        /// <summary>
        /// True means this reader owns the connection and disposes it in Dispose; false leaves the
        /// connection to the caller.
        /// </summary>
        private bool disposeConnection;
        public DBThreadDataReader(DBThreadConnection conn, CommandWrapper command, bool disposeConn = false)
        {
            // The counter is labelled before the command executes in the following steps.
            command.Counter.Entry = "DbDataReader";
            this.command = command;
            this.connection = conn;
            // The command executes here rather than on the first Read. Any exception the policy
            // lets through escapes the constructor before disposeConnection is set.
            this.sqliteDataReader = SQLiteRetryPolicy.Execute(conn.Connection.IsSQLite,command.CommandText, command.ExecuteReader);
            this.disposeConnection = disposeConn;
        }


        /// <summary>
        /// This member and the ones below it, down to IsDBNull, forward directly to the inner
        /// reader, without the retry policy or the counter.
        /// </summary>
        public override object this[int ordinal]
        {
            get
            {
                return sqliteDataReader[ordinal];
            }
        }

        public override object this[string name]
        {
            get
            {
                return sqliteDataReader[name];
            }
        }

        public override int Depth
        {
            get
            {
                return sqliteDataReader.Depth;
            }
        }

        public override int FieldCount
        {
            get
            {
                return sqliteDataReader.FieldCount;
            }
        }

        public override bool HasRows
        {
            get
            {
                return sqliteDataReader.HasRows;
            }
        }

        public override bool IsClosed
        {
            get
            {
                return sqliteDataReader.IsClosed;
            }
        }

        public override int RecordsAffected
        {
            get
            {
                return sqliteDataReader.RecordsAffected;
            }
        }

        /// <summary>
        /// Close shuts only the inner reader. The connection is released only by Dispose, and only
        /// when disposeConnection is true.
        /// </summary>
        public override void Close()
        {
            command.Counter.Stop();
            sqliteDataReader.Close();
        }

        public override bool GetBoolean(int ordinal)
        {
            return sqliteDataReader.GetBoolean(ordinal);
        }

        public override byte GetByte(int ordinal)
        {
            return sqliteDataReader.GetByte(ordinal);
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            return sqliteDataReader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override char GetChar(int ordinal)
        {
            return sqliteDataReader.GetChar(ordinal);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            return sqliteDataReader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        }

        public override string GetDataTypeName(int ordinal)
        {
            return sqliteDataReader.GetDataTypeName(ordinal);
        }

        public override DateTime GetDateTime(int ordinal)
        {
            return sqliteDataReader.GetDateTime(ordinal);
        }

        public override decimal GetDecimal(int ordinal)
        {
            return sqliteDataReader.GetDecimal(ordinal);
        }

        public override double GetDouble(int ordinal)
        {
            return sqliteDataReader.GetDouble(ordinal);
        }

        public override IEnumerator GetEnumerator()
        {
            return sqliteDataReader.GetEnumerator();
        }

        public override Type GetFieldType(int ordinal)
        {
            return sqliteDataReader.GetFieldType(ordinal);
        }

        public override float GetFloat(int ordinal)
        {
            return sqliteDataReader.GetFloat(ordinal);
        }

        public override Guid GetGuid(int ordinal)
        {
            return sqliteDataReader.GetGuid(ordinal);
        }

        public override short GetInt16(int ordinal)
        {
            return sqliteDataReader.GetInt16(ordinal);
        }

        public override int GetInt32(int ordinal)
        {
            return sqliteDataReader.GetInt32(ordinal);
        }

        public override long GetInt64(int ordinal)
        {
            return sqliteDataReader.GetInt64(ordinal);
        }

        public override string GetName(int ordinal)
        {
            return sqliteDataReader.GetName(ordinal);
        }

        public override int GetOrdinal(string name)
        {
            return sqliteDataReader.GetOrdinal(name);
        }

        public override DataTable GetSchemaTable()
        {
            return sqliteDataReader.GetSchemaTable();
        }

        public override string GetString(int ordinal)
        {
            return sqliteDataReader.GetString(ordinal);
        }

        public override object GetValue(int ordinal)
        {
            return sqliteDataReader.GetValue(ordinal);
        }

        public override int GetValues(object[] values)
        {
            return sqliteDataReader.GetValues(values);
        }

        public override bool IsDBNull(int ordinal)
        {
            return sqliteDataReader.IsDBNull(ordinal);
        }

        /// <summary>
        /// This goes through the same retry policy as the constructor and Read, keyed by the
        /// original command text.
        /// </summary>
        public override bool NextResult()
        {
            return SQLiteRetryPolicy.Execute(connection.Connection.IsSQLite,command.CommandText, sqliteDataReader.NextResult);
        }

        public override bool Read()
        {
            return SQLiteRetryPolicy.Execute(connection.Connection.IsSQLite,command.CommandText, sqliteDataReader.Read);
        }

        /// <summary>
        /// The counter is stopped first, then the inner reader is disposed. Counter.Stop can run a
        /// second time here if Close was already called.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            command.Counter.Stop();
            if (disposeConnection)
            {
                // The using block disposes the connection when it ends, even if disposing the
                // inner reader throws. DBThreadConnection.Dispose guards itself, so a connection
                // that was already disposed is not unlocked twice.
                using (connection)
                {
                    // On this path, a reader already closed through Close is not disposed again.
                    if (!sqliteDataReader.IsClosed)
                    {
                        this.sqliteDataReader.Dispose();
                    }
                    base.Dispose(disposing);
                }
            }
            else
            {
                // Without ownership, the connection is left untouched and the caller remains
                // responsible for disposing it.
                this.sqliteDataReader.Dispose();
                base.Dispose(disposing);
            }

        }
    }
}
