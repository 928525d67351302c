/*
 * Menu item view model for the message center entry. It adds one bindable flag,
 * IsExistFailedPrintHistory, on top of the base menu item behaviour.
 */
using PeltaLin.Domain.Objects;
namespace PosTouch.ViewModels.Menus
{
    public class MessageCenterMenuItemViewModel : MenuItemViewModel
    {
        private bool isExistFailedPrintHistory;

        public MessageCenterMenuItemViewModel(MenuItemConfig item, MenuMode mode, System.Action<MenuItemViewModel> selectShortcutMenuCallBack) : base(item, mode, selectShortcutMenuCallBack) { }

        public bool IsExistFailedPrintHistory
        {
            get
            {
                return this.isExistFailedPrintHistory;
            }
            set
            {
                this.isExistFailedPrintHistory = value;
                // Raises PropertyChanged after the field is stored, so bound views read the new
                // value; it fires on every set, even when the value is unchanged.
                this.NotifyPropertyChanged(O => this.IsExistFailedPrintHistory);
            }
        }
    }
}
