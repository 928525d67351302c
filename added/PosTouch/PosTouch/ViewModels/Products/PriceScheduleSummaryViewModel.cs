/*
 * Lets the price-change summary page be left with a Cancel result; it holds no data of its own.
 */
using PeltaLin.Core;

namespace PosTouch.ViewModels.Products
{
    /// <summary>
    /// The price-change summary page (PriceScheduleSummaryPage).
    /// </summary>
    public class PriceScheduleSummaryViewModel : BaseWinFormViewModel<PriceScheduleSummaryViewModel>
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
                    // Without a page the command does nothing; the result is set before Back so
                    // the caller sees Cancel.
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
