/*
 * Code-behind for a customer credit control that binds to a CustomerCreditViewModel and only lets
 * digits and periods be typed into its text boxes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PosTouch.ViewModels.Customers;
using System.Text.RegularExpressions;


namespace PosTouch.Views.ChildViews.Customers.CustomerCredit
{
    public partial class CustomerCreditView : UserControl, IWPFView
    {
        public CustomerCreditView()
        {
            InitializeComponent();
        }
        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel != null && viewModel is CustomerCreditViewModel)
            {
                this.DataContext = (CustomerCreditViewModel)viewModel;
            }
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9.]+"); //regex that matches disallowed text
            // The pattern matches any run of characters other than digits and '.', so typing 'a'
            // sets Handled and the character is dropped, while '5' or '.' passes through.
            e.Handled = regex.IsMatch(e.Text);
        }

    }
}
