using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;

namespace PosTouch.ViewModels.ProductOffice.EditDomain
{
    /// <summary>
    /// The product request (要货) summary page (RequestSummaryPage): the request editor's rows in its
    /// order, each with its product, quantity, unit and amount, and the totals; confirming closes the
    /// page with OK, closing with Cancel. Held in no part; written as its sibling, the goods-received
    /// summary (AddInventorySummaryViewModel).
    /// </summary>
    public class RequestSummaryViewModel : BaseWinFormViewModel<RequestSummaryViewModel>
    {
        public RequestSummaryViewModel(IEnumerable<EditDomainItemViewModel> items)
        {
            Items = (items ?? Enumerable.Empty<EditDomainItemViewModel>()).ToList();
        }

        public List<EditDomainItemViewModel> Items { get; private set; }

        /// <summary>The number of products requested.</summary>
        public int ProductCount
        {
            get { return Items.Select(o => o.ProductUid).Distinct().Count(); }
        }

        /// <summary>The quantity requested over all rows.</summary>
        public decimal TotalQuantity
        {
            get { return Items.Sum(o => o.Quantity); }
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
            if (CurrentPage != null)
            {
                CurrentPage.PageDialogResult = result;
                CurrentPage.Back();
            }
        }
    }
}
