using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels.Account
{
    /// <summary>
    /// The back-office shortcut dialog (BackOfficeShortcutPage): adding the back office (the store's
    /// management site) as a shortcut on this machine, through the system service's
    /// CreateManageSiteShortcut; the result is told and the dialog closes (OK when it was added).
    /// Held in no part; written from its page and the domain's member of that meaning.
    /// </summary>
    public class BackOfficeShortcutViewModel : BaseWinFormViewModel<BackOfficeShortcutViewModel>
    {
        public string Message
        {
            get { return "是否添加后台快捷方式到桌面？".Localize(); }
        }

        /// <summary>Adds the shortcut; false with the reason when it cannot be added.</summary>
        public bool AddShortcut(out string msg)
        {
            return ObjectsContainer.GetObject<ISystemServices>().CreateManageSiteShortcut(out msg);
        }

        public IViewCommand ConfirmCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    string msg;
                    if (!AddShortcut(out msg))
                    {
                        AppMessageBox.Show(string.IsNullOrEmpty(msg) ? "添加后台快捷方式失败".Localize() : msg);
                        return;
                    }
                    AppMessageBox.Show("已添加后台快捷方式".Localize());
                    Close(System.Windows.Forms.DialogResult.OK);
                });
            }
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
