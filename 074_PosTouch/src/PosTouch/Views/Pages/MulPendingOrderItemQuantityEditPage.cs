/*
 * Hosts MulPendingOrderItemQuantityEditView in a 360 by 558 WinForms page in normal window state,
 * storing the given PendingOrderItemQuantityEditViewModel as its page view model.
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
    /// 整桌数量编辑窗体
    /// </summary>
    class MulPendingOrderItemQuantityEditPage : BaseWinFormPage<ElementHostView>
    {
        /// <summary>
        /// Takes the same view model type as PendingOrderItemQuantityEditPage, which is only 368
        /// pixels tall and renders a different view.
        /// </summary>
        public MulPendingOrderItemQuantityEditPage(PendingOrderItemQuantityEditViewModel model)
            : base(true)
        {
            FormSize = new System.Drawing.Size(360, 558);
            WindowState = FormWindowState.Normal;
            this.PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new MulPendingOrderItemQuantityEditView());
        }
    }
}
