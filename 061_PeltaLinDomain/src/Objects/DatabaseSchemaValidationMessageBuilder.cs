/*
 * Turns a schema validation result into short user-facing text. It produces a count line, an
 * optional line of up to maxItemCount missing names joined by the Chinese enumeration comma, and a
 * note to check the log when some names were left out. Each fixed text is passed through localize
 * before it is formatted.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 本地数据库结构校验消息构造器。
    /// </summary>
    internal static class DatabaseSchemaValidationMessageBuilder
    {
        /// <summary>
        /// 构造数据库结构校验概要。
        /// </summary>
        /// <param name="result">数据库结构校验结果。</param>
        /// <param name="maxItemCount">最多展示的缺失项数量。</param>
        /// <param name="localize">本地化函数。</param>
        /// <returns>数据库结构校验概要。</returns>
        internal static string BuildSummary(DatabaseSchemaValidationResult result, int maxItemCount, Func<string, string> localize)
        {
            if (localize == null)
            {
                // With no localizer, the texts pass through unchanged.
                localize = value => value;
            }

            // A null result or a read failure returns a single fixed message. FailureReason is not
            // included in it.
            if (result == null || result.IsSchemaReadFailed)
            {
                return localize("无法读取本地数据库结构。");
            }

            StringBuilder builder = new StringBuilder();
            // The format string is localized before formatting, so a translation must keep the {0}
            // and {1} placeholders.
            builder.AppendFormat(localize("缺失表或视图：{0}，缺失列：{1}。"), result.MissingObjects.Count, result.MissingColumns.Count);

            List<string> missingItems = result.GetMissingItems(maxItemCount);
            if (missingItems.Count > 0)
            {
                builder.Append(Environment.NewLine);
                builder.AppendFormat(localize("缺失项：{0}"), string.Join("、", missingItems.ToArray()));
            }

            int totalMissingCount = result.MissingObjects.Count + result.MissingColumns.Count;
            // For example, 3 missing objects and 4 missing columns with maxItemCount 5 lists 5
            // names and adds the log note. With maxItemCount 0, no names are listed and the note
            // appears whenever anything is missing.
            if (totalMissingCount > missingItems.Count)
            {
                builder.Append(Environment.NewLine);
                builder.Append(localize("其余缺失项请查看日志。"));
            }

            return builder.ToString();
        }
    }
}
