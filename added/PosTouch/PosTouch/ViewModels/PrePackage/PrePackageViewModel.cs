/*
 * Gives the pre-packaging page one command, which cancels and leaves the page.
 */
using PeltaLin.Core;

namespace PosTouch.ViewModels.PrePackage
{
    /// <summary>
    /// The pre-packaging page (PrePackagePage).
    /// </summary>
    public class PrePackageViewModel : BaseWinFormViewModel<PrePackageViewModel>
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
                    // With no current page the command does nothing; otherwise the Cancel result
                    // is set before Back is called.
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
