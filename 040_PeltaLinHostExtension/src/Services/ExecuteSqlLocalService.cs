/*
 * Runs one ad-hoc SQL statement against the host database and returns a response object for
 * display and logging. Execute first passes the text to SqlSafetyHelper. An accepted query runs
 * through BuildLimitedSql and is shaped by BuildResponse, BuildColumns and FormatSqlValue into at
 * most 200 rows of column-name dictionaries, while any other statement returns only an
 * affected-row count. Each statement opens and disposes its own connection, and any exception
 * becomes a failed response instead of propagating.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Collections.Generic;
using PeltaLin.HostExtension.Common;
using PeltaLin.HostExtension.Objects;

namespace PeltaLin.HostExtension.Services
{
    public class ExecuteSqlLocalService : BaseDataService
    {
        public ExecuteSqlResponseDto Execute(string sql)
        {
            var sw = Stopwatch.StartNew();
            try
            {
                bool isQuery;
                string normalizedSql;
                string error;

                // Rejected text returns the validator's error without touching the database. The
                // normalized text, not the raw input, is what runs below.
                if (!SqlSafetyHelper.TryValidateExecutableSql(sql, out normalizedSql, out isQuery, out error))
                {
                    return ExecuteSqlResponseDto.Fail(error);
                }

                if (isQuery)
                {
                    var dataTable = ExecuteQuery(SqlSafetyHelper.BuildLimitedSql(normalizedSql));
                    var result = BuildResponse(dataTable);
                    result.Success = true;
                    result.SqlType = "SELECT";
                    // Elapsed time is read before returning, so it covers validation, execution
                    // and shaping. The finally block only stops the watch.
                    result.CostMilliseconds = sw.ElapsedMilliseconds;
                    return result;
                }
                else
                {
                    var rows = ExecuteNonQuery(normalizedSql);
                    return new ExecuteSqlResponseDto {
                        Success = true
                        ,
                        SqlType = normalizedSql.StartsWith("update", StringComparison.OrdinalIgnoreCase) ? "UPDATE" : "DELETE"
                        ,
                        RowsAffected = rows
                        ,
                        Columns = new List<string>()
                        ,
                        Rows = new List<Dictionary<string, object>>()
                        ,
                        CostMilliseconds = sw.ElapsedMilliseconds
                    };
                }
            }
            catch (Exception ex)
            {
                // Failures from connecting, running or shaping all end here, so callers get a
                // failed response carrying ex.Message rather than an exception.
                return ExecuteSqlResponseDto.Fail("SQL执行异常:" + ex.Message);
            }
            finally
            {
                sw.Stop();
            }
        }

        private DataTable ExecuteQuery(string sql)
        {
            using (var conn = CreateHostConn(0))
            {
                return conn.GetDataTable(sql);
            }
        }

        private int ExecuteNonQuery(string sql)
        {
            using (var conn = CreateHostConn(0))
            {
                return conn.ExecuteNonQuery(sql);
            }
        }

        private ExecuteSqlResponseDto BuildResponse(DataTable dt)
        {
            var result = new ExecuteSqlResponseDto();
            result.Columns = new List<string>();
            result.Rows = new List<Dictionary<string, object>>();
            var columns = BuildColumns(dt);
            result.Columns.AddRange(columns);

            // Rows past 200 are dropped and flagged. A 350-row table yields 200 rows with HasMore
            // true; exactly 200 rows gives HasMore false.
            var maxRows = Math.Min(dt.Rows.Count, 200);
            result.HasMore = dt.Rows.Count > 200;
            for (int i = 0; i < maxRows; i++)
            {
                var row = new Dictionary<string, object>();
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    // columns[j] lines up with the table's column j, so the renamed duplicates
                    // from BuildColumns keep every cell under its own dictionary key.
                    row[columns[j]] = FormatSqlValue(dt.Rows[i][j]);
                }
                result.Rows.Add(row);
            }

            return result;
        }

        private object FormatSqlValue(object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }

            var blob = value as byte[];
            if (blob != null)
            {
                // Binary values become a length note; a 1024-byte array shows as "[BLOB
                // length=1024]".
                return "[BLOB length=" + blob.Length + "]";
            }

            var text = value as string;
            if (text != null && text.Length > 4096)
            {
                // A 5000-character string keeps its first 4096 characters followed by
                // "...[truncated length=5000]". Strings of up to 4096 characters pass unchanged.
                return text.Substring(0, 4096) + "...[truncated length=" + text.Length + "]";
            }

            return value;
        }

        private List<string> BuildColumns(DataTable dt)
        {
            var columns = new List<string>();
            var names = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            foreach (DataColumn column in dt.Columns)
            {
                // A blank name is replaced by Column plus its position, since columns.Count equals
                // the index of the column being added.
                var name = string.IsNullOrWhiteSpace(column.ColumnName) ? "Column" + columns.Count : column.ColumnName;
                int count;
                if (!names.TryGetValue(name, out count))
                {
                    names[name] = 1;
                    columns.Add(name);
                }
                else
                {
                    // Repeats are matched case-insensitively and numbered from 2, so columns id,
                    // ID, Id become id, ID_2, Id_3.
                    count += 1;
                    names[name] = count;
                    columns.Add(name + "_" + count);
                }
            }
            return columns;
        }

        public object BuildLog(ExecuteSqlResponseDto response)
        {
            if (response == null)
            {
                return null;
            }

            // Only summary fields are logged; Columns and Rows are left out.
            return new
            {
                response.Success
                ,
                response.Message
                ,
                response.SqlType
                ,
                response.RowsAffected
                ,
                response.HasMore
                ,
                response.CostMilliseconds
            };
        }
    }
}
