/*
 * Shows the dining-area management screen in its small layout, bound to the shared
 * ChineseFoodSpaceManageViewModel.Current instance rather than to the view model passed to
 * ViewBinding. RegisterAreas makes this control the target of the header area, and RenderView
 * draws into the header element only for that area name. ViewBinding then fills the header and may
 * connect the electronic scale, while each arrange pass sizes the area list's pages to the height
 * available.
 */
using PeltaLin.Infrastructure;
using PosTouch.ViewModels.ChineseFoodPage;
using System.Windows;
using System.Windows.Controls;

namespace PosTouch.Views.ChildViews.ChineseFoodPage
{
    /// <summary>
    /// Interaction logic for DiningAreaManageView_Small.xaml
    /// </summary>
    public partial class DiningAreaManageView_Small : UserControl, IWPFLayout
    {
        public DiningAreaManageView_Small()
        {
            this.InitializeComponent();
            this.DataContext = ChineseFoodSpaceManageViewModel.Current;
        }

        public IPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void RegisterAreas()
        {
            this.CurrentPage.RegisterArea(this, LayoutAreaName.DiningAreaManageView_Header);
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
            if (areaName == LayoutAreaName.DiningAreaManageView_Header)
            {
                this.DoRenderView(this.header, view, viewModel);
            }
        }

        public void ViewBinding(object viewModel)
        {
            // The page's window handle is stored on the shared view model before the header is
            // rendered.
            ChineseFoodSpaceManageViewModel.Current.WindowHandle = this.CurrentPage.GetWindowHandle();

            this.CurrentPage.RenderView(LayoutAreaName.DiningAreaManageView_Header, (IView)new MainPageHeader(), (IViewModel)ChineseFoodSpaceManageViewModel.Current.ShoppingcartHeaderViewModel);
            // The scale is connected only when the baud-rate setting is anything other than "-"; a
            // missing setting reads as "" and so also leads to a connection attempt.
            if (ObjectsContainer.GetObject<PeltaLin.Domain.Repositories.ISystemSettingRepository>(false).GetValue(PeltaLin.Domain.Objects.SystemSettingKey.ElecScaleComBaudRate, "") != "-")
            {
                PosTouch.ViewModels.TicketViewModels.ElectronicScalePanelViewModel.Current.ConnectWithoutWarning();
            }
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // 96 + 64 pixels are kept back and each row counts as 64; a height of 800 gives (800 -
            // 160) / 64 = 10 rows per page. At 200, the 40 pixels left give 0 rows, so the page
            // size is kept but the list still goes back to page 1. At 160 or less nothing changes.
            if (finalSize.Height - 96 - 64 > 0)
            {
                var number = (int)((finalSize.Height - 96 - 64) / 64);
                if (number > 0)
                {
                    ChineseFoodSpaceManageViewModel.Current.Areas.PageSize = number;
                }
                ChineseFoodSpaceManageViewModel.Current.Areas.CurrentPageNum = 1;
            }
            return base.ArrangeOverride(finalSize);
        }
        /// <summary>
        /// Runs on both showing and hiding, and asks for focus either time.
        /// </summary>
        private void txtSearch_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var textBox = (sender as TextBox);
            if (textBox != null)
            {
                textBox.Focus();
            }
        }
    }
}
