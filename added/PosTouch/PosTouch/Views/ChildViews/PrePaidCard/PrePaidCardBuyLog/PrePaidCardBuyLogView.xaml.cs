/*
 * Binds the XAML to a PrePaidCardBuyLogViewModel and runs that view model's search when Enter is
 * pressed in the number box. The handler reads the view model back from DataContext rather than
 * from a field.
 */
using System.Windows.Controls;
using System.Windows.Input;
using PosTouch.ViewModels.PrePaidCard.PrePaidCardBuyLog;

namespace PosTouch.Views.ChildViews.PrePaidCard.PrePaidCardBuyLog
{
    /// <summary>The detail of a prepaid card sale (PrePaidCardBuyLogViewModel); Enter in the number box searches.</summary>
    public partial class PrePaidCardBuyLogView : UserControl, IWPFView
    {
        public PrePaidCardBuyLogView()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            // Any other type, null included, leaves the data context unchanged. The Enter handler
            // then finds no view model and does nothing.
            if (viewModel is PrePaidCardBuyLogViewModel)
            {
                DataContext = viewModel;
            }
        }

        private void TxtNumber_KeyDown(object sender, KeyEventArgs e)
        {
            var viewModel = DataContext as PrePaidCardBuyLogViewModel;
            if (e.Key == Key.Enter && viewModel != null)
            {
                viewModel.Search();
                // Only Enter is marked handled, so every other key still reaches the box as normal
                // typing.
                e.Handled = true;
            }
        }
    }
}
