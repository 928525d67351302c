/*
 * Lays out the discard summary with the content view filling the page above a 60 px footer. The
 * footer holds the total label, a confirm button and a back button. The content view receives this
 * layout's page and the same DiscardInventorySummaryViewModel, so it builds its rows itself. The
 * footer reads the total once, and its buttons run the confirm and close commands.
 */
using System.Windows.Forms;
using FenreLor.Controls;
using PeltaLin;
using PosTouch.ViewModels.ProductOffice.EditDomain;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.DiscardInventory
{
    /// <summary>
    /// The Windows Forms layout of DiscardInventorySummaryPage: the summary list
    /// (DiscardInventorySummaryContentView), the total and confirm and back buttons; it names no
    /// area. Held in no part: the plainest layout of what the page shows.
    /// </summary>
    public class DiscardInventorySummaryLayout : MetroUserControl, IWinFormLayout
    {
        private readonly DiscardInventorySummaryContentView content = new DiscardInventorySummaryContentView { Dock = DockStyle.Fill };
        private readonly MetroPanel pFooter = new MetroPanel { Dock = DockStyle.Bottom, Height = 60 };
        private readonly MetroLabel lblTotal = new MetroLabel { Dock = DockStyle.Fill };
        private readonly MetroButton btnConfirm = new MetroButton { Dock = DockStyle.Right, Width = 160, Text = "确定".Localize() };
        private readonly MetroButton btnClose = new MetroButton { Dock = DockStyle.Left, Width = 160, Text = "返回".Localize() };

        public DiscardInventorySummaryLayout()
        {
            // The fill-docked total is added first, so it is docked last. It takes whatever footer
            // width is left between the two 160 px buttons.
            pFooter.Controls.Add(lblTotal);
            pFooter.Controls.Add(btnConfirm);
            pFooter.Controls.Add(btnClose);
            // The content view is added before the footer, so the footer docks first at the bottom
            // and the content fills the rest.
            Controls.Add(content);
            Controls.Add(pFooter);
        }

        public IWinFormPage CurrentPage { get; set; }

        public IViewLocator ViewLocator { get; set; }

        public void RegisterAreas()
        {
        }

        public void RenderView(LayoutAreaName areaName, IView view, IViewModel viewModel)
        {
        }

        public void ViewBinding(object viewModel)
        {
            var vm = viewModel as DiscardInventorySummaryViewModel;
            if (vm == null)
            {
                return;
            }
            // The page is copied across before binding, so the content view already has it while
            // it binds.
            content.CurrentPage = CurrentPage;
            content.ViewBinding(vm);
            // Total is formatted once here, not bound, so the label keeps this value until the
            // layout is bound again. The "0.##" format drops trailing zeros: 12.50 shows as 12.5
            // and 3.00 shows as 3.
            lblTotal.Text = string.Format("合计：{0}".Localize(), vm.Total.ToString("0.##"));
            this.CreateEventBinding(btnConfirm, ControlEventSource.Click, vm.ConfirmCommand);
            this.CreateEventBinding(btnClose, ControlEventSource.Click, vm.CloseCommand);
        }
    }
}
