using PeltaLin;
using System.Collections.Generic;
using System.Linq;

namespace PosTouch.ViewModels.ProductOffice.EditDomain
{
    /// <summary>
    /// One product of the discard summary (DiscardInventorySummaryItemView): its name and its unit
    /// rows with quantity, price and reason; the subtotal of the rows.
    /// </summary>
    public class DiscardInventorySummaryItemViewModel : BaseWinFormViewModel<DiscardInventorySummaryItemViewModel>
    {
        public string ProductName { get; set; }

        public List<EditDomainItemViewModel> Items { get; set; }

        /// <summary>小计</summary>
        public decimal Subtotal
        {
            get { return Items == null ? 0m : Items.Sum(o => o.Price * o.Quantity); }
        }
    }
}
