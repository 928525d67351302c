/*
 * Hosts the main hand-over report content and takes its bindings from a
 * HandOverReportPageViewModel passed to ViewBinding, which also keeps that view model in a private
 * field.
 */
namespace PosTouch.Views.ChildViews.HandOverReportPage
{
    using PosTouch.ViewModels;
    using PosTouch.ViewModels.HandOverReportPage;
    using System.Windows;
    using System.Windows.Controls;

    public partial class HandOverReportContent : UserControl, IWPFView
    {
        private HandOverReportPageViewModel tempViewModel = null;

        public HandOverReportContent()
        {
            this.InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void ViewBinding(object viewModel)
        {
            // Null returns early, and an object of another type leaves both the field and the
            // DataContext unchanged.
            if (viewModel == null)
            {
                return;
            }

            if (viewModel is HandOverReportPageViewModel)
            {
                tempViewModel = viewModel as HandOverReportPageViewModel;
                this.DataContext = tempViewModel;
            }
        }
    }
}
