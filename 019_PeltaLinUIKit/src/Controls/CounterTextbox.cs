/*
 * A TextBox that keeps an integer Counter property and its Text in step. Setting Counter rewrites
 * Text when the text does not already show that number. Typed text is parsed, clamped to 1 through
 * 9999999 and written back to Counter, but only while ButtonContainer is non-null.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.UIKit.Controls
{
    public class CounterTextbox : TextBox
    {
        /// <summary>
        /// Inclusive upper limit for Counter when it is derived from typed text.
        /// </summary>
        private const int MAXNUMBER = 9999999;

        private FrameworkElement ButtonContainer { get; set; }


        public int Counter
        {
            get { return (int)GetValue(CounterProperty); }
            set { SetValue(CounterProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Counter.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty CounterProperty =
            DependencyProperty.Register("Counter", typeof(int), typeof(CounterTextbox), new PropertyMetadata(1, CounterChanged));


        public CounterTextbox()
        {
            // Uses the plain TextBox default style instead of looking up one keyed to this type.
            DefaultStyleKey = typeof(TextBox);

            this.TextChanged += OnTextChanged;
         }

        private static void CounterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CounterTextbox ct)
            {
                // Text is replaced only when it does not parse or holds a different number, so
                // text that already matches is left as typed.
                if(int.TryParse(ct.Text, out var textInt))
                {
                    if(textInt != ct.Counter)
                    {
                        ct.Text = ct.Counter.ToString();
                    }
                }
                else
                {                     
                    ct.Text = ct.Counter.ToString();                  
                }
            }
        }


        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // While ButtonContainer is null, typed text never updates Counter.
            if (ButtonContainer == null)
            {
                return;
            }

            // For example, "abc" becomes 1, "-5" becomes 1, and "12345678" becomes 9999999.
            if (int.TryParse(Text, out var number))
            {
                if (number <= 0)
                {
                    number = 1;
                }
                else if (number >= MAXNUMBER)
                {
                    number = MAXNUMBER;
                }
            }
            else
            {
                number = 1;
            }

            Counter = number;
        }
    }
}
