using System;
using System.Data.Common;
using System.Diagnostics;

namespace PeltaLin.Persistence.Database
{
    /// <summary>
    /// Times one SQL statement, connection lifetime or connection open. Stop (or Dispose) ends the
    /// measurement once; later calls keep the first elapsed time.
    /// </summary>
    public class SqlitePerformanceCounter : IDisposable
    {
        private readonly Stopwatch _stopwatch = new Stopwatch();

        public SqlitePerformanceCounter(SqlitePerformanceType type, bool start)
        {
            Type = type;
            if (start)
            {
                _stopwatch.Start();
            }
        }

        public SqlitePerformanceType Type { get; private set; }

        public string Sql { get; private set; }

        public DbParameter[] Parameters { get; private set; }

        /// <summary>
        /// Which call ran the SQL, e.g. DbDataReader or DbDataAdapter.
        /// </summary>
        public string Entry { get; set; }

        public TimeSpan Elapsed => _stopwatch.Elapsed;

        public void Init(string sql, DbParameter[] parameters)
        {
            Sql = sql;
            Parameters = parameters;
            _stopwatch.Restart();
        }

        public void Stop()
        {
            _stopwatch.Stop();
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
