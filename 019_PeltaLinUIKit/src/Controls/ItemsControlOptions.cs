/*
 * Declares three attached Brush properties that set the background for the first row, odd rows and
 * even rows of an items control on any DependencyObject. The static Get and Set methods forward to
 * GetValue and SetValue on the target. All three default to null, so an unset brush reads back as
 * null.
 */
using System.Windows;
using System.Windows.Media;

namespace PeltaLin.UIKit.Controls
{
    public class ItemsControlOptions : ControlOptions
    {
        /// <summary>
        /// Null default; a separate property from the odd and even row brushes, so setting it does
        /// not change either of them.
        /// </summary>
        public static readonly DependencyProperty FirstRowBackgroundProperty = DependencyProperty.RegisterAttached("FirstRowBackground", typeof(Brush), typeof(ItemsControlOptions), new PropertyMetadata(null));
        public static Brush GetFirstRowBackground(DependencyObject obj) {
            return (Brush)obj.GetValue(FirstRowBackgroundProperty);
        }
        public static void SetFirstRowBackground(DependencyObject obj, Brush value) {
            obj.SetValue(FirstRowBackgroundProperty, value);
        }

        /// <summary>
        /// Odd-row brush, null until set on the target.
        /// </summary>
        public static readonly DependencyProperty OddRowBackgroundProperty = DependencyProperty.RegisterAttached("OddRowBackground", typeof(Brush), typeof(ItemsControlOptions), new PropertyMetadata(null));
        public static Brush GetOddRowBackground(DependencyObject obj) {
            return (Brush)obj.GetValue(OddRowBackgroundProperty);
        }
        public static void SetOddRowBackground(DependencyObject obj, Brush value) {
            obj.SetValue(OddRowBackgroundProperty, value);
        }

        /// <summary>
        /// default(Brush) is null, so this default is the same as the explicit null used by the two
        /// properties above.
        /// </summary>
        public static readonly DependencyProperty EvenRowBackgroundProperty = DependencyProperty.RegisterAttached("EvenRowBackground", typeof(Brush), typeof(ItemsControlOptions), new PropertyMetadata(default(Brush)));
        public static Brush GetEvenRowBackground(DependencyObject obj) {
            return (Brush)obj.GetValue(EvenRowBackgroundProperty);
        }
        public static void SetEvenRowBackground(DependencyObject obj, Brush value) {
            obj.SetValue(EvenRowBackgroundProperty, value);
        }
    }
}
