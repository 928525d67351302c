/*
 * Declares a WinForms-hosted page in a normal window state, sized 1200 by 728, whose content is a
 * ManageView wrapped in an ElementHostView and whose PageViewModel is the
 * ChineseFoodOrderViewModel given to the constructor.
 */
using PosTouch.Views.ChildViews.ChineseFoodPage;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.ChineseFoodPage;
using PeltaLin.UIKit;
using PeltaLin.WPFControls;

namespace PosTouch.Views.Pages
{
    class ChineseFoodManagePage : BaseWinFormPage<ElementHostView>
    {
        public ChineseFoodManagePage(ChineseFoodOrderViewModel model)
            : base(true)
        {
            FormSize = new System.Drawing.Size(1200, 728);
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = model;
        }

        public override ElementHostView RenderPageView() {
            return new ElementHostView(new ManageView());
        }
    }
}
