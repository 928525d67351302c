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
        public MenuItemViewModel(MenuItemConfig item, MenuMode mode, Action<MenuItemViewModel> selectShortcutMenuCallBack)
        {
            Item = item;
            Mode = mode;
            SelectShortcutMenuCallBack = selectShortcutMenuCallBack;
        }

        public MenuItemConfig Item { get; private set; }

        public MenuMode Mode { get; private set; }

        public Action<MenuItemViewModel> SelectShortcutMenuCallBack { get; private set; }

        public MenuIds MenuId
        {
            get { return Item.MenuButtonId; }
        }
    }
}
