/*
 * Holds layout values for a payment detail display as dependency properties, so XAML can bind to
 * them. Setting PaymentSelectedCount drives the other two properties. More than three selected
 * payments give 40-high rows with additional fees laid out horizontally. Three or fewer give
 * 56-high rows with fees stacked vertically.
 */
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.PaymentModule.Views
{
    public class PaymentDetailLayout : DependencyObject
    {
        public double ItemHeight
        {
            get { return (double)GetValue(ItemHeightProperty); }
            set { SetValue(ItemHeightProperty, value); }
        }

        public Orientation AdditionalFeeOrientation
        {
            get { return (Orientation)GetValue(AdditionalFeeOrientationProperty); }
            set { SetValue(AdditionalFeeOrientationProperty, value); }
        }


        /// <summary>
        /// The default of 56 matches what the count callback picks for the default count of zero,
        /// since a default value never runs that callback.
        /// </summary>
        public static readonly DependencyProperty ItemHeightProperty =
            DependencyProperty.Register("ItemHeight", typeof(double), typeof(PaymentDetailLayout), new PropertyMetadata(56.00));

        public static readonly DependencyProperty AdditionalFeeOrientationProperty
            = DependencyProperty.Register("AdditionalFeeOrientation", typeof(Orientation), typeof(PaymentDetailLayout), new PropertyMetadata(Orientation.Vertical));

        public int PaymentSelectedCount
        {
            get { return (int)GetValue(PaymentSelectedCountProperty); }
            set { SetValue(PaymentSelectedCountProperty, value); }
        }

        public static readonly DependencyProperty PaymentSelectedCountProperty =
            DependencyProperty.Register("PaymentSelectedCount", typeof(int), typeof(PaymentDetailLayout), new PropertyMetadata(0, OnPaymentSelectedCount));

        /// <summary>
        /// Example: a count going from 3 to 4 sets ItemHeight to 40 and the orientation to
        /// Horizontal, and going back to 3 restores 56 and Vertical. Values set directly on the two
        /// properties last only until the count changes again.
        /// </summary>
        private static void OnPaymentSelectedCount(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var layout = d as PaymentDetailLayout;
            if (layout != null)
            {
                if (layout.PaymentSelectedCount > 3)
                {
                    if (layout.ItemHeight != 40)
                    {
                        layout.ItemHeight = 40;
                    }
                    if (layout.AdditionalFeeOrientation != Orientation.Horizontal)
                    {
                        layout.AdditionalFeeOrientation = Orientation.Horizontal;
                    }
                }
                else
                {
                    if (layout.ItemHeight != 56)
                    {
                        layout.ItemHeight = 56;
                    }
                    if (layout.AdditionalFeeOrientation != Orientation.Vertical)
                        layout.AdditionalFeeOrientation = Orientation.Vertical;
                }
            }

        }
    }
}
