/*
 * Opens pre-packaging in a 1024x768 page whose window state is taken from the shopping cart page,
 * or Maximized when there is no current cart page, unlike the Normal fallback of the pass product
 * page; each construction first reports one PrepareFoodsPanelClick count through the data report
 * service.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.PrePackage;
using PosTouch.Views.ChildViews.PrePackage;

namespace PosTouch.Views.Pages
{
    class PrePackagePage : BaseWinFormPage<ElementHostView>
    {
        public PrePackagePage(PrePackageViewModel model) : base(true)
        {
            // 使用特殊事件号1493
			PeltaLin.Domain.Services.DataReportServicesFactory.DataReportService.ReportCounter(PeltaLin.Domain.Objects.DataReportKey.PrepareFoodsPanelClick, 1);

            FormSize = new System.Drawing.Size(1024, 768);
            
            //  此处直接获取Current的状态即可，不能必须获取models[0],避免出现获取错误的页面再进行后退，出现错误的情况
            WindowState = ShoppingcartPage.Current == null ? FormWindowState.Maximized : ShoppingcartPage.Current.WindowState;

            PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new PrePackageView());
        }
    }
}
