/*
 * Builds a 620 by 50 read-only row of four labels at fixed x positions. The labels are bound to an
 * EditDomainItemViewModel's Unit, Quantity, PriceInfo and DiscardReason. The row takes no input,
 * so it only displays what the view model holds and follows its changes through the bindings. A
 * row of this type repeats once per unit of a product in the discard summary.
 */
using System.Windows.Forms;
using FenreLor.Controls;
using PeltaLin;
using PosTouch.ViewModels.ProductOffice.EditDomain;

namespace PosTouch.Views.ChildViews.ProductOffice.RestaurantVersion.DiscardInventory
{
    /// <summary>
    /// A unit row of a product in the discard summary (DiscardInventorySummarySelector): unit,
    /// quantity, price and reason, 50 px high. Held in no part: the plainest row of those columns.
    /// </summary>
    public class DiscardInventorySummaryItemDetailView : MetroUserControl, IWinFormView
    {
        /// <summary>
        /// The columns run left to right with 5 px gaps: 0–160, 165–285, 290–410 and 415–615. The
        /// last column ends 5 px inside the row's 620 px width.
        /// </summary>
        private readonly MetroLabel lblUnit = new MetroLabel { Location = new System.Drawing.Point(0, 10), Size = new System.Drawing.Size(160, 30) };
        private readonly MetroLabel lblQuantity = new MetroLabel { Location = new System.Drawing.Point(165, 10), Size = new System.Drawing.Size(120, 30) };
        private readonly MetroLabel lblPrice = new MetroLabel { Location = new System.Drawing.Point(290, 10), Size = new System.Drawing.Size(120, 30) };
        private readonly MetroLabel lblReason = new MetroLabel { Location = new System.Drawing.Point(415, 10), Size = new System.Drawing.Size(200, 30) };

        public DiscardInventorySummaryItemDetailView()
        {
            // The height is fixed at 50 so every row of the summary lines up at the same pitch.
            Size = new System.Drawing.Size(620, 50);
            Controls.Add(lblUnit);
            Controls.Add(lblQuantity);
            Controls.Add(lblPrice);
            Controls.Add(lblReason);
        }

        public IViewLocator ViewLocator { get; set; }

        public IWinFormPage CurrentPage { get; set; }

        public void ViewBinding(object viewModel)
        {
            var vm = viewModel as EditDomainItemViewModel;
            if (vm == null)
            {
                // For any other view model type, all four labels stay empty.
                return;
            }
            // All four bindings target Text. The quantity is shown as the binding formats it, with
            // no number format given here.
            this.CreateBinding(lblUnit, "Text", vm, vm.GetPropertyName(o => o.Unit));
            this.CreateBinding(lblQuantity, "Text", vm, vm.GetPropertyName(o => o.Quantity));
            this.CreateBinding(lblPrice, "Text", vm, vm.GetPropertyName(o => o.PriceInfo));
            this.CreateBinding(lblReason, "Text", vm, vm.GetPropertyName(o => o.DiscardReason));
        }
    }
}
