/*
 * Code-behind event handlers for the scan product group resource dictionary. Clicking the expand
 * icon or the button flips IsShowScanBatchList on the bound AIScanBatchGroup, which shows or hides
 * that group's batch list.
 */
using PosTouch.ViewModels.Products.AIProduct;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews
{
    /// <summary>
    /// ScanProductGroup.xaml 的交互逻辑
    /// </summary>
    public class ScanProductGroup:ResourceDictionary
    {
        public ScanProductGroup()
        {
        }

        private void showDownIcon_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is PeltaLin.UIKit.Controls.Icon)
            {
                var parentGroup = (sender as PeltaLin.UIKit.Controls.Icon).DataContext as AIScanBatchGroup;
                parentGroup.IsShowScanBatchList = !parentGroup.IsShowScanBatchList;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                // This is the same toggle as the icon handler, reached from a Button whose
                // DataContext is the group, so each click reverses the current visibility.
                var parentGroup = (sender as Button).DataContext as AIScanBatchGroup;
                parentGroup.IsShowScanBatchList = !parentGroup.IsShowScanBatchList;
            }
        }
    }
}
