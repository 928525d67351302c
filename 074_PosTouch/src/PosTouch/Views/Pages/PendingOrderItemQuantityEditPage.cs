/*
 * Hosts PendingOrderItemQuantityEditView in a 360 by 368 WinForms page in normal window state,
 * storing the given view model as its page view model.
 */
namespace PosTouch.Views.Pages
{
    using PosTouch.ViewModels;
    using PosTouch.ViewModels.ChineseFoodPage;
    using PosTouch.Views.ChildViews;
    using PosTouch.Views.ChildViews.ChineseFoodPage.PendingOrderItemQuantityEdit;

    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// 每种菜的数量编辑窗体
    /// </summary>
    class PendingOrderItemQuantityEditPage : BaseWinFormPage<ElementHostView>
    {
        public PendingOrderItemQuantityEditPage(PendingOrderItemQuantityEditViewModel model)
            : base(true)
        {
            FormSize = new System.Drawing.Size(360, 368);
            WindowState = FormWindowState.Normal;
            this.PageViewModel = model;
        }

        /// <summary>
        /// MulPendingOrderItemQuantityEditPage shares this view model type but is taller and
        /// renders another view; this page returns a new PendingOrderItemQuantityEditView each
        /// call.
        /// </summary>
        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new PendingOrderItemQuantityEditView());
        }
    }
}
