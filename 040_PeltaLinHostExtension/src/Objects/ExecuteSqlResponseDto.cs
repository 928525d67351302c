/*
 * Carries the outcome of a SQL execution: a success flag, a message, column names, rows as
 * name-to-value maps, row counts and elapsed time.
 */
namespace PeltaLin.HostExtension.Objects
{
    using System.Collections.Generic;

    public class ExecuteSqlResponseDto
    {
        public bool Success { get; set; }

        public string Message { get; set; }

        public List<string> Columns { get; set; }

        public List<Dictionary<string, object>> Rows { get; set; }

        public string SqlType { get; set; }

        public int RowsAffected { get; set; }

        public bool HasMore { get; set; }

        public long CostMilliseconds { get; set; }

        /// <summary>
        /// A failed result gets empty Columns and Rows lists rather than null, so callers can
        /// iterate them without checks.
        /// </summary>
        public static ExecuteSqlResponseDto Fail(string message)
        {
            return new ExecuteSqlResponseDto
            {
                Success = false,
                Message = message,
                Columns = new List<string>(),
                Rows = new List<Dictionary<string, object>>()
            };
        }
    }
}
