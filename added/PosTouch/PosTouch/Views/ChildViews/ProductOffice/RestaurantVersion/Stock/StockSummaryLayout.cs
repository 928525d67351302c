/*
 * A stock summary layout holding only a back button docked at the bottom. Binding it to a
 * StockSummaryViewModel makes the button's click run that view model's CloseCommand.
 */
using System.Windows.Forms;
using FenreLor.Controls;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.Stock
{
    /// <summary>
    /// The Windows Forms layout of StockSummaryPage; it names no area.
    /// </summary>
    public class StockSummaryLayout : MetroUserControl, IWinFormLayout
    {
        private readonly MetroButton btnClose = new MetroButton { Dock = DockStyle.Bottom, Height = 50, Text = PeltaLin.LocalizeExtensions.Localize("返回") };

        public StockSummaryLayout()
        {
            Controls.Add(btnClose);
        }

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        /// <summary>
        /// This layout registers no areas, and RenderView ignores whatever view it is given.
        /// </summary>
        public void RegisterAreas()
        {
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
        }

        public void ViewBinding(object viewModel)
        {
            var vm = viewModel as PosTouch.ViewModels.ProductOffice.StockEidtDomain.StockSummaryViewModel;
            if (vm == null)
            {
                // For any other type the button stays unbound and clicks do nothing.
                return;
            }
            this.CreateEventBinding(btnClose, PeltaLin.ControlEventSource.Click, vm.CloseCommand);
        }
    }
}
