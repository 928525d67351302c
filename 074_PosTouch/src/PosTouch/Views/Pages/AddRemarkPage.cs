/*
 * Opens the add-remark view as a 400 by 520 WinForms page in normal window state. It hosts the WPF
 * AddRemarkView in an ElementHostView and keeps the given AddRemarkViewModel as PageViewModel.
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
    /// 中餐添加备注界面
    /// </summary>
    class AddRemarkPage : BaseWinFormPage<ElementHostView>
    {
        public AddRemarkPage(AddRemarkViewModel model)
            : base(true)
        {
            FormSize = new System.Drawing.Size(400, 520);
            WindowState = FormWindowState.Normal;
            this.PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            // A new view is built on each call.
            return new ElementHostView(new AddRemarkView());
        }
    }
}
