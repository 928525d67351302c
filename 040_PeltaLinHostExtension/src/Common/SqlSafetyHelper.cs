/*
 * Checks free-form SQL text before it is run. ValidateCommon trims the input and rejects empty,
 * overlong, NUL, semicolon and comment-bearing text. The two entry points then check the leading
 * verb and scan for forbidden words with case-insensitive whole-word regexes.
 * TryValidateReadOnlySelect accepts only SELECT; TryValidateExecutableSql also accepts UPDATE or
 * DELETE FROM statements that contain WHERE, and reports through isQuery which kind passed.
 * BuildLimitedSql wraps a query as a subquery with a row limit.
 */
using System;
using System.Text.RegularExpressions;

namespace PeltaLin.HostExtension.Common
{
    public static class SqlSafetyHelper
    {
        /// <summary>
        /// The row, cell and timeout limits are public constants for callers; only DefaultMaxRows
        /// is used in this class.
        /// </summary>
        public const int DefaultMaxRows = 200;
        public const int MaxCellStringLength = 4096;
        public const int DefaultTimeoutMilliseconds = 10000;

        private static readonly Regex SelectRegex = new Regex(
            @"^\s*select\b",
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Regex UpdateRegex = new Regex(
            @"^\s*update\b",
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Regex DeleteRegex = new Regex(
            @"^\s*delete\s+from\b",
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Regex WhereRegex = new Regex(
            @"\bwhere\b",
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// select is absent from this list, so subqueries inside a SELECT pass, while any write or
        /// schema word rejects the statement.
        /// </summary>
        private static readonly Regex ForbiddenSelectKeywordRegex = new Regex(
            @"\b(insert|update|delete|drop|alter|create|replace|truncate|attach|detach|vacuum|reindex|analyze|pragma|begin|commit|rollback|grant|revoke|exec|execute|load_extension)\b",
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// This list omits update and delete, which the statement's own verb would match, and adds
        /// select and returning, so an UPDATE or DELETE with a subquery is rejected.
        /// </summary>
        private static readonly Regex ForbiddenWriteKeywordRegex = new Regex(
            @"\b(select|insert|drop|alter|create|replace|truncate|attach|detach|vacuum|reindex|analyze|pragma|begin|commit|rollback|grant|revoke|exec|execute|load_extension|returning)\b",
            RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        public static bool TryValidateReadOnlySelect(string sql, out string normalizedSql, out string message)
        {
            if (!ValidateCommon(sql, out normalizedSql, out message))
            {
                return false;
            }

            if (!SelectRegex.IsMatch(normalizedSql))
            {
                message = "只允许执行SELECT只读查询";
                return false;
            }

            // Word boundaries keep column names such as updated_at from matching update, but the
            // same word inside a string literal, for example WHERE note = 'drop', still fails.
            if (ForbiddenSelectKeywordRegex.IsMatch(normalizedSql))
            {
                message = "Sql包含不允许的关键字";
                return false;
            }

            return true;
        }

        public static bool TryValidateExecutableSql(string sql, out string normalizedSql, out bool isQuery, out string message)
        {
            isQuery = false;
            if (!ValidateCommon(sql, out normalizedSql, out message))
            {
                return false;
            }

            if (SelectRegex.IsMatch(normalizedSql))
            {
                isQuery = true;
                if (ForbiddenSelectKeywordRegex.IsMatch(normalizedSql))
                {
                    message = "Sql包含不允许的关键字";
                    return false;
                }

                return true;
            }

            if (!UpdateRegex.IsMatch(normalizedSql) && !DeleteRegex.IsMatch(normalizedSql))
            {
                message = "只允许执行SELECT、UPDATE、DELETE";
                return false;
            }

            // WhereRegex only checks that the word appears somewhere, not that it forms a
            // condition.
            if (!WhereRegex.IsMatch(normalizedSql))
            {
                message = "UPDATE/DELETE必须包含WHERE条件";
                return false;
            }

            if (ForbiddenWriteKeywordRegex.IsMatch(normalizedSql))
            {
                message = "Sql包含不允许的关键字";
                return false;
            }

            return true;
        }

        private static bool ValidateCommon(string sql, out string normalizedSql, out string message)
        {
            normalizedSql = string.Empty;
            message = null;
            if (string.IsNullOrWhiteSpace(sql))
            {
                message = "请输入Sql";
                return false;
            }

            normalizedSql = sql.Trim();
            // On every failure from here on, normalizedSql holds the trimmed text; only empty or
            // whitespace input leaves it empty.
            if (normalizedSql.Length > 20000)
            {
                message = "Sql长度不能超过20000";
                return false;
            }
            if (normalizedSql.IndexOf('\0') >= 0)
            {
                message = "Sql包含非法字符";
                return false;
            }
            // A semicolon anywhere is refused, even inside a string literal, so a single trailing
            // semicolon also fails.
            if (normalizedSql.IndexOf(';') >= 0)
            {
                message = "Sql不允许包含分号或多语句";
                return false;
            }
            if (normalizedSql.IndexOf("--", StringComparison.Ordinal) >= 0 ||
                normalizedSql.IndexOf("/*", StringComparison.Ordinal) >= 0 ||
                normalizedSql.IndexOf("*/", StringComparison.Ordinal) >= 0)
            {
                message = "Sql不允许包含注释";
                return false;
            }
            return true;
        }

        public static string BuildLimitedSql(string sql)
        {
            // The limit is DefaultMaxRows + 1, so at most 201 rows come back, one past the cap;
            // the text is inserted verbatim, with no validation here.
            return string.Format("SELECT * FROM ({0}) AS peltalinSqlLimit LIMIT {1}", sql, DefaultMaxRows + 1);
        }
    }
}
