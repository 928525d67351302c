/*
 * Code-behind for a user control that defines only a constructor loading its XAML, with no
 * handlers or state of its own.
 */
using System.Windows;
using System.Windows.Controls;
using PeltaLin.Domain.Objects;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.ShoppingcartModule.PromotionComboGroupEditor.Views
{
    /// <summary>
    /// PackageGroupProductSelectorView.xaml 的交互逻辑
    /// </summary>
    public partial class PackageGroupProductSelectorView : UserControl
    {
        public PackageGroupProductSelectorView()
        {
            this.InitializeComponent();
        }
    }
}
