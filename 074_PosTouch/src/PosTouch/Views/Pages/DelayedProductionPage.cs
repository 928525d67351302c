/*
 * Wraps the WPF delayed-production view in a 400 by 520 WinForms page shown in normal window
 * state, keeping the given DelayedProductionViewModel as page view model.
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
    /// 每桌延迟做菜界面
    /// </summary>
    class DelayedProductionPage : BaseWinFormPage<ElementHostView>
    {
        public DelayedProductionPage(DelayedProductionViewModel model)
            : base(true)
        {
            FormSize = new System.Drawing.Size(400, 520);
            WindowState = FormWindowState.Normal;
            this.PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            // RenderPageView creates a new DelayedProductionView each time it is called.
            return new ElementHostView(new DelayedProductionView());
        }
    }
}
