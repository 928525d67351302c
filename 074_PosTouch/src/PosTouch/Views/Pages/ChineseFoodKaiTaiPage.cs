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

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new KaiTaiActionView());
        }
    }
}
