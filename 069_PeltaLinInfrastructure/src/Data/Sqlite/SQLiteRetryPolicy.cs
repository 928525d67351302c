/*
 * Runs a database call and, when enabled, retries it while SQLite reports a busy or locked
 * database, pausing between attempts on a fixed schedule. Other exceptions, and busy errors that
 * outlast the schedule, are rethrown unchanged. Each retry is logged with the count, result code
 * and a shortened one-line copy of the SQL.
 */
using System;
using System.Data.SQLite;
using System.Threading;
using PeltaLin.Infrastructure.Data.Log;

namespace PeltaLin.Infrastructure.Data.Sqlite
{
    public static class SQLiteRetryPolicy
    {
        /// <summary>
        /// Retry n waits entry n-1, so the first retry is immediate and at most six retries follow
        /// the first attempt, seven calls in all.
        /// </summary>
        private static readonly int[] RetryDelayMilliseconds = new[] { 0, 5, 10, 50, 100, 300 };

        public static T Execute<T>(bool enabled, string commandText, Func<T> action)
        {
            if (!enabled)
                return action();

            int retryCount = 0;
            while (true)
            {
                try
                {
                    return action();
                }
                catch (SQLiteException ex)
                {
                    // After retryCount reaches 6, CanRetry is false and the original exception
                    // propagates with its stack intact.
                    if (!CanRetry(ex, retryCount))
                        throw;

                    LoggerFactory.GetLogger().InfoAsync($"SQLite retry failed. RetryCount:{retryCount}, ResultCode:{ex.ResultCode}, Sql:{GetSafeCommandText(commandText)}", ex);
                    retryCount++;
                    // retryCount is raised before the delay lookup, so its value here is always
                    // from 1 to 6, indexing 0 to 5. The third retry, for example, waits 10 ms.
                    Thread.Sleep(GetDelayMilliseconds(retryCount));
                }
            }
        }

        public static void Execute(bool enabled, string commandText, Action action)
        {
            // Wraps the void action in a function returning a dummy 0 so that both overloads share
            // one retry loop.
            Execute(enabled, commandText, () =>
            {
                action();
                return 0;
            });
        }

        private static bool CanRetry(SQLiteException exception, int retryCount)
        {
            if (retryCount >= RetryDelayMilliseconds.Length)
                return false;

            return IsBusyOrLocked(exception);
        }

        private static bool IsBusyOrLocked(SQLiteException exception)
        {
            // Matches on the result code first and falls back to the message text for exceptions
            // whose code does not say busy or locked but whose text does.
            if (exception.ResultCode == SQLiteErrorCode.Busy || exception.ResultCode == SQLiteErrorCode.Locked)
                return true;

            var message = exception.Message;
            if (string.IsNullOrEmpty(message))
                return false;

            return message.IndexOf("database is locked", StringComparison.OrdinalIgnoreCase) >= 0 ||
                   message.IndexOf("database table is locked", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static int GetDelayMilliseconds(int retryCount)
        {
            return RetryDelayMilliseconds[retryCount - 1];
        }



        /// <summary>
        /// Keeps the log entry to one line: CR and LF become spaces and anything past 256
        /// characters is cut off.
        /// </summary>
        private static string GetSafeCommandText(string commandText)
        {
            if (string.IsNullOrEmpty(commandText))
                return string.Empty;

            commandText = commandText.Replace("\r", " ").Replace("\n", " ");
            if (commandText.Length > 256)
                return commandText.Substring(0, 256);
            return commandText;
        }
    }
}
