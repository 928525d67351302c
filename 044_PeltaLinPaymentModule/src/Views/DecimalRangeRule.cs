/*
 * Validates input as a decimal number. A null value becomes an empty string, which fails, and any
 * text Decimal.TryParse accepts passes, so "12.5" and "-3" are valid. Text such as "abc" gets the
 * localized invalid-character message.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// 只能输入数字，包括所有小数位数
    /// </summary>
    public class DecimalRangeRule : ValidationRule
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            try
            {
                string result = value?.ToString() ?? string.Empty;
                if (Decimal.TryParse(result, out _))
                {
                    return new ValidationResult(true, "");
                }
                else
                {
                    return new ValidationResult(false, "非法字符".Localize("PeltaLin.PaymentModule"));
                }
            }
            catch (Exception ex)
            {
                // An exception is also reported as invalid, with its message appended to the
                // localized text.
                return new ValidationResult(false, "非法字符".Localize("PeltaLin.PaymentModule") + ex.Message);
            }
        }
    }
}
