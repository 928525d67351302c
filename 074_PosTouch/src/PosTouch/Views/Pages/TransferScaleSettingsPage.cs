/*
 * Hosts the scale-transfer settings layout in a 1024×768 normal-state form, wrapping a new
 * TransferScaleSettingsLayout in an ElementHostView on each render.
 */
using PosTouch.ViewModels;
using PosTouch.Views.ChildViews.SytemSettings.ScaleSettings.TransferScaleSettings;
using System.Windows.Forms.Integration;

namespace PosTouch.Views.Pages
{
    internal class TransferScaleSettingsPage : BaseWinFormPage<ElementHostView>
    {
        /// <summary>
        /// Used when no view model is supplied: a new TransferScaleViewModel is made here, with the
        /// same size and window state as the other constructor.
        /// </summary>
        public TransferScaleSettingsPage() : base(true)
        {
            this.FormSize = new System.Drawing.Size(1024, 768);
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = new TransferScaleViewModel();
        }

        public TransferScaleSettingsPage(TransferScaleViewModel model) : base(true)
        {
            this.FormSize = new System.Drawing.Size(1024, 768);
            this.WindowState = System.Windows.Forms.FormWindowState.Normal;
            PageViewModel = model;
        }

        public override ElementHostView RenderPageView()
        {
            return new ElementHostView(new TransferScaleSettingsLayout());
        }
    }
}
