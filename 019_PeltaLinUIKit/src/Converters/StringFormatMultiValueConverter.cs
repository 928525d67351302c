/*
 * Builds display text from several bound values, with the converter parameter as a composite
 * format template. Before formatting, each [?? ... ??] block is either dropped or unwrapped,
 * depending on whether the single placeholder inside it points at an empty value. The rewritten
 * template then goes to string.Format with all values, and any failure is logged and yields
 * UnsetValue.
 */
using System;
using System.Windows.Data;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Windows;
using System.Windows.Media.Animation;
namespace PeltaLin.UIKit.Converters
{
    ///<exclude/>
    public class StringFormatMultiValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// Matches one composite placeholder such as {1}, {1,5} or {1:N2} and captures its index
        /// digits.
        /// </summary>
        private static readonly Regex PlaceholderIndexRegex =
    new Regex(@"\{(?<index>\d+)(?:,[^}]*)?(?::[^}]*)?\}", RegexOptions.Compiled);


        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                    // Only a string parameter counts as a template. With a template and a null
                    // values array, string.Format throws and the catch returns UnsetValue.
                    string template = parameter as string;
                    if (template != null)
                    {
                        string processed = ProcessConditionalBlocks(template, values);

                        return string.Format(processed, values);
                    }

                // Reached only without a template: null values give an empty string, and anything
                // else gives UnsetValue.
                if (values == null)
                {
                    return string.Empty;
                }

                if (values == DependencyProperty.UnsetValue)
                {
                    return DependencyProperty.UnsetValue;
                }

                // No format string passed to converter
                return DependencyProperty.UnsetValue;
            }
            catch (Exception ex)
            {
                Logger.ErrorAsync(ex);
                return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// Resolves blocks from left to right. For example, "{0}[?? ({1})??]" with values {"A", ""}
        /// becomes "{0}", and with {"A", "x"} becomes "{0} ({1})".
        /// </summary>
        private static string ProcessConditionalBlocks(string template, object[] args)
        {
            if (string.IsNullOrEmpty(template))
                return template;

            // Each pass removes one pair of markers, so the loop ends. An opening marker with no
            // closing marker after it stops processing and stays as literal text.
            while (true)
            {
                int start = template.IndexOf("[??", StringComparison.Ordinal);
                if (start < 0)
                    break;

                int end = template.IndexOf("??]", start + 3, StringComparison.Ordinal);
                if (end < 0)
                    break;

                string blockContent = template.Substring(start + 3, end - (start + 3));
                bool shouldHide = ShouldHideBlock(blockContent, args);

                if (shouldHide)
                {
                    // Remove the [?? ... ??] tokens and the block content.
                    template = template.Remove(start, (end + 3) - start);
                }
                else
                {
                    // Remove only the marker tokens and keep the inner content.
                    template = template.Substring(0, start) + blockContent + template.Substring(end + 3);
                }
            }

            return template;
        }

        /// <summary>
        /// Hides a block only when it holds exactly one placeholder whose argument is null,
        /// UnsetValue or an empty string. Blocks with no placeholder or with several placeholders
        /// are kept.
        /// </summary>
        private static bool ShouldHideBlock(string blockContent, object[] args)
        {
            if (string.IsNullOrEmpty(blockContent))
                return false;

            MatchCollection matches = PlaceholderIndexRegex.Matches(blockContent);
            if (matches.Count != 1)
                return false;

            Match match = matches[0];
            if (!match.Success)
                return false;

            Group indexGroup = match.Groups["index"];
            if (!indexGroup.Success)
                return false;

            int index;
            if (!int.TryParse(indexGroup.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out index))
                return false;

            if (index < 0)
                return false;

            if (args == null)
                return false;

            // An out-of-range index keeps the block, and string.Format later rejects the template
            // with a FormatException.
            if (index >= args.Length)
                return false;

            object value = args[index];
            if (value == null)
                return true;

            if (value == DependencyProperty.UnsetValue)
                return true;

            string text = value as string;
            if (text != null && text.Length == 0)
                return true;

            return false;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
