using PeltaLin;
using System.Collections.Generic;

namespace PosTouch.ViewModels.ProductOffice.EditDomain
{
    /// <summary>
    /// One product of the goods-received summary (AddInventorySummaryWithBatchItemView): its name and
    /// its unit rows (with batch and dates).
    /// </summary>
    public class AddInventorySummaryItemViewModel : BaseWinFormViewModel<AddInventorySummaryItemViewModel>
    {
        public string ProductName { get; set; }

        public List<EditDomainItemViewModel> Items { get; set; }
    }
}
