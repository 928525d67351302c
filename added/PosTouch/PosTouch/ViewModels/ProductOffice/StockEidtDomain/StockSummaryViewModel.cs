using PeltaLin.Core;

namespace PosTouch.ViewModels.ProductOffice.StockEidtDomain
{
    /// <summary>
    /// The stock summary page of the restaurant version (StockSummaryPage).
    /// </summary>
    public class StockSummaryViewModel : BaseWinFormViewModel<StockSummaryViewModel>
    {
        /// <summary>
        /// Leaves the page (Cancel).
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (CurrentPage != null)
                    {
                        CurrentPage.PageDialogResult = System.Windows.Forms.DialogResult.Cancel;
                        CurrentPage.Back();
                    }
                });
            }
        }
    }
}
