/*
 * Code-behind for a quantity-editing dialog bound to an EditDomainViewModel. It adjusts the price
 * column header from the model's flags, returns true as the dialog result on confirm, and
 * preselects the quantity text when the box loads.
 */
using PeltaLin.ProductModule.ViewModels;
using PeltaLin.UIKit.Controls;
using System.Windows.Controls;

namespace PeltaLin.ProductModule.Views.Inventory
{
    /// <summary>
    /// InventoryEditQuantityWindow.xaml 的交互逻辑
    /// </summary>
    public partial class InventoryEditQuantityWindow : WindowEx
    {
        public InventoryEditQuantityWindow(EditDomainViewModel model)
        {
            InitializeComponent();

            this.DataContext = model;

            // The permission tooltip is attached only when the model's price title equals the
            // localized purchase-price title.
            if (model.PriceTitle.Equals(LocalizeExtensions.Localize("进货价")))
            {
                buyPriceTitle.ToolTip = $"如需此权限，请登陆后台-员工-收银员资料-编辑，\n在员工云端工号权限下勾选【编辑货流价】";
            }

            // When the buy price is hidden, the header text is replaced with the sales-price
            // label.
            if (!model.IsShowBuyPrice)   //是否显示进货价
            {
                buyPriceTitle.Text = "销售价";
            }
        }

        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConfirm_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Setting DialogResult makes the caller's ShowDialog return true; closing the window
            // any other way gives a non-true result.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// 输入框加载时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Quantity_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            var txt = sender as TextBox;
            if (txt != null)
            {
                // Selecting everything first means the user's typing replaces the current quantity
                // instead of adding to it.
                txt.SelectAll();  //全选文本框中字符串
                txt.Focus();    //焦点在文本框中
            }
        }
    }
}
