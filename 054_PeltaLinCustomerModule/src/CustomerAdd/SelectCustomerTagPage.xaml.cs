/*
 * Confirm handler for a tag-selection page: a bound CustomerTagSelectorViewModel applies the
 * selected group, then the page closes with Yes.
 */
using PeltaLin.UIKit.Controls;
using System.Windows;
using System.Windows.Controls;

namespace PeltaLin.CustomerModule.CustomerAdd
{
    /// <summary>
    /// 默认将选中的客户标签
    /// </summary>
    public partial class SelectCustomerTagPage : WindowPage
    {
        public SelectCustomerTagPage()
        {
            InitializeComponent();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is CustomerTagSelectorViewModel)
            {
                (this.DataContext as CustomerTagSelectorViewModel).SetSelectCustomerGroup();
            }
            // Yes is returned even when DataContext is some other type and nothing was applied.
            this.DialogResult = PeltaLin.UIKit.Controls.MessageBoxResult.Yes; this.CloseWindow();
        }
    }
}
