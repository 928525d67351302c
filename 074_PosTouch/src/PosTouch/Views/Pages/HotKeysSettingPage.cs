/*
 * Shows HotKeysSettingView in a 560×600 normal-state page bound to the hot-key settings view
 * model, with the back area drawn by the page itself.
 */
using PosTouch.ViewModels;
using PosTouch.Views.ChildViews.HotKeys;
using System.Windows.Forms;

namespace PosTouch.Views.Pages
{
    class HotKeysSettingPage : BaseWinFormPage<ElementHostView>
    {
        public HotKeysSettingPage(HotKeysSettingViewModel hotKeysViewModel)
            : base(true)
        {
            FormSize = new System.Drawing.Size(560, 600);
            this.WindowState = FormWindowState.Normal;
            PageViewModel = hotKeysViewModel;
            CustomBackRender = true;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new HotKeysSettingView());
        }
    }
}
