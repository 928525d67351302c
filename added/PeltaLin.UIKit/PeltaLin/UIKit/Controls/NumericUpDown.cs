/*
 * Up-down number control that keeps a text box and two template buttons in step with a coerced
 * Value. The buttons step Value by Increment, and leaving the text box parses its text into Value.
 * Every effective change of Value rewrites the box's text in the current culture and raises the
 * bubbling ValueChanged event. Changing Minimum or Maximum re-coerces Value. OnApplyTemplate moves
 * the event handlers from old template parts to new ones.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using PeltaLin.UIKit.Behaviors;

namespace PeltaLin.UIKit.Controls
{
    /// <summary>
    /// Number box with increase and decrease buttons (template parts PART_NumericBox,
    /// PART_IncreaseButton, PART_DecreaseButton). Value is kept within Minimum..Maximum and steps
    /// by Increment; a change raises ValueChanged.
    /// </summary>
    [TemplatePart(Name = PART_NUMERICBOX, Type = typeof(TextBox))]
    [TemplatePart(Name = PART_INCREASEBUTTON, Type = typeof(ButtonBase))]
    [TemplatePart(Name = PART_DECREASEBUTTON, Type = typeof(ButtonBase))]
    public class NumericUpDown : Control, IKeyboardFocusableElement
    {
        private const string PART_NUMERICBOX = "PART_NumericBox";
        private const string PART_INCREASEBUTTON = "PART_IncreaseButton";
        private const string PART_DECREASEBUTTON = "PART_DecreaseButton";

        private TextBox _numericBox;
        private ButtonBase _increaseButton;
        private ButtonBase _decreaseButton;

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(NumericUpDown),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    ValuePropertyChangedCallback, ValueCoerceValueCallback));

        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// The default of double.MinValue, with double.MaxValue for Maximum, leaves Value
        /// effectively unbounded until limits are set.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty =
            DependencyProperty.Register("Minimum", typeof(double), typeof(NumericUpDown),
                new PropertyMetadata(double.MinValue, LimitPropertyChangedCallback));

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public static readonly DependencyProperty MaximumProperty =
            DependencyProperty.Register("Maximum", typeof(double), typeof(NumericUpDown),
                new PropertyMetadata(double.MaxValue, LimitPropertyChangedCallback));

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public static readonly DependencyProperty IncrementProperty =
            DependencyProperty.Register("Increment", typeof(double), typeof(NumericUpDown), new PropertyMetadata(1.0));

        /// <summary>
        /// Added or subtracted as it is on each button click; the result is then clamped, not
        /// rounded to a multiple of the step.
        /// </summary>
        public double Increment
        {
            get { return (double)GetValue(IncrementProperty); }
            set { SetValue(IncrementProperty, value); }
        }

        public static readonly RoutedEvent ValueChangedEvent =
            EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble,
                typeof(EventHandler<DoubleValueChangedEventArgs>), typeof(NumericUpDown));

        public event EventHandler<DoubleValueChangedEventArgs> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        private static object ValueCoerceValueCallback(DependencyObject d, object baseValue)
        {
            var upDown = (NumericUpDown)d;
            var value = (double)baseValue;
            // Minimum is checked first. For example, with Minimum 0 and Maximum 10, a click from
            // 9.5 with Increment 1 gives 10.5, which becomes 10, and a further click leaves Value
            // at 10.
            if (value < upDown.Minimum) return upDown.Minimum;
            if (value > upDown.Maximum) return upDown.Maximum;
            return value;
        }

        private static void ValuePropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var upDown = (NumericUpDown)d;
            upDown.UpdateNumericBoxText();
            // The event carries the new value and then the old one, and fires only when the
            // coerced value actually changes.
            upDown.RaiseEvent(new DoubleValueChangedEventArgs(ValueChangedEvent, (double)e.NewValue, (double)e.OldValue));
        }

        private static void LimitPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Clamps the current Value as soon as a limit changes; if that moves the value,
            // ValueChanged is raised too.
            d.CoerceValue(ValueProperty);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Handlers are removed from the parts of any earlier template, so a re-applied
            // template leaves no stale or doubled subscriptions.
            if (_numericBox != null) _numericBox.LostFocus -= NumericBoxLostFocusHandler;
            if (_increaseButton != null) _increaseButton.Click -= IncreaseButtonClickHandler;
            if (_decreaseButton != null) _decreaseButton.Click -= DecreaseButtonClickHandler;

            _numericBox = GetTemplateChild(PART_NUMERICBOX) as TextBox;
            _increaseButton = GetTemplateChild(PART_INCREASEBUTTON) as ButtonBase;
            _decreaseButton = GetTemplateChild(PART_DECREASEBUTTON) as ButtonBase;

            if (_numericBox != null) _numericBox.LostFocus += NumericBoxLostFocusHandler;
            if (_increaseButton != null) _increaseButton.Click += IncreaseButtonClickHandler;
            if (_decreaseButton != null) _decreaseButton.Click += DecreaseButtonClickHandler;
            // Fills the new text box with the current Value, because the change callback may have
            // run before the template existed.
            UpdateNumericBoxText();
        }

        private void UpdateNumericBoxText()
        {
            if (_numericBox != null)
            {
                // Uses the current culture, which matches the parsing in the lost-focus handler.
                _numericBox.Text = Value.ToString(CultureInfo.CurrentCulture);
            }
        }

        private void NumericBoxLostFocusHandler(object sender, RoutedEventArgs e)
        {
            // Text that does not parse is not applied to Value.
            if (double.TryParse(_numericBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var value))
            {
                SetCurrentValue(ValueProperty, value);
            }
            // The text is rewritten even when Value did not change. This restores the shown number
            // after unparsable input, and shows the clamped value after input that was out of
            // range or equal to the current value.
            UpdateNumericBoxText();
        }

        private void IncreaseButtonClickHandler(object sender, RoutedEventArgs e)
        {
            // The sum is coerced, so clicking at Maximum leaves Value where it is and raises no
            // event.
            SetCurrentValue(ValueProperty, Value + Increment);
        }

        private void DecreaseButtonClickHandler(object sender, RoutedEventArgs e)
        {
            SetCurrentValue(ValueProperty, Value - Increment);
        }

        /// <summary>
        /// Focus requests for this control go to the inner text box, which is null until the
        /// template is applied.
        /// </summary>
        UIElement IKeyboardFocusableElement.GetNeedFocusElement()
        {
            return _numericBox;
        }
    }
}
