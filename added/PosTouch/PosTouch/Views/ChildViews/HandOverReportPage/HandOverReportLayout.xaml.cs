/*
 * WPF layout for the hand-over screen: it registers a header area and a content area and places
 * views into its header and content controls by area name. On binding it renders a new header view
 * and a new content view for the page's HandOverReportPageViewModel.
 */
using System.Windows.Controls;
using PosTouch.ViewModels.HandOverReportPage;

namespace PosTouch.Views.ChildViews.HandOverReportPage
{
    /// <summary>
    /// The hand-over screen's layout (HandOverReportPage): the header and the report content, both bound to the
    /// page's HandOverReportPageViewModel, as the daily summaries layout beside it.
    /// </summary>
    public partial class HandOverReportLayout : UserControl, IWPFView, IWPFLayout
    {
        public HandOverReportLayout()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void RegisterAreas()
        {
            // CurrentPage must be set before this call.
            CurrentPage.RegisterArea(this, LayoutAreaName.HandOverReport_Header, LayoutAreaName.HandOverReport_Content);
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            // Area names other than these two are ignored.
            switch (areaName)
            {
                case LayoutAreaName.HandOverReport_Header:
                    this.DoRenderView(this.header, view, viewModel);
                    break;
                case LayoutAreaName.HandOverReport_Content:
                    this.DoRenderView(this.content, view, viewModel);
                    break;
            }
        }

        public void ViewBinding(object viewModel)
        {
            var model = viewModel as HandOverReportPageViewModel;
            // Other view models render nothing.
            if (model == null) return;
            // Each binding builds new header and content views, and both get the same model.
            CurrentPage.RenderView(LayoutAreaName.HandOverReport_Header, new HandOverReportHeader(), model);
            CurrentPage.RenderView(LayoutAreaName.HandOverReport_Content, new HandOverReportContent(), model);
        }
    }
}
