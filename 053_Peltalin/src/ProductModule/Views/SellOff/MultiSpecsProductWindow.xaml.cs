/*
 * Binds a sell-off item detail view model to a window of quantity boxes, after first storing the
 * window on it as SellOffItemDetailWindow. Keying into or changing any quantity box sets IsSelect
 * on that row's SellOffItemDetailItemViewModel.
 */
using PeltaLin.ProductModule.ViewModels.SellOff;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.ProductModule.Views.SellOff
{
    /// <summary>
    /// MultiSpecsProductWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MultiSpecsProductWindow : PeltaLin.UIKit.Controls.WindowEx
    {
        public MultiSpecsProductWindow(SellOffItemDetailViewModel sellOffItemDetailViewModel)
        {
            InitializeComponent();
            sellOffItemDetailViewModel.SellOffItemDetailWindow = this;
            this.DataContext = sellOffItemDetailViewModel;
        }

        /// <summary>
        /// Fires on every key, even ones that change no text, so a row is marked even when its
        /// quantity stays the same.
        /// </summary>
        private void txtQuantity_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var txtBox = sender as TextBox;
            if (txtBox != null && txtBox.DataContext is SellOffItemDetailItemViewModel)
            {
                (txtBox.DataContext as SellOffItemDetailItemViewModel).IsSelect = true;
            }
        }

        /// <summary>
        /// Also catches text changes that come from no key press, such as a context-menu paste;
        /// senders that are not TextBoxes, or rows of another type, are ignored.
        /// </summary>
        private void txtQuantity_TextChanged(object sender, TextChangedEventArgs e)
        {
            var txtBox = sender as TextBox;
            if (txtBox != null && txtBox.DataContext is SellOffItemDetailItemViewModel)
            {
                (txtBox.DataContext as SellOffItemDetailItemViewModel).IsSelect = true;
            }
        }
    }
}
