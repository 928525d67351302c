/*
 * Detail window for a sell-off item. It registers itself on its view model, focuses the
 * update-quantity box once loaded, and marks a row selected as soon as that row's quantity box
 * gets a key press or a text change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PeltaLin.UIKit.Controls;
using PeltaLin.ProductModule.ViewModels.SellOff;

namespace PeltaLin.ProductModule.Views.SellOff
{
    /// <summary>
    /// SellOffItemDetailWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SellOffItemDetailWindow : WindowEx
    {
        public SellOffItemDetailWindow(SellOffItemDetailViewModel sellOffItemDetailViewModel)
        {
            InitializeComponent();
            // The view model gets its reference to this window before DataContext is set.
            sellOffItemDetailViewModel.SellOffItemDetailWindow = this;
            DataContext = sellOffItemDetailViewModel;
            Loaded += SellOffItemDetailWindow_Loaded;
        }

        private void SellOffItemDetailWindow_Loaded(object sender, RoutedEventArgs e)
        {
            txtUpdateQuantity.Focus();
        }

        private void txtQuantity_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox text = sender as TextBox;
            // Both handlers set IsSelect, so a row is selected whether its value is typed or
            // changed another way, such as pasting; boxes bound to other types are ignored.
            if (text != null && text.DataContext is SellOffItemDetailItemViewModel)
            {
                (text.DataContext as SellOffItemDetailItemViewModel).IsSelect = true;
            }
        }

        private void txtQuantity_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox text = sender as TextBox;
            if (text != null && text.DataContext is SellOffItemDetailItemViewModel)
            {
                (text.DataContext as SellOffItemDetailItemViewModel).IsSelect = true;
            }
        }
    }
}
