/*
 * A user control whose DisplayMode string is recalculated on every arrange from the arranged
 * height: "0" below 98, otherwise "1". TimeSpanCount is a plain int property with a default of 0.
 */
namespace PeltaLin.ProductModule.Views.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;

    public class TimeSpanCategoryPanel : UserControl
    {
        public static readonly DependencyProperty TimeSpanCountProperty
            = DependencyProperty.Register("TimeSpanCount", typeof(int),
                                          typeof(TimeSpanCategoryPanel), new PropertyMetadata(0));
        public int TimeSpanCount
        {
            get { return (int)GetValue(TimeSpanCountProperty); }
            set { SetValue(TimeSpanCountProperty, value); }
        }

        public static readonly DependencyProperty DisplayModeProperty
            = DependencyProperty.Register("DisplayMode", typeof(string),
                                          typeof(TimeSpanCategoryPanel), new PropertyMetadata("0"));
        public string DisplayMode
        {
            get { return (string)GetValue(DisplayModeProperty); }
            set { SetValue(DisplayModeProperty, value); }
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            Size size = base.ArrangeOverride(arrangeSize);

            // Example: an arranged height of 97.5 gives "0" and 98 gives "1". Until the first
            // arrange, DisplayMode keeps its default of "0".
            if (size.Height < 98.0)
            {
                this.DisplayMode = "0";
            }
            else
            {
                this.DisplayMode = "1";
            }

            return size;
        }
    }
}
