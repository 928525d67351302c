/*
 * The top-level layout of the daily cashier summary page. RegisterAreas declares a header area and
 * a content area on CurrentPage, and RenderView maps those area names to the header and content
 * host controls. When bound to a DailyCashiserSummariesPageViewModel, it asks the page to render a
 * new header view and a new content view that share the same view model. It also registers a
 * go-back hotkey. CurrentPage must be set before RegisterAreas or ViewBinding runs, since both
 * dereference it.
 */
using PosTouch.ViewModels;
using System.Windows.Controls;
using PosTouch.ViewModels.DailyCashiserSummariesPage;

namespace PosTouch.Views.ChildViews.DailyCashiserSummariesPage
{
    public partial class DailyCashiserSummariesLayout : UserControl, IWPFView, IWPFLayout
    {
        public DailyCashiserSummariesLayout()
        {
            InitializeComponent();
        }

        public IPage CurrentPage { get; set; }
        public IViewLocator ViewLocator { get; set; }

        public void RegisterAreas()
        {
            CurrentPage.RegisterArea(this, new LayoutAreaName[]{LayoutAreaName.DailyCashiserSummaries_Header,
                LayoutAreaName.DailyCashiserSummaries_Content});
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            // Area names other than the two registered ones are ignored.
            switch (areaName)
            {
                case LayoutAreaName.DailyCashiserSummaries_Header:
                    this.DoRenderView(this.header, view, viewModel);
                    break;

                case LayoutAreaName.DailyCashiserSummaries_Content:
                    this.DoRenderView(this.content, view, viewModel);
                    break;
            }
        }

        public void ViewBinding(object viewModel)
        {
            // Any other view model returns here, so nothing is rendered and no hotkey is
            // registered.
            if (viewModel == null ||
                !(viewModel is DailyCashiserSummariesPageViewModel)) return;

            DailyCashiserSummariesPageViewModel model = viewModel as DailyCashiserSummariesPageViewModel;


            CurrentPage.RenderView(LayoutAreaName.DailyCashiserSummaries_Header, new DailyCashiserSummariesHeader(), model);
            CurrentPage.RenderView(LayoutAreaName.DailyCashiserSummaries_Content, new DailyCashiserSummariesContent(), model);

            //处理返回键和确定键
            AppHotKeyManager appKeyManager = new AppHotKeyManager(this, (long)AppHotKeyCategory.DailyCashiserSummaries);
            // In the DailyCashiserSummaries hotkey category, the GoBack action runs the view
            // model's CloseCommand.
            appKeyManager.RegisterHotKey(PeltaLin.Domain.Objects.HotKeyActionType.GoBack, model.CloseCommand);
        }
    }
}
