/*
 * Numeric text box that keeps the Text and Value properties in step both ways. Typing text that
 * parses as a number updates Value, and setting Value writes its invariant-culture text back. The
 * _isSyncingText flag stops the write-back while the text itself is driving the change. Minimum,
 * Maximum and DecimalPlaces are copied into the DoubleInputConstraint that limits typing, and
 * Value is coerced into the range.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Text box that takes only a number (through a <see cref="DoubleInputConstraint"/>) and keeps
    /// it in Value, within Minimum..Maximum and rounded to DecimalPlaces when set.
    /// </summary>
    public class NumericBox : LimitTextBox
    {
        /// <summary>
        /// The same constraint instance lives for the whole control; limit and decimal changes
        /// update it in place.
        /// </summary>
        private readonly DoubleInputConstraint _inputConstraint = new DoubleInputConstraint { DefaultValue = 0 };
        /// <summary>
        /// True only while OnTextChanged pushes parsed text into Value, so the change callback does
        /// not rewrite the text being typed.
        /// </summary>
        private bool _isSyncingText;

        public NumericBox()
        {
            ChangeInputConstraint(_inputConstraint);
        }

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(NumericBox),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    ValuePropertyChangedCallback, ValueCoerceValueCallback));

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// NaN, the default, means no lower limit; the same holds for Maximum.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(NumericBox),
                new PropertyMetadata(double.NaN, (d, e) => ((NumericBox)d).OnLimitChanged()));

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(NumericBox),
                new PropertyMetadata(double.NaN, (d, e) => ((NumericBox)d).OnLimitChanged()));

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public static readonly DependencyProperty DecimalPlacesProperty =
            DependencyProperty.Register("DecimalPlaces", typeof(int?), typeof(NumericBox),
                new PropertyMetadata(null, (d, e) => ((NumericBox)d)._inputConstraint.DecimalPlaces = (int?)e.NewValue));

        public int? DecimalPlaces
        {
            get { return (int?)GetValue(DecimalPlacesProperty); }
            set { SetValue(DecimalPlacesProperty, value); }
        }

        private void OnLimitChanged()
        {
            _inputConstraint.MinValue = double.IsNaN(Minimum) ? (double?)null : Minimum;
            _inputConstraint.MaxValue = double.IsNaN(Maximum) ? (double?)null : Maximum;
            // Re-coercion clamps the current Value at once when a limit changes, not only when
            // Value is next set.
            CoerceValue(ValueProperty);
        }

        private static object ValueCoerceValueCallback(DependencyObject d, object baseValue)
        {
            var box = (NumericBox)d;
            var value = (double)baseValue;
            // Maximum is checked before Minimum. For example, with Minimum 0 and Maximum 10, a
            // Value of 15 becomes 10 and -3 becomes 0.
            if (!double.IsNaN(box.Maximum) && value > box.Maximum) return box.Maximum;
            if (!double.IsNaN(box.Minimum) && value < box.Minimum) return box.Minimum;
            return value;
        }

        private static void ValuePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (NumericBox)d;
            if (box._isSyncingText)
            {
                return;
            }
            // Text that already parses to the new value is left alone. For example, "1.50" stays
            // as typed when Value becomes 1.5, instead of being replaced by "1.5".
            if (double.TryParse(box.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var current) && current == (double)e.NewValue)
            {
                return;
            }
            box.SetCurrentValue(TextProperty, ((double)e.NewValue).ToString(CultureInfo.InvariantCulture));
        }

        protected override void OnInputConstraintChanged(InputConstraint constraint)
        {
            base.OnInputConstraintChanged(constraint);
            // Replacing the constraint with a non-double one is undone, so the box always keeps
            // numeric input.
            if (!(constraint is DoubleInputConstraint))
            {
                ChangeInputConstraint(_inputConstraint);
            }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // Text that does not parse, such as an empty box, leaves Value unchanged.
            if (double.TryParse(Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
            {
                _isSyncingText = true;
                try
                {
                    // SetCurrentValue keeps any binding on Value, and the value still goes through
                    // coercion to the range.
                    SetCurrentValue(ValueProperty, value);
                }
                finally
                {
                    _isSyncingText = false;
                }
            }
        }
    }
}
