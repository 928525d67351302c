/*
 * Hosts the self-service order detail view in a WinForms page that opens maximized, with a 1200 by
 * 728 form size and the given SelfServiceOrderViewModel as page view model.
 */
namespace PosTouch.Views.Pages
{
    using PosTouch.ViewModels;
    using PosTouch.ViewModels.ChineseFoodPage;
    using PosTouch.Views.ChildViews;
    using PosTouch.Views.ChildViews.ChineseFoodPage;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// 修改点菜详情界面
    /// </summary>
    class SelfServiceOrderDetailPage : BaseWinFormPage<ElementHostView>
    {
        public SelfServiceOrderDetailPage(SelfServiceOrderViewModel model)
            : base(true)
        {
            FormSize = new System.Drawing.Size(1200, 728);
            WindowState = FormWindowState.Maximized;
            this.PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            // Each call returns a new SelfServiceOrderDetailView.
            return new ElementHostView(new SelfServiceOrderDetailView());
        }
    }
}
