/*
 * User control bound through ViewBinding to a DelayedProductionViewModel, whose select-all
 * checkbox click is forwarded to the view model's AllCheckCommand with the box's checked state.
 */
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    public partial class DelayedProductionView : UserControl, IWPFView
    {

        DelayedProductionViewModel tempViewModel;

        public DelayedProductionView()
        {
            InitializeComponent();
        }

        #region IWPFView 成员

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            // Null input returns early above, and any other type is ignored here, so tempViewModel
            // keeps its earlier value.
            if (viewModel is DelayedProductionViewModel)
            {
                this.tempViewModel = viewModel as DelayedProductionViewModel;
                this.DataContext = this.tempViewModel;
            }
        }

        #endregion

        /// <summary>
        /// Expects ViewBinding to have already set tempViewModel, since it is used without a check.
        /// An indeterminate (null) IsChecked is sent as false.
        /// </summary>
        private void cbAllCheck_Click(object sender, RoutedEventArgs e)
        {
            var cb = sender as CheckBox;
            if (cb != null) {
                tempViewModel.AllCheckCommand(cb.IsChecked ?? false);
            }
        }

    }
}
