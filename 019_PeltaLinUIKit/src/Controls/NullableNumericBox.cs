/*
 * A text box for an optional double that keeps the Value property and the typed Text in step in
 * both directions. Typed text that forms a complete number is parsed into Value, and blank text
 * clears it. A Value set from outside is written back into Text, unless the text already reads as
 * that number. Maximum and Minimum default to NaN, meaning no bound; otherwise they clamp Value
 * through coercion and are kept in order against each other. DecimalPlaces, Maximum, Minimum and
 * NumberType are also copied into a private DoubleInputConstraint, which the class reinstates
 * whenever a constraint of another type is installed.
 */
using PeltaLin.UIKit.Converters;
using System;
using System.Windows.Threading;
using System.Windows;
using System.Windows.Media.Animation;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Text.RegularExpressions;

namespace PeltaLin.UIKit.Controls
{
    public class NullableNumericBox : LimitTextBox
    {
        public NullableNumericBox()
        {
            // Empty input must be accepted so that Text can be cleared to stand for a null Value.
            // _defaultInputConstraint already exists here because field initializers run before
            // the constructor body.
            _defaultInputConstraint.AllowEmptyValue = true;
            ChangeInputConstraint(_defaultInputConstraint);
        }

        public static readonly DependencyProperty DecimalPlacesProperty =
            DependencyProperty.Register("DecimalPlaces", typeof(int?), typeof(NullableNumericBox),
                new PropertyMetadata(null, new PropertyChangedCallback(DecimalPlacesPropertyChangedCallback)));

        public int? DecimalPlaces
        {
            get { return (int?)GetValue(DecimalPlacesProperty); }
            set { SetValue(DecimalPlacesProperty, value); }
        }

        private static void DecimalPlacesPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d as NullableNumericBox is NullableNumericBox box)
            {
                // This only forwards the setting to the input constraint; Value itself is not
                // rounded here.
                box._defaultInputConstraint.DecimalPlaces = e.NewValue as int?;
            }
        }

        // Using a DependencyProperty as the backing store for Value.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double?), typeof(NullableNumericBox),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None,
                        new PropertyChangedCallback(ValuePropertyChangedCallback),
                        new CoerceValueCallback(ValueCoerceValueCallback)),
                new ValidateValueCallback(ValueValidateValueCallback));

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        private static void ValuePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d as NullableNumericBox is NullableNumericBox box)
            {
                // The write is skipped when the text already parses to the new number, so "1.50"
                // is not rewritten to "1.5" while the user types. Otherwise the value's ToString
                // replaces the text, and a null Value gives null text.
                var numParsed = double.TryParse(box.Text, out var currentNum);
                var valueParsed = double.TryParse(e.NewValue?.ToString(), out var newValue);
                if (numParsed && valueParsed && currentNum == newValue)
                    return;
                box.SetCurrentValue(TextProperty, e.NewValue?.ToString());
            }
        }

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(NullableNumericBox),
                new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.None,
                    new PropertyChangedCallback(MaximumPropertyChangedCallback),
                    new CoerceValueCallback(MaximumCoerceValueCallback)));

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        private static void MaximumPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d as NullableNumericBox is NullableNumericBox box)
            {
                // Setting Value and Minimum to their own values runs their coercion again against
                // the new Maximum. For example, a Value of 12 becomes 10 once Maximum drops to 10.
                box.SetCurrentValue(ValueProperty, box.Value);
                box.SetCurrentValue(MinimumProperty, box.Minimum);
                box._defaultInputConstraint.MaxValue = (double)e.NewValue;
            }
        }

        private static object ValueCoerceValueCallback(DependencyObject d, object value)
        {
            if (d as NullableNumericBox is NullableNumericBox box)
            {
                if (value is double dValue)
                {
                    // Only a non-null double is clamped, and a NaN bound is skipped. With Maximum
                    // 10 and Minimum 0, 12 becomes 10 and -3 becomes 0, while null passes through
                    // unchanged.
                    if (!double.IsNaN(box.Maximum) && dValue > box.Maximum) return box.Maximum;
                    if (!double.IsNaN(box.Minimum) && dValue < box.Minimum) return box.Minimum;
                }

                return value;

            }
            throw new Exception();
        }

        private static object MaximumCoerceValueCallback(DependencyObject d, object value)
        {
            if (d as NullableNumericBox is NullableNumericBox box)
            {
                var v = (double)value;
                // Maximum is never allowed below Minimum: with Minimum 5, setting Maximum to 3
                // yields 5.
                if (!double.IsNaN(box.Minimum) && box.Minimum > v)
                    return box.Minimum;

                return value;
            }
            throw new Exception();
        }

        private static bool ValueValidateValueCallback(object value)
        {
            // Null is a valid Value; only a NaN or a non-double object is rejected, which makes
            // WPF throw on the set.
            if (value == null) return true;
            if (!(value is double?)) return false;
            if (value is double?)
            {
                var v = value as double?;
                if (v.HasValue)
                    if (double.IsNaN(v.Value))
                        return false;
            }
            return true;
        }

        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(NullableNumericBox),
            new FrameworkPropertyMetadata(double.NaN, FrameworkPropertyMetadataOptions.None,
                new PropertyChangedCallback(MinimumPropertyChangedCallback),
                new CoerceValueCallback(MinimumCoerceValueCallback)));

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        private static void MinimumPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d as NullableNumericBox is NullableNumericBox box)
            {
                // This mirrors the Maximum callback: it re-coerces Value and Maximum against the
                // new Minimum before storing the bound in the constraint.
                box.SetCurrentValue(ValueProperty, box.Value);
                box.SetCurrentValue(MaximumProperty, box.Maximum);
                box._defaultInputConstraint.MinValue = (double)e.NewValue;
            }
        }

        private static object MinimumCoerceValueCallback(DependencyObject d, object value)
        {
            if (d as NullableNumericBox is NullableNumericBox box)
            {
                var v = (double)value;
                // Minimum is lowered to Maximum when set above it; for example, Maximum 10 and a
                // requested Minimum of 15 give 10.
                if (!double.IsNaN(box.Maximum) && v > box.Maximum)
                    return box.Maximum;

                return value;
            }
            throw new Exception();
        }

        public NumberTypes NumberType
        {
            // No dependency property backs this; it reads and writes the constraint directly.
            get => _defaultInputConstraint.NumberType;
            set => _defaultInputConstraint.NumberType = value;
        }

        private DoubleInputConstraint _defaultInputConstraint = new DoubleInputConstraint
        {
            DefaultValue = null
        };

        protected override void OnInputConstraintChanged(InputConstraint constraint)
        {
            base.OnInputConstraintChanged(constraint);

            // A constraint of any other type is swapped back for the default one, which carries
            // the bounds and decimal places set on this box.
            if (!(constraint is DoubleInputConstraint))
            {
                ChangeInputConstraint(_defaultInputConstraint);
            }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // Blank text clears Value. Other text updates Value only if it matches one of the
            // patterns, such as "-12", "12.", ".5" or "0". Partial entries like "-", "007" or
            // "1e5" leave Value as it was.
            if (string.IsNullOrWhiteSpace(Text)) SetCurrentValue(ValueProperty, null);
            else if (Regex.IsMatch(Text, @"^-?([1-9]\d*\.\d*|0?\.\d*[1-9]\d*|0?\.0+|0)$") || Regex.IsMatch(Text, @"^-?[1-9]\d*$"))
                SetCurrentValue(ValueProperty, double.Parse(Text));
        }
    }
}
