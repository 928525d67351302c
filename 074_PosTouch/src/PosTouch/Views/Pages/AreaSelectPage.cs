/*
 * Hosts the WPF area selection view inside a 360 by 520 WinForms page in normal window state, with
 * the supplied AreaSelectViewModel stored as its page view model.
 */
namespace PosTouch.Views.Pages
{
    using PosTouch.ViewModels;
    using PosTouch.ViewModels.ChineseFoodPage;
    using PosTouch.Views.ChildViews;
    using PosTouch.Views.ChildViews.ChineseFoodPage.AreaSelect;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// 区域选择界面
    /// </summary>
    class AreaSelectPage : BaseWinFormPage<ElementHostView>
    {
        public AreaSelectPage(AreaSelectViewModel model)
            : base(true)
        {
            FormSize = new System.Drawing.Size(360, 520);
            WindowState = FormWindowState.Normal;
            this.PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            // Each call returns a fresh AreaSelectView wrapped in an ElementHostView.
            return new ElementHostView(new AreaSelectView());
        }
    }
}
