/*
 * Groups the discard editor's rows into one line per product, totals their subtotals, and closes
 * the page with OK or Cancel. The grouping is done once in the constructor.
 */
using PeltaLin;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;

namespace PosTouch.ViewModels.ProductOffice.EditDomain
{
    /// <summary>
    /// The discard summary page (DiscardInventorySummaryPage): the editor's rows grouped by product;
    /// confirming closes the page with OK, closing with Cancel.
    /// </summary>
    public class DiscardInventorySummaryViewModel : BaseWinFormViewModel<DiscardInventorySummaryViewModel>
    {
        public DiscardInventorySummaryViewModel(IEnumerable<EditDomainItemViewModel> items)
        {
            // Same grouping as the goods-received summary: products come in first-row order, the
            // name comes from the first row's product or else its Name, and null input gives an
            // empty list.
            Items = (items ?? Enumerable.Empty<EditDomainItemViewModel>())
                .GroupBy(o => o.ProductUid)
                .Select(g => new DiscardInventorySummaryItemViewModel { ProductName = g.First().Product?.name ?? g.First().Name, Items = g.ToList() })
                .ToList();
        }

        public List<DiscardInventorySummaryItemViewModel> Items { get; private set; }

        /// <summary>合计</summary>
        public decimal Total
        {
            // Summed afresh from Items on each read; with no lines the total is 0.
            get { return Items.Sum(o => o.Subtotal); }
        }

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
            // No page means no effect; the result is set before Back so it is there when the page
            // returns.
            if (CurrentPage != null)
            {
                CurrentPage.PageDialogResult = result;
                CurrentPage.Back();
            }
        }
    }
}
