using System.Windows.Forms;
using FenreLor.Controls;
using PeltaLin;
using PosTouch.ViewModels.ProductOffice.EditDomain;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.DiscardInventory
{
    /// <summary>
    /// A product of the discard summary (DiscardInventorySummaryContentView): its name, its unit rows
    /// (DiscardInventorySummarySelector's detail rows) and its subtotal. Held in no part: the
    /// plainest row of the columns the summary names (product, specification/unit, quantity, price,
    /// reason, subtotal).
    /// </summary>
    public class DiscardInventorySummaryItemView : MetroUserControl, IWinFormView
    {
        private readonly MetroLabel lblProductName = new MetroLabel { Dock = DockStyle.Left, Width = 200 };
        private readonly MetroLabel lblSubtotal = new MetroLabel { Dock = DockStyle.Right, Width = 120 };
        private readonly FlowLayoutPanel pDetailContent = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoSize = true };

        public DiscardInventorySummaryItemView()
        {
            Width = 1000;
            AutoSize = true;
            Controls.Add(pDetailContent);
            Controls.Add(lblSubtotal);
            Controls.Add(lblProductName);
        }

        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        public void ViewBinding(object viewModel)
        {
            var vm = viewModel as DiscardInventorySummaryItemViewModel;
            if (vm == null)
            {
                return;
            }
            lblProductName.Text = vm.ProductName;
            lblSubtotal.Text = vm.Subtotal.ToString("0.##");
            this.CreateItemsBinding(pDetailContent, vm, o => o.Items, new DiscardInventorySummarySelector(), true);
        }
    }
}
