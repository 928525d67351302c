/*
 * A binding validation rule that parses the input text as an Int32 and accepts it only when Min <=
 * value <= Max; both bounds start at 0 until set.
 */
using System;
using System.Windows.Controls;
using System.Globalization;

namespace PeltaLin.WPFControls.Validation
{
    public class NumberRangeRule : ValidationRule
    {
        private int _min;
        private int _max;

        public NumberRangeRule()
        {

        }

        public Int32 Min
        {
            get { return _min; }
            set { _min = value; }
        }

        public Int32 Max
        {
            get { return _max; }
            set { _max = value; }
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // Empty input skips parsing and is checked as 0, so "" passes only when Min <= 0 <=
            // Max.
            int age = 0;

            try
            {
                // A null or non-string value throws inside the try, as a format or overflow
                // failure does, and is returned as invalid with the exception message.
                if (((string)value).Length > 0)
                    age = Int32.Parse((String)value);
            }
            catch (Exception e)
            {
                return new ValidationResult(false, "Illegal characters or " + e.Message);
            }

            // Bounds are inclusive: with Min 18 and Max 65, "18" and "65" pass while "17" fails.
            if ((age < Min) || (age > Max))
            {
                return new ValidationResult(false,
                  "Please enter an age in the range: " + Min + " - " + Max + ".");
            }
            else
            {
                return new ValidationResult(true, null);
            }
        }
    }
}
