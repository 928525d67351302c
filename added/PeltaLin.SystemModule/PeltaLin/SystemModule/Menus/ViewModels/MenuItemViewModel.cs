using PeltaLin.Core;
using PeltaLin.Domain.Objects;

namespace PeltaLin.SystemModule.Menus.ViewModels
{
    /// <summary>
    /// One menu entry of the system module's menus, built from its configuration; MenuId (the
    /// configured menu button) picks the entry's template (MenuItemDataTemplateSelector,
    /// MainMenuMenuItemDataTemplateSelector).
    /// </summary>
    public class MenuItemViewModel : Bindable
    {
        public MenuItemViewModel(MenuItemConfig item)
        {
            Item = item;
        }

        public MenuItemConfig Item { get; private set; }

        public MenuIds MenuId
        {
            get { return Item.MenuButtonId; }
        }
    }
}
