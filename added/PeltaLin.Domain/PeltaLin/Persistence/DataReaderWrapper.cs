/*
 * Wraps the reader of a CommandWrapper. The query runs in the constructor through
 * SQLiteRetryPolicy, with the connection's IsSQLite flag and the command text. Read and NextResult
 * go through the same policy; every other member reads straight from the inner reader. Close and
 * Dispose stop the command's counter under the "DbDataReader" label. Dispose also disposes the
 * reader, and the command too when the wrapper was told it owns it.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using PeltaLin.Infrastructure.Data.Sqlite;

namespace PeltaLin.Persistence
{
    /// <summary>
    /// Reader over a CommandWrapper's result. Disposing it stops the command's counter and disposes
    /// the command; when disposeCommand is false the command is left to its owner.
    /// </summary>
    public class DataReaderWrapper : DbDataReader
    {
        private readonly ConnectionWrapper _connection;
        private readonly CommandWrapper _command;
        private readonly DbDataReader _reader;
        /// <summary>
        /// True when the caller hands ownership of the command to this reader, so disposing the
        /// reader also disposes the command.
        /// </summary>
        private readonly bool _disposeCommand;

        public DataReaderWrapper(ConnectionWrapper connection, CommandWrapper command, bool disposeCommand)
        {
            _connection = connection;
            _command = command;
            // The label is set before executing, so the Stop later in Close or Dispose records the
            // whole read under it rather than under an Execute label.
            _command.Counter.Entry = "DbDataReader";
            // The query runs inside the constructor. If the retry policy finally throws, no
            // wrapper is returned, and the command stays with the caller to dispose.
            _reader = SQLiteRetryPolicy.Execute(connection.IsSQLite, command.CommandText, () => command.ExecuteReader());
            _disposeCommand = disposeCommand;
        }

        public override object this[int ordinal] => _reader[ordinal];
        public override object this[string name] => _reader[name];
        public override int Depth => _reader.Depth;
        public override int FieldCount => _reader.FieldCount;
        public override bool HasRows => _reader.HasRows;
        public override bool IsClosed => _reader.IsClosed;
        public override int RecordsAffected => _reader.RecordsAffected;

        /// <summary>
        /// Close stops the counter and closes the reader but never disposes the command, even when
        /// _disposeCommand is true; only Dispose does that.
        /// </summary>
        public override void Close()
        {
            _command.Counter.Stop();
            _reader.Close();
        }

        public override bool GetBoolean(int ordinal) => _reader.GetBoolean(ordinal);
        public override byte GetByte(int ordinal) => _reader.GetByte(ordinal);
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => _reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override char GetChar(int ordinal) => _reader.GetChar(ordinal);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => _reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override string GetDataTypeName(int ordinal) => _reader.GetDataTypeName(ordinal);
        public override DateTime GetDateTime(int ordinal) => _reader.GetDateTime(ordinal);
        public override decimal GetDecimal(int ordinal) => _reader.GetDecimal(ordinal);
        public override double GetDouble(int ordinal) => _reader.GetDouble(ordinal);
        /// <summary>
        /// Enumeration works on the inner reader, so rows fetched this way call its Read directly,
        /// outside SQLiteRetryPolicy.
        /// </summary>
        public override IEnumerator GetEnumerator() => _reader.GetEnumerator();
        public override Type GetFieldType(int ordinal) => _reader.GetFieldType(ordinal);
        public override float GetFloat(int ordinal) => _reader.GetFloat(ordinal);
        public override Guid GetGuid(int ordinal) => _reader.GetGuid(ordinal);
        public override short GetInt16(int ordinal) => _reader.GetInt16(ordinal);
        public override int GetInt32(int ordinal) => _reader.GetInt32(ordinal);
        public override long GetInt64(int ordinal) => _reader.GetInt64(ordinal);
        public override string GetName(int ordinal) => _reader.GetName(ordinal);
        public override int GetOrdinal(string name) => _reader.GetOrdinal(name);
        public override DataTable GetSchemaTable() => _reader.GetSchemaTable();
        public override string GetString(int ordinal) => _reader.GetString(ordinal);
        public override object GetValue(int ordinal) => _reader.GetValue(ordinal);
        public override int GetValues(object[] values) => _reader.GetValues(values);
        public override bool IsDBNull(int ordinal) => _reader.IsDBNull(ordinal);

        public override bool NextResult()
        {
            // Moving to the next result set is retried under the same policy and command text as
            // the initial execute.
            return SQLiteRetryPolicy.Execute(_connection.IsSQLite, _command.CommandText, _reader.NextResult);
        }

        public override bool Read()
        {
            // Each row fetch is wrapped the same way, so a failure on Read goes through the policy
            // before it reaches the caller.
            return SQLiteRetryPolicy.Execute(_connection.IsSQLite, _command.CommandText, _reader.Read);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A caller that calls Close and then disposes reaches Stop twice, once in each
                // method.
                _command.Counter.Stop();
                _reader.Dispose();
                if (_disposeCommand)
                {
                    _command.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
