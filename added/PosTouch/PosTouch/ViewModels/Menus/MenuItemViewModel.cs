using System;
using PeltaLin.Domain.Objects;

namespace PosTouch.ViewModels.Menus
{
    /// <summary>
    /// One entry of a menu, built from its configuration (MenuItemConfig) for a menu mode; MenuId is the
    /// configured menu button, which picks the entry's template (FixedMenuDataTemplateSelector).
    /// </summary>
    public class MenuItemViewModel : BaseWinFormViewModel<MenuItemViewModel>
    {
        private string popupViewName;

        public MenuItemViewModel(MenuItemConfig item, MenuMode mode, Action<MenuItemViewModel> selectShortcutMenuCallBack)
        {
            Item = item;
            Mode = mode;
            SelectShortcutMenuCallBack = selectShortcutMenuCallBack;
        }

        public MenuItemConfig Item { get; private set; }

        public MenuMode Mode { get; private set; }

        public Action<MenuItemViewModel> SelectShortcutMenuCallBack { get; private set; }

        /// <summary>
        /// The view the entry's pop-up shows while it is open (RetailShortcutMenus clears it when the pop-up closes).
        /// </summary>
        public string PopupViewName
        {
            get { return popupViewName; }
            set
            {
                popupViewName = value;
                NotifyPropertyChanged("PopupViewName");
            }
        }

        public MenuIds MenuId
        {
            get { return Item.MenuButtonId; }
        }
    }
}
