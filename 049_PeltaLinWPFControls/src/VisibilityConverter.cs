/*
 * Converts a bound value into a Visibility by testing the value's ToString() text against rules.
 * Rules come first from a string ConverterParameter, a '|'-separated list tried in order where the
 * first token that matches decides. A token either compares a numeric value with <=, >=, >, < or
 * ==, matches the value text by prefix, or tests the text for being empty or not, and ends in
 * Visible, Hidden or Collapsed. When there is no such parameter or no token decides, the
 * VisibleValues, CollapsedValues and HiddenValues properties are consulted, and anything still
 * unmatched becomes Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.WPFControls
{
    /// <summary>
    /// Converter zur bedingungsabhängigen Sichtbarkeitssteuerung
    /// </summary>
    [ValueConversion(typeof(string), typeof(Visibility))]
    [ValueConversion(typeof(bool), typeof(Visibility))]
    public class VisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Either exactly "TextEmpty" or "TextNotEmpty", or free text searched for the value's
        /// text; for example "True" makes a bool true Visible, since true.ToString() is "True".
        /// </summary>
        public string VisibleValues { get; set; }

        /// <summary>
        /// Checked after VisibleValues, so a value text found in both yields Visible.
        /// </summary>
        public string CollapsedValues { get; set; }

        /// <summary>
        /// Checked last; if it lacks the value text as well, the result is Collapsed.
        /// </summary>
        public string HiddenValues { get; set; }

        #region IValueConverter Members

        /// <summary>
        /// converts the value
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Every later test works on this text, so a bool arrives as "True" or "False" and a
            // number as its current-culture text.
            var stringValue = (value == null ? null : value.ToString());

            // A parameter that is not a string, such as a bound object, skips the token rules
            // entirely.
            if (parameter != null && parameter is string)
            {
                var par = parameter.ToString();

                // Empty entries are dropped, so "a||b" yields two tokens and a parameter made only
                // of separators goes straight to the property rules.
                var values = par.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                if (values.Length > 0)
                {
                    decimal numberValue = 0;
                    // Parsed once with the current culture; only a numeric value enables the
                    // comparison tokens, while text values go straight to the prefix and emptiness
                    // tests.
                    bool isValueNumber = decimal.TryParse(stringValue, out numberValue);

                    // A token whose test holds but whose suffix is none of Visible, Hidden or
                    // Collapsed does not decide, and the loop moves on to the next token.
                    foreach (var s in values)
                    {
                        // Example: value 7 with parameter "<=5Collapsed|>5Visible": the first
                        // token strips to 5 and 7 <= 5 fails, then the second strips to 5 and 7 >
                        // 5 returns Visible; value 3 would return Collapsed from the first token.
                        if (isValueNumber)
                        {
                            //<=
                            if (s.StartsWith("<="))
                            {
                                // Removing the suffix words leaves just the number; leftover text
                                // that is not a number makes Convert.ToDecimal throw
                                // FormatException, which this method does not catch.
                                string val = s.Substring(2).Replace("Visible", "").Replace("Hidden", "").Replace("Collapsed", "");
                                decimal cmpVal = System.Convert.ToDecimal(val);
                                if (numberValue <= cmpVal)
                                {
                                    if (s.EndsWith("Visible"))
                                    {
                                        return Visibility.Visible;
                                    }

                                    if (s.EndsWith("Hidden"))
                                    {
                                        return Visibility.Hidden;
                                    }

                                    if (s.EndsWith("Collapsed"))
                                    {
                                        return Visibility.Collapsed;
                                    }
                                }
                            }
                            //>=
                            else if (s.StartsWith(">="))
                            {
                                string val = s.Substring(2).Replace("Visible", "").Replace("Hidden", "").Replace("Collapsed", "");
                                decimal cmpVal = System.Convert.ToDecimal(val);
                                if (numberValue >= cmpVal)
                                {
                                    if (s.EndsWith("Visible"))
                                    {
                                        return Visibility.Visible;
                                    }

                                    if (s.EndsWith("Hidden"))
                                    {
                                        return Visibility.Hidden;
                                    }

                                    if (s.EndsWith("Collapsed"))
                                    {
                                        return Visibility.Collapsed;
                                    }
                                }
                            }
                            //>
                            else if (s.StartsWith(">"))
                            {
                                // ">" is tested only after ">=" has failed, so a ">=" token never
                                // reaches here with its "=" left in the number; "<" below likewise
                                // comes after "<=".
                                string val = s.Substring(1).Replace("Visible", "").Replace("Hidden", "").Replace("Collapsed", "");
                                decimal cmpVal = System.Convert.ToDecimal(val);
                                if (numberValue > cmpVal)
                                {
                                    if (s.EndsWith("Visible"))
                                    {
                                        return Visibility.Visible;
                                    }

                                    if (s.EndsWith("Hidden"))
                                    {
                                        return Visibility.Hidden;
                                    }

                                    if (s.EndsWith("Collapsed"))
                                    {
                                        return Visibility.Collapsed;
                                    }
                                }
                            }
                            //<
                            else if (s.StartsWith("<"))
                            {
                                string val = s.Substring(1).Replace("Visible", "").Replace("Hidden", "").Replace("Collapsed", "");
                                decimal cmpVal = System.Convert.ToDecimal(val);
                                if (numberValue < cmpVal)
                                {
                                    if (s.EndsWith("Visible"))
                                    {
                                        return Visibility.Visible;
                                    }

                                    if (s.EndsWith("Hidden"))
                                    {
                                        return Visibility.Hidden;
                                    }

                                    if (s.EndsWith("Collapsed"))
                                    {
                                        return Visibility.Collapsed;
                                    }
                                }
                            }
                            //==
                            else if (s.StartsWith("=="))
                            {
                                // Compares decimals, so "==5Visible" matches a value of 5.0 as
                                // well as 5.
                                string val = s.Substring(2).Replace("Visible", "").Replace("Hidden", "").Replace("Collapsed", "");
                                decimal cmpVal = System.Convert.ToDecimal(val);
                                if (numberValue == cmpVal)
                                {
                                    if (s.EndsWith("Visible"))
                                    {
                                        return Visibility.Visible;
                                    }

                                    if (s.EndsWith("Hidden"))
                                    {
                                        return Visibility.Hidden;
                                    }

                                    if (s.EndsWith("Collapsed"))
                                    {
                                        return Visibility.Collapsed;
                                    }
                                }
                            }
                        }

                        // Runs for every token, numeric or not: the token is picked when it begins
                        // with the value text, so value "On" picks "OnVisible", and as a prefix
                        // test value "1" would also pick "10Visible".
                        if (!string.IsNullOrEmpty(stringValue) && s.StartsWith(stringValue))
                        {
                            if (s.EndsWith("Visible"))
                            {
                                return Visibility.Visible;
                            }

                            if (s.EndsWith("Hidden"))
                            {
                                return Visibility.Hidden;
                            }

                            if (s.EndsWith("Collapsed"))
                            {
                                return Visibility.Collapsed;
                            }
                        }
                        else
                        {
                            // Reached only when the prefix test fails; these six keywords must
                            // equal the whole token, and a null value counts as empty.
                            if (string.IsNullOrEmpty(stringValue) && s == "TextEmptyCollapsed")
                            {
                                return Visibility.Collapsed;
                            }

                            if (string.IsNullOrEmpty(stringValue) && s == "TextEmptyHidden")
                            {
                                return Visibility.Hidden;
                            }

                            if (string.IsNullOrEmpty(stringValue) && s == "TextEmptyVisible")
                            {
                                return Visibility.Visible;
                            }

                            if (!string.IsNullOrEmpty(stringValue) && s == "TextNotEmptyVisible")
                            {
                                return Visibility.Visible;
                            }

                            if (!string.IsNullOrEmpty(stringValue) && s == "TextNotEmptyHidden")
                            {
                                return Visibility.Hidden;
                            }

                            if (!string.IsNullOrEmpty(stringValue) && s == "TextNotEmptyCollapsed")
                            {
                                return Visibility.Collapsed;
                            }
                        }
                    }
                }
            }

            // The keywords must equal a property exactly, and for each keyword the properties are
            // tried in the order Visible, Collapsed, Hidden.
            if ("TextEmpty" == VisibleValues && string.IsNullOrEmpty(stringValue))
                return Visibility.Visible;
            else if ("TextEmpty" == CollapsedValues && string.IsNullOrEmpty(stringValue))
                return Visibility.Collapsed;
            else if ("TextEmpty" == HiddenValues && string.IsNullOrEmpty(stringValue))
                return Visibility.Hidden;
            else if ("TextNotEmpty" == VisibleValues && !string.IsNullOrEmpty(stringValue))
                return Visibility.Visible;
            else if ("TextNotEmpty" == CollapsedValues && !string.IsNullOrEmpty(stringValue))
                return Visibility.Collapsed;
            else if ("TextNotEmpty" == HiddenValues && !string.IsNullOrEmpty(stringValue))
                return Visibility.Hidden;
            else
            {
                // An empty or null value is looked up as the word "null", so CollapsedValues
                // containing "null" collapses an unset or empty value.
                stringValue = string.IsNullOrEmpty(stringValue) ? "null" : stringValue;

                // Contains is a plain substring test, so "Yes,Maybe" matches "Yes" and "Maybe" but
                // also "May"; a property left null never matches.
                if (VisibleValues?.Contains(stringValue) ?? false) return Visibility.Visible;
                else if (CollapsedValues?.Contains(stringValue) ?? false) return Visibility.Collapsed;
                else if (HiddenValues?.Contains(stringValue) ?? false) return Visibility.Hidden;
                else return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Not Implemented
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
