/*
 * A price schedule summary layout holding only a back button docked along the bottom. Binding it
 * to a PriceScheduleSummaryViewModel makes the button run that view model's CloseCommand.
 */
using System.Windows.Forms;
using FenreLor.Controls;

namespace PosTouch.Views.ChildViews.Products.PriceSchedule
{
    /// <summary>
    /// The Windows Forms layout of PriceScheduleSummaryPage; it names no area.
    /// </summary>
    public class PriceScheduleSummaryLayout : MetroUserControl, IWinFormLayout
    {
        private readonly MetroButton btnClose = new MetroButton { Dock = DockStyle.Bottom, Height = 50, Text = PeltaLin.LocalizeExtensions.Localize("返回") };

        public PriceScheduleSummaryLayout()
        {
            Controls.Add(btnClose);
        }

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// No areas are registered, and RenderView discards whatever view and view model it
        /// receives.
        /// </summary>
        public void RegisterAreas()
        {
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
        }

        public void ViewBinding(object viewModel)
        {
            var vm = viewModel as PosTouch.ViewModels.Products.PriceScheduleSummaryViewModel;
            if (vm == null)
            {
                // For any other type the button is left unbound, so clicking does nothing.
                return;
            }
            this.CreateEventBinding(btnClose, PeltaLin.ControlEventSource.Click, vm.CloseCommand);
        }
    }
}
