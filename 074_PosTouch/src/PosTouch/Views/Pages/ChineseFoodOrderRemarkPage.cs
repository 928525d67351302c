/*
 * Declares a 560 by 353 page in a normal window state that shows an OrderRemarkView inside an
 * ElementHostView, keeping the ChinessFoodOrderRemarkViewModel passed in as PageViewModel.
 */
using PeltaLin.UIKit;
using PeltaLin.UIKit.Controls;
using PeltaLin.WPFControls;
using PosTouch.ViewModels.ChineseFoodPage;
using PosTouch.Views.ChildViews.ChineseFoodPage;

namespace PosTouch.Views.Pages
{
    class ChineseFoodOrderRemarkPage : BaseWinFormPage<ElementHostView>
    {
        public ChineseFoodOrderRemarkPage(ChinessFoodOrderRemarkViewModel model)
            : base(true)
        {
            FormSize = new System.Drawing.Size(560, 353);
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = model;
        }

        /// <summary>
        /// A new OrderRemarkView is created on each call, so no view instance is shared between
        /// renders.
        /// </summary>
        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new OrderRemarkView());
        }
    }
}
