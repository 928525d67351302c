/*
 * Stores the outcome of comparing the expected schema with the actual one. The constructor
 * replaces null inputs with empty values and works out IsValid once. GetMissingItems flattens the
 * missing tables or views and then the missing columns into display strings, up to a cap, for the
 * message builder and for logs.
 */
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 本地数据库结构校验结果。
    /// </summary>
    internal sealed class DatabaseSchemaValidationResult
    {
        /// <summary>
        /// 初始化数据库结构校验结果。
        /// </summary>
        /// <param name="isSchemaReadFailed">数据库结构读取或基线准备是否失败。</param>
        /// <param name="failureReason">数据库结构读取或基线准备失败原因。</param>
        /// <param name="missingObjects">缺失的表或视图列表。</param>
        /// <param name="missingColumns">缺失的列列表。</param>
        internal DatabaseSchemaValidationResult(bool isSchemaReadFailed, string failureReason, List<string> missingObjects, List<SqliteColumnInfo> missingColumns)
        {
            this.IsSchemaReadFailed = isSchemaReadFailed;
            // Null arguments become empty values, so callers can read Count and FailureReason
            // without checking for null.
            this.FailureReason = failureReason ?? string.Empty;
            this.MissingObjects = missingObjects ?? new List<string>();
            this.MissingColumns = missingColumns ?? new List<SqliteColumnInfo>();
            // IsValid is fixed at construction. A failed read is never valid, even though its
            // lists are empty. IsValid does not follow later changes made to the lists.
            this.IsValid = !isSchemaReadFailed && this.MissingObjects.Count == 0 && this.MissingColumns.Count == 0;
        }

        /// <summary>
        /// 获取当前校验结果是否通过。
        /// </summary>
        public bool IsValid { get; private set; }

        /// <summary>
        /// 获取数据库结构读取或基线准备是否失败。
        /// </summary>
        public bool IsSchemaReadFailed { get; private set; }

        /// <summary>
        /// 获取数据库结构读取或基线准备失败原因。
        /// </summary>
        public string FailureReason { get; private set; }

        /// <summary>
        /// 获取缺失的表或视图列表。
        /// </summary>
        public List<string> MissingObjects { get; private set; }

        /// <summary>
        /// 获取缺失的列列表。
        /// </summary>
        public List<SqliteColumnInfo> MissingColumns { get; private set; }

        /// <summary>
        /// 获取可写入日志或提示的缺失项。
        /// </summary>
        /// <param name="maxCount">最多返回数量。</param>
        /// <returns>缺失项列表。</returns>
        internal List<string> GetMissingItems(int maxCount)
        {
            List<string> result = new List<string>();
            // A cap of zero or less returns an empty list, not every item.
            if (maxCount <= 0)
            {
                return result;
            }

            // Objects are listed before columns. For example, 2 missing objects and 5 missing
            // columns with maxCount 4 return both object names and then the first 2 columns.
            foreach (string missingObject in this.MissingObjects)
            {
                result.Add(missingObject);
                if (result.Count == maxCount)
                {
                    return result;
                }
            }

            foreach (SqliteColumnInfo missingColumn in this.MissingColumns)
            {
                // Columns are rendered through SqliteColumnInfo.ToString, so the text format comes
                // from that type.
                result.Add(missingColumn.ToString());
                if (result.Count == maxCount)
                {
                    return result;
                }
            }

            return result;
        }
    }
}
