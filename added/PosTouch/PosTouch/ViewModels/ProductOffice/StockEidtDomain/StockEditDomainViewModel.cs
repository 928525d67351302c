/*
 * Turns the products into numbered count rows once and gives each row the same Confirmed that the
 * confirm button runs. It also toggles an on-screen number keyboard. Confirming finishes every row
 * and returns OK to the caller.
 */
using PeltaLin;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PosTouch.ViewModels.Keyboards;

namespace PosTouch.ViewModels.ProductOffice.StockEidtDomain
{
    /// <summary>
    /// The restaurant version's stock count editor (Stock/MSEditDomainContentView): one row per
    /// product with its stock in the till, the number keyboard and the confirm that marks every row
    /// finished and closes the page with OK.
    /// </summary>
    public class StockEditDomainViewModel : BaseWinFormViewModel<StockEditDomainViewModel>
    {
        private bool isShowKeyboard;

        public StockEditDomainViewModel(IEnumerable<Product> products)
        {
            // The counter is bumped inside the Select lambda and ToList runs it in order, so rows
            // get 0, 1, 2 and so on in the products' order. Null products give no rows.
            int index = 0;
            Items = (products ?? Enumerable.Empty<Product>()).Select(p => new StockEditDomainItemViewModel
            {
                Product = p,
                ProductUid = p.uId,
                Name = p.name,
                Stock = p.stock,
                Index = index++,
            }).ToList();
            // Every row confirms the whole editor, not just itself.
            Items.ForEach(o => o.ConfirmAction = Confirmed);
            KeybordViewModel = new NumberboardViewModel();
        }

        public List<StockEditDomainItemViewModel> Items { get; private set; }

        public NumberboardViewModel KeybordViewModel { get; private set; }

        public bool IsShowKeyboard
        {
            get { return isShowKeyboard; }
            set { isShowKeyboard = value; NotifyPropertyChanged(o => o.IsShowKeyboard); }
        }

        public IViewCommand ShowKeyBoardCommand
        {
            // Each press flips the keyboard between shown and hidden.
            get { return new ActionCommand(obj => IsShowKeyboard = !IsShowKeyboard); }
        }

        public IViewCommand ConfirmCommand
        {
            get { return new ActionCommand(obj => Confirmed()); }
        }

        public void Confirmed()
        {
            // Rows are marked finished even when there is no page to close.
            Items.ForEach(o => o.Status = StockEditDomainItemStatus.Finish);
            if (CurrentPage != null)
            {
                CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.OK;
                CurrentPage.Back();
            }
        }
    }
}
