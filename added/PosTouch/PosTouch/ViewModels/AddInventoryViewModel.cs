/*
 * Backs the goods-received page with a command that leaves the page as cancelled.
 */
using PeltaLin.Core;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The goods-received page (AddInventoryPage).
    /// </summary>
    public class AddInventoryViewModel : BaseWinFormViewModel<AddInventoryViewModel>
    {
        /// <summary>
        /// Leaves the page (Cancel).
        /// </summary>
        public IViewCommand CloseCommand
        {
            get
            {
                // A new command is built on every read. The result is set to Cancel before Back,
                // so whatever reads the page's result afterwards sees Cancel. When there is no
                // current page, the command does nothing.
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
