using System;
using System.Globalization;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Validates that a text is a number of type T inside the optional Min/Max bounds (both
    /// inclusive). Subclasses supply only the parse.
    /// </summary>
    public abstract class ValueRangeRule<T> : ValidationRule where T : struct, IComparable<T>
    {
        public T? Min { get; set; }

        public T? Max { get; set; }

        protected abstract bool TryParse(string s, out T result);

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var text = value?.ToString() ?? string.Empty;
            if (!TryParse(text, out T number))
            {
                return new ValidationResult(false, "非法字符");
            }
            if (Min.HasValue && number.CompareTo(Min.Value) < 0)
            {
                return new ValidationResult(false, "不能小于" + Min.Value);
            }
            if (Max.HasValue && number.CompareTo(Max.Value) > 0)
            {
                return new ValidationResult(false, "不能大于" + Max.Value);
            }
            return ValidationResult.ValidResult;
        }
    }
}
