/*
 * Value converter that turns a bound value and a string parameter into true, false or null. If the
 * value parses as a decimal, the parameter is first read as a numeric comparison prefixed by <=,
 * >=, >, 大于, <, 小于 or ==. If no comparison applies or parsing throws, the parameter is read as
 * '|'-separated rules. Each rule that starts with the value's text and ends in True, False or Null
 * gives that result. A null or non-string parameter, or no matching rule, yields false, and
 * ConvertBack always yields null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PeltaLin.WPFControls
{
    public class BooleanConverter: IValueConverter
    {
        public object Convert(object value, Type targetType,
         object parameter, System.Globalization.CultureInfo culture)
        {
            var val = value?.ToString();
            if (parameter != null && parameter is string)
            {
                var param = parameter.ToString();

                #region 数值判断

                // A bad number after an operator, such as "<abc", throws inside Convert.ToDecimal.
                // The empty catch swallows it and matching continues with the string rules.
                try
                {
                    // A null value leaves val null, so TryParse fails and only string rules are
                    // tried.
                    if (decimal.TryParse(val, out var dec))
                    {
                        // Two-character operators must be tested before "<" and ">". Otherwise
                        // "<=5" would match "<", and Substring(1) would leave "=5", which does not
                        // parse. Example: value "3" with parameter "<=5" returns true.
                        if (param.StartsWith("<=", StringComparison.Ordinal))
                        {
                            var nStr = param.Substring(2);
                            var parm = System.Convert.ToDecimal(nStr);
                            return dec <= parm;
                        }

                        if (param.StartsWith(">=", StringComparison.Ordinal))
                        {
                            var nStr = param.Substring(2);
                            var parm = System.Convert.ToDecimal(nStr);
                            return dec >= parm;
                        }

                        if (param.StartsWith(">", StringComparison.Ordinal))
                        {
                            var nStr = param.Substring(1);
                            var parm = System.Convert.ToDecimal(nStr);
                            return dec > parm;
                        }

                        if (param.StartsWith("大于", StringComparison.Ordinal))
                        {
                            var nStr = param.Substring(2);
                            var parm = System.Convert.ToDecimal(nStr);
                            return dec > parm;
                        }

                        if (param.StartsWith("<", StringComparison.Ordinal))
                        {
                            var nStr = param.Substring(1);
                            var parm = System.Convert.ToDecimal(nStr);
                            return dec < parm;
                        }

                        if (param.StartsWith("小于", StringComparison.Ordinal))
                        {
                            var nStr = param.Substring(2);
                            var parm = System.Convert.ToDecimal(nStr);
                            return dec < parm;
                        }

                        if (param.StartsWith("==", StringComparison.Ordinal))
                        {
                            var nStr = param.Substring(2);
                            var parm = System.Convert.ToDecimal(nStr);
                            return dec == parm;
                        }

                    }
                }
                catch
                {
                }

                #endregion

                #region 字符串判断 True|False|Null

                // Example parameter: "Yes=True|No=False|TextEmpty=Null|TextNotEmpty=True". Empty
                // segments from "||" are dropped.
                var ss = param.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                if (ss.Length > 0)
                {
                    var useEmpty = false;
                    // A null or empty value is replaced by the word "TextEmpty" so a rule starting
                    // with that word can match it. useEmpty is set only for non-empty values,
                    // which enables the TextNotEmpty fallback.
                    if (string.IsNullOrEmpty(val))
                    {
                        val = "TextEmpty";
                    }
                    else
                    {
                        useEmpty = true;
                    }

                    foreach (var s in ss)
                    {
                        // Rules are tried in order, and the first usable one wins. Matching is by
                        // prefix, so value "1" also matches a rule "10=True". A rule that starts
                        // with the value but lacks a True/False/Null ending is skipped.
                        if (s.StartsWith(val))
                        {
                            if (s.EndsWith("True"))
                            {
                                return true;
                            }

                            if (s.EndsWith("False"))
                            {
                                return false;
                            }

                            if (s.EndsWith("Null"))
                            {
                                return null;
                            }
                        }
                        else if (useEmpty && s.StartsWith("TextNotEmpty"))
                        {
                            if (s.EndsWith("True"))
                            {
                                return true;
                            }

                            if (s.EndsWith("False"))
                            {
                                return false;
                            }

                            if (s.EndsWith("Null"))
                            {
                                return null;
                            }
                        }
                    }
                }

                #endregion
            }

            // Reached for a null or non-string parameter, or when no comparison or rule produced a
            // result.
            return false;
        }

        public object ConvertBack(object value, Type targetType,
         object parameter, System.Globalization.CultureInfo culture)
        {
            // The conversion is one-way, and writing back always yields null.
            return null;
        }
    }
}
