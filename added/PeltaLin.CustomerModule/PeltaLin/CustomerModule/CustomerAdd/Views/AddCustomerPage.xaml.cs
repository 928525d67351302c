using System.Windows;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.CustomerModule.CustomerAdd.Views
{
    /// <summary>
    /// The add-member form page (held in no part; written from AddCustomerForNumberWindow, which opens it with its
    /// AddCustomerViewModel): the form saves through the view model, which ends the page with DialogResult true.
    /// </summary>
    public partial class AddCustomerPage : WindowPage
    {
        private readonly AddCustomerViewModel _viewModel;

        public AddCustomerPage(AddCustomerViewModel viewModel)
        {
            InitializeComponent();
            _viewModel = viewModel;
            DataContext = viewModel;
        }

        protected override void OnLoaded()
        {
            if (_viewModel != null)
            {
                _viewModel.navigationWindowService = this.NavigationWindowService;
            }
        }

        private void TitleBar_Back(object sender, RoutedEventArgs e)
        {
            this.CloseWindow();
        }
    }
}
