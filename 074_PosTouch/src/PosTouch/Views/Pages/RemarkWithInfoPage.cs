/*
 * Shows a remark with info at 470x290, bound to a RemarkViewModel; unlike the other pages here, it
 * leaves WindowState unset and renders RemarkWithInfoView directly rather than inside an
 * ElementHostView.
 */
using System.Windows.Forms;
using PosTouch.ViewModels.Common;
using PosTouch.Views.ChildViews.Common;

namespace PosTouch.Views.Pages
{
    internal class RemarkWithInfoPage : BaseWinFormPage<RemarkWithInfoView>
    {
        public RemarkWithInfoPage(RemarkViewModel model):base(true)
        {
            FormSize = new System.Drawing.Size(470, 290);
            PageViewModel = model;
        }

        public override RemarkWithInfoView RenderPageView()
        {
            return new RemarkWithInfoView();
        }
    }
}
