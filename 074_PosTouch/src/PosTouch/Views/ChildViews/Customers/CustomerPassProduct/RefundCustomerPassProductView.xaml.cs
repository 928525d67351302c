/*
 * Code-behind for refunding a customer pass product. It binds a RefundCustomerPassProductViewModel
 * and lets text boxes receive only digits and dots as they are typed.
 */
using PosTouch.ViewModels.Customers;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PosTouch.Views.ChildViews.Customers.CustomerPassProduct
{
    /// <summary>
    /// RefundCustomerPassProductView.xaml 的交互逻辑
    /// </summary>
    public partial class RefundCustomerPassProductView : UserControl, IWPFView
    {
        public RefundCustomerPassProductView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel is RefundCustomerPassProductViewModel)
                this.DataContext = viewModel;
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // When typed text holds any character other than a digit or a dot, the input is marked
            // handled and never reaches the box. For example, "5" and "." pass and "a" is blocked.
            Regex regex = new Regex("[^0-9.]+");
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
