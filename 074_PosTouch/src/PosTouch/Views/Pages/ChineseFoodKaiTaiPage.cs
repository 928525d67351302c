using PosTouch.Views.ChildViews.ChineseFoodPage;
using PeltaLin.UIKit.Controls;
using PosTouch.ViewModels.ChineseFoodPage;
using PeltaLin.UIKit;
using PeltaLin.WPFControls;

namespace PosTouch.Views.Pages
{
    class ChineseFoodKaiTaiPage : BaseWinFormPage<ElementHostView>
    {
        public ChineseFoodKaiTaiPage(KaiTaiActionViewModel model)
            : base(true)
        {
            // Fixed 400x532 window kept at Normal state so this size applies.
            FormSize = new System.Drawing.Size(400, 532);
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            // The caller supplies the open-table view model; it is attached before the view is
            // rendered.
            PageViewModel = model;
        }

        // KaiTaiActionView is a window opened with its view model (it cannot sit in an element host):
        // going to this page shows it as a dialog and puts no form on the page stack.
        public override bool GoPage(IViewLocator viewLocator, System.Collections.Generic.Stack<IPage> pages)
        {
            ViewLocator = viewLocator;
            new KaiTaiActionView((KaiTaiActionViewModel)PageViewModel).ShowDialog();
            return false;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView();
        }
    }
}
