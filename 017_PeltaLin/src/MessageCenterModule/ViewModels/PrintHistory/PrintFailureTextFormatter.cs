/*
 * Cleans printer result text and product listings for display in the failure popup.
 * GetLastPrintResultMessage strips [start:…]/[end:…] markers and keeps the last non-blank segment
 * of a semicolon-separated result. FormatFailedProducts picks dish names out of product text by
 * dropping separator, indented, quantity and remark lines. When no names survive, it falls back to
 * all trimmed non-blank lines.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PeltaLin.MessageCenterModule.ViewModels.PrintHistory
{
    internal static class PrintFailureTextFormatter
    {
        /// <summary>
        /// Matches bracketed markers such as [start:abc] or [END:x], ignoring case; the text inside
        /// the brackets can be anything except ].
        /// </summary>
        private static readonly Regex PrintMarkerRegex = new Regex(@"\[(start|end):[^\]]*\]", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex SeparatorRegex = new Regex(@"^-{3,}$", RegexOptions.Compiled);
        /// <summary>
        /// Matches lines holding only a quantity, such as "x2", "×1.5", "* 3" or "2".
        /// </summary>
        private static readonly Regex DetailLineRegex = new Regex(@"^[xX×*]?\s*\d+(\.\d+)?$", RegexOptions.Compiled);
        private static readonly Regex RemarkLineRegex = new Regex(@"^(备注|口味|做法|规格)[:：]", RegexOptions.Compiled);

        public static string GetLastPrintResultMessage(string printResultMsg)
        {
            if (string.IsNullOrWhiteSpace(printResultMsg))
            {
                return string.Empty;
            }

            // Splits on both the ASCII and the full-width semicolon. For example, "ok;[end:1]
            // paper out;" gives "ok" and "[end:1] paper out", and scanning from the end returns
            // "paper out".
            var messages = printResultMsg.Split(new[] { ';', '\uFF1B' }, System.StringSplitOptions.RemoveEmptyEntries);
            for (var index = messages.Length - 1; index >= 0; index--)
            {
                var message = CleanPrintMarker(messages[index]);
                if (!string.IsNullOrWhiteSpace(message))
                {
                    return message;
                }
            }

            // Reached only when every segment is blank after cleaning. The whole input is then
            // cleaned and returned as is.
            return CleanPrintMarker(printResultMsg);
        }

        public static void FormatFailedProducts(string productInfo, out string title, out string text)
        {
            title = "失败菜品";
            text = string.Empty;

            if (string.IsNullOrWhiteSpace(productInfo))
            {
                return;
            }

            var productNames = ExtractProductNames(productInfo);
            if (productNames.Count > 0)
            {
                if (productNames.Count > 1)
                {
                    // The count appears in the title only for two or more names; for example,
                    // three names give "失败菜品（3）".
                    title = string.Format("失败菜品（{0}）", productNames.Count);
                }

                text = string.Join("\r\n", productNames.ToArray());
            }
            else
            {
                text = NormalizeMultilineText(productInfo);
            }
        }

        private static string CleanPrintMarker(string message)
        {
            return PrintMarkerRegex.Replace(message ?? string.Empty, string.Empty).Trim();
        }

        private static List<string> ExtractProductNames(string productInfo)
        {
            // Line endings are normalized first, so \r\n, lone \r and \n each split exactly once.
            var lines = productInfo.Replace("\r\n", "\n").Replace('\r', '\n').Split(new[] { '\n' });
            var productNames = new List<string>();

            for (var index = 0; index < lines.Length; index++)
            {
                var line = lines[index];
                if (string.IsNullOrWhiteSpace(line))
                {
                    continue;
                }

                var trimmedLine = line.Trim();
                // The whitespace test looks at the untrimmed line, so any line that starts with
                // whitespace is skipped even when its trimmed text looks like a name.
                if (SeparatorRegex.IsMatch(trimmedLine) || char.IsWhiteSpace(line[0]) ||
                    DetailLineRegex.IsMatch(trimmedLine) || RemarkLineRegex.IsMatch(trimmedLine))
                {
                    continue;
                }

                productNames.Add(trimmedLine);
            }

            return productNames;
        }

        private static string NormalizeMultilineText(string text)
        {
            var lines = text.Replace("\r\n", "\n").Replace('\r', '\n').Split(new[] { '\n' });
            var normalizedLines = new List<string>();
            for (var index = 0; index < lines.Length; index++)
            {
                var normalizedLine = lines[index].Trim();
                if (!string.IsNullOrWhiteSpace(normalizedLine))
                {
                    normalizedLines.Add(normalizedLine);
                }
            }

            return string.Join("\r\n", normalizedLines.ToArray());
        }
    }
}
