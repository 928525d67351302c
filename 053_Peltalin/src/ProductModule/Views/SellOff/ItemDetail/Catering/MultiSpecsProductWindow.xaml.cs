/*
 * Binds a multi-spec sell-off detail window to its view model and marks a spec row as selected
 * whenever that row's quantity box is edited.
 */
using PeltaLin.ProductModule.ViewModels.SellOff;
using PeltaLin.UIKit.Controls;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.ProductModule.Views.SellOff.ItemDetail.Catering
{
    /// <summary>
    /// MultiSpecsProductWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MultiSpecsProductWindow : WindowEx
    {
        public MultiSpecsProductWindow(SellOffItemDetailViewModel sellOffItemDetailViewModel)
        {
            InitializeComponent();

            sellOffItemDetailViewModel.SellOffItemDetailWindow = this;
            base.DataContext = sellOffItemDetailViewModel;
        }

        /// <summary>
        /// Each quantity box's DataContext is its row view model, so a key press in the box selects
        /// that row.
        /// </summary>
        private void txtQuantity_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null && textBox.DataContext is SellOffItemDetailItemViewModel selloffItemDetailItem)
            {
                selloffItemDetailItem.IsSelect = true;
            }
        }

        private void txtQuantity_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged also fires for changes made without a key press, such as a paste or a
            // value set through the binding, so these select the row too.
            TextBox textBox = sender as TextBox;
            if (textBox != null && textBox.DataContext is SellOffItemDetailItemViewModel selloffItemDetailItem)
            {
                selloffItemDetailItem.IsSelect = true;
            }
        }
    }
}
