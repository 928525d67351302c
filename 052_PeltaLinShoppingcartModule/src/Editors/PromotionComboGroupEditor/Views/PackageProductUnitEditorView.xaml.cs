/*
 * Holds the popup for editing package product units. It also holds a converter that displays two
 * bound quantities as one value when they are equal, or as "a/b" when they differ.
 */
using PeltaLin.UIKit.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace PeltaLin.ShoppingcartModule.Editors.PromotionComboGroupEditor.Views
{
    /// <summary>
    /// PackageProductUnitEditorView.xaml 的交互逻辑
    /// </summary>
    public partial class PackageProductUnitEditorView : PopupEx
    {
        public PackageProductUnitEditorView()
        {
            InitializeComponent();
        }
    }

    public class OptionQuantityMultiValueConverter : IMultiValueConverter
    {
        /// <summary>
        /// A null array gives an empty string. Any unset binding gives UnsetValue. Any count other
        /// than two gives UnsetValue. An exception is logged and also gives UnsetValue.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (values == null)
                {
                    return string.Empty;
                }
                else if (values.Contains(DependencyProperty.UnsetValue))
                {
                    return DependencyProperty.UnsetValue;
                }
                if (values.Length == 2)
                {
                    // Values 2 and 2 give "2". Values 1 and 3 give "1/3", with the array passed
                    // straight through as the format arguments.
                    if (values[0].Equals(values[1]))
                    {
                        return values[0].ToString();
                    }
                    else
                    {
                        return string.Format("{0}/{1}", values);
                    }
                }
                return DependencyProperty.UnsetValue;
            }
            catch (Exception ex)
            {
                PeltaLin.Infrastructure.Data.Log.LoggerFactory.GetLogger().Error("格式化字符串失败！", ex);
                return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// The converter only works one way, for display.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
