/*
 * Code-behind for the single-product list control, handling search-box focus and a select-all
 * checkbox. On load, on a search click, and on an enter press, focus returns to the search box so
 * input can continue there. On load the box's text is also selected, so new input overwrites it.
 * The select-all click is forwarded to the bound single-product view model.
 */
using PeltaLin.LabelPriceTagModule;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.Print.LabelPriceTag
{
    /// <summary>
    /// SingleProductView.xaml 的交互逻辑
    /// </summary>
    public partial class SingleProductView : UserControl
    {
        public SingleProductView()
        {
            InitializeComponent();
            
        }

        private void SinglePView_Loaded(object sender, RoutedEventArgs e)
        {
            if (txtSearchBox != null)
            {
                txtSearchBox.Focus();
                txtSearchBox.SelectAll();
            }
        }

        private void SinglePViewCheck_AllCheckClick(object sender, RoutedEventArgs e)
        {
            var checkbox = sender as CheckBox;
            // Acts only when the sender is a CheckBox and the DataContext is the single-product
            // model. A null check state is treated as unchecked.
            if (checkbox != null && DataContext != null && DataContext is LabelSingleProductViewModel)
            {
                var model = DataContext as LabelSingleProductViewModel;
                model.AllCheckCommand(checkbox.IsChecked ?? false);
            }
        }

        private void SearchClick(object sender, RoutedEventArgs e)
        {
            if (txtSearchBox != null)
                txtSearchBox.Focus();
        }

        private void SingleP_PressEnter(object sender, EventArgs e)
        {
            // After an enter press, Keyboard.Focus moves keyboard focus back to the search box
            // without selecting its text.
            if (txtSearchBox != null)
                Keyboard.Focus(txtSearchBox);
        }
    }
}
