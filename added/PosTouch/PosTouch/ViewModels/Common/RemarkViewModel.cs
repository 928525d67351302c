using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Core;
using PosTouch.Views;

namespace PosTouch.ViewModels.Common
{
    /// <summary>
    /// The remark box with a line of information above it (RemarkWithInfoView, RemarkWithInfoPage): Info is shown,
    /// RemarkContent is typed. ConfirmCommand closes it with OK, CloseCommand with Cancel; shown as a page of its own
    /// (IsPage) it closes its page, else it goes back in the view locator it is shown in.
    /// </summary>
    public class RemarkViewModel : BaseWinFormViewModel<RemarkViewModel>
    {
        private string info;
        private string remarkContent;

        public bool IsPage { get; set; }

        public string Info
        {
            get { return info; }
            set
            {
                info = value;
                NotifyPropertyChanged(o => o.Info);
            }
        }

        public string RemarkContent
        {
            get { return remarkContent; }
            set
            {
                remarkContent = value;
                NotifyPropertyChanged(o => o.RemarkContent);
            }
        }

        public IViewCommand ConfirmCommand
        {
            get { return new ActionCommand(o => Close(DialogResult.OK)); }
        }

        public IViewCommand CloseCommand
        {
            get { return new ActionCommand(o => Close(DialogResult.Cancel)); }
        }

        private void Close(DialogResult result)
        {
            if (IsPage && CurrentPage != null)
            {
                CurrentPage.PageDialogResult = result;
                CurrentPage.Back();
                return;
            }
            ViewLocator?.Back();
        }
    }
}
