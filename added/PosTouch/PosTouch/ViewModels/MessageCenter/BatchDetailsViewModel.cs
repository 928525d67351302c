using PeltaLin.Core;

namespace PosTouch.ViewModels.MessageCenter
{
    /// <summary>
    /// The batch details of the quality-guarantee reminder (BatchDetailsPage).
    /// </summary>
    public class BatchDetailsViewModel : BaseWinFormViewModel<BatchDetailsViewModel>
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
