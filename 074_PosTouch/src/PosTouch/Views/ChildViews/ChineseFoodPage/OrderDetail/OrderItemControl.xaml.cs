/*
 * Code-behind for the control that renders one order line. Each handler reads the
 * ChineseFoodOrderItemViewModel from its sender's data context and forwards the tap to it. A tap
 * on the row tries to edit a package item remark and otherwise toggles selection. The item-type
 * button opens discount details. The package panel opens the meal standard window when a standard
 * package exists, and otherwise toggles selection.
 */
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.ChineseFoodPage.OrderDetail
{
    /// <summary>
    /// OrderItemControl.xaml 的交互逻辑
    /// </summary>
    public partial class OrderItemControl : UserControl
    {
        public OrderItemControl()
        {
            InitializeComponent();
        }

        private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Grid gd = sender as Grid;
            // Taps whose original source is a Button or CheckBox are skipped, so pressing those
            // controls inside the row does not also flip the item's selection through this preview
            // event.
            if (gd != null && gd.DataContext is ChineseFoodOrderItemViewModel && e != null && !(e.OriginalSource is System.Windows.Controls.Button) && !(e.OriginalSource is System.Windows.Controls.CheckBox))
            {
                ChineseFoodOrderItemViewModel tempItem = gd.DataContext as ChineseFoodOrderItemViewModel;

                // A true result means the tap was used for remark editing, so selection flips only
                // when it returns false.
                if(!tempItem.TryEditPackageItemRemark())
                    tempItem.IsSelected = !tempItem.IsSelected;
            }
        }

        private void bgItemType_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Button btn = sender as System.Windows.Controls.Button;
            if (btn != null && btn.DataContext is ChineseFoodOrderItemViewModel)
            {
                ChineseFoodOrderItemViewModel tempItem = btn.DataContext as ChineseFoodOrderItemViewModel;
                tempItem.ShowDiscountDetail();
            }
        }

        private void ClickStandardPackage(object sender, MouseButtonEventArgs e)
        {
            var panel = sender as StackPanel;
            if (panel != null)
            {
                var item = panel.DataContext as ChineseFoodOrderItemViewModel;
                if (item != null)
                {
                    if (item.StandardPackage != null)
                        item.OpenMealStandardWindow();
                    else
                        item.IsSelected = !item.IsSelected;
                }
            }
        }
    }
}
