/*
 * Shows the hotkey setting view as a 400×245 normal-state form bound to the supplied
 * HotKeySettingViewModel; RenderPageView wraps a new HotkeySettingView, which comes from the
 * scale-transfer settings namespace, in an ElementHostView.
 */
using System.Windows;
using PeltaLin.UIKit;
using PosTouch.ViewModels;
using PosTouch.Views.ChildViews.SytemSettings.ScaleSettings.TransferScaleSettings;
using System.Windows.Forms.Integration;

namespace PosTouch.Views.Pages
{
    internal class HotkeySettingPage : BaseWinFormPage<ElementHostView>
    {
        public HotkeySettingPage(HotKeySettingViewModel model) :base(true)
        {
            this.FormSize = new System.Drawing.Size(400, 245);
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new HotkeySettingView());
        }
    }
}
