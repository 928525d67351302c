using PeltaLin.Core;

namespace PosTouch.ViewModels.HandOverReportPage
{
    /// <summary>
    /// The products sold in the hand-over report (SaleProductPage).
    /// </summary>
    public class SaleProductViewModel : BaseWinFormViewModel<SaleProductViewModel>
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
