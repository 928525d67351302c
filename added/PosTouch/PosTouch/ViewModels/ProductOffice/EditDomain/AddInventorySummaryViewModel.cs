/*
 * Builds one summary line per product from the editor's rows, and closes the page with OK or
 * Cancel for the caller to read. The grouping is done once in the constructor, so later changes to
 * the rows do not regroup Items.
 */
using PeltaLin;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;

namespace PosTouch.ViewModels.ProductOffice.EditDomain
{
    /// <summary>
    /// The goods-received summary page (AddInventorySummaryPage): the editor's rows grouped by
    /// product, in the editor's order; confirming closes the page with OK, closing with Cancel.
    /// </summary>
    public class AddInventorySummaryViewModel : BaseWinFormViewModel<AddInventorySummaryViewModel>
    {
        public AddInventorySummaryViewModel(IEnumerable<EditDomainItemViewModel> items)
        {
            // Groups keep the order of each product's first row, so rows A(5), B(7), C(5) give [5:
            // A, C] and [7: B]. Null input gives an empty list.
            Items = (items ?? Enumerable.Empty<EditDomainItemViewModel>())
                .GroupBy(o => o.ProductUid)
                .Select(g => new AddInventorySummaryItemViewModel { ProductName = g.First().Product?.name ?? g.First().Name, Items = g.ToList() })
                .ToList();
        }

        public List<AddInventorySummaryItemViewModel> Items { get; private set; }

        public IViewCommand ConfirmCommand
        {
            get { return new ActionCommand(obj => Close(System.Windows.Forms.DialogResult.OK)); }
        }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(obj => Close(System.Windows.Forms.DialogResult.Cancel)); }
        }

        private void Close(System.Windows.Forms.DialogResult result)
        {
            // Without a page nothing happens; the result is stored before Back so it is already in
            // place when the page returns.
            if (CurrentPage != null)
            {
                CurrentPage.PageDialogResult = result;
                CurrentPage.Back();
            }
        }
    }
}
