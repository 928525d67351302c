/*
 * Hosts TableConflictView in a small 360 by 228 WinForms page in normal window state, storing the
 * given TableConflictViewModel as its page view model.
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
    /// 桌台冲突界面
    /// </summary>
    class TableConflictPage : BaseWinFormPage<ElementHostView>
    {
        public TableConflictPage(TableConflictViewModel model)
            : base(true)
        {
            FormSize = new System.Drawing.Size(360, 228);
            WindowState = FormWindowState.Normal;
            this.PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            // RenderPageView builds a new TableConflictView on each call.
            return new ElementHostView(new TableConflictView());
        }
    }
}
