using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories.Implementations;
using PosTouch.Views;

namespace PosTouch.ViewModels.Menus
{
    /// <summary>
    /// The main menu page (MainMenuPage): the store's main-menu entries of the industry version
    /// (MenuMode.MainMenu, those shown in the main menu), in their menu order; choosing one runs the
    /// entry's registered command (MenuRegisterManager), with the main form as the owner of what it
    /// opens. Held in no part; written from its page and the shortcut menu's loading of entries.
    /// </summary>
    public class MainMenuViewModel : BaseWPFViewModel<MainMenuViewModel>
    {
        private readonly IntPtr mainFormHwnd;

        public MainMenuViewModel(IntPtr mainFormHwnd)
        {
            this.mainFormHwnd = mainFormHwnd;
            Items = (new MenuItemsRepository().GetIndustryVersionMenuItems(PosClientContext.IndustryVersion, PosClientContext.SecondIndustryVersion, MenuMode.MainMenu)
                    ?? Enumerable.Empty<MenuItemConfig>())
                .Where(T => T.Enable && T.EnableShowInMainMenu)
                .OrderBy(T => T.SortNumber)
                .Select(T => new MenuItemViewModel(T, MenuMode.MainMenu, item => Select(item)))
                .ToList();
        }

        public List<MenuItemViewModel> Items { get; private set; }

        /// <summary>
        /// Runs the chosen entry's command; false when the entry has none for this industry version.
        /// </summary>
        public bool Select(MenuItemViewModel item)
        {
            if (item == null)
            {
                return false;
            }
            var command = MenuRegisterManager.GetMenuCommand(item.MenuId)?.Command;
            if (command == null)
            {
                return false;
            }
            if (mainFormHwnd != IntPtr.Zero)
            {
                MenuRegisterManager.SetOwnerHandle(mainFormHwnd);
            }
            return ViewCommandExecutor.RunCommand(command);
        }
    }
}
