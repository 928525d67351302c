/*
 * Builds a MenuRegisterItem from a MenuItemConfig by copying caption, image keys, menu flags and
 * sort numbers. The parameterless constructor leaves RegisterItem null until it is assigned.
 */
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PeltaLin.SystemModule.Menus.Models
{
    public class RegisterMenuItemConfig
    {
        public RegisterMenuItemConfig() { }

        public RegisterMenuItemConfig(MenuItemConfig config)
        {
            // Command stays null and VersionInfos starts empty. A null MenuCategory maps to
            // category 0, and InMainMenu takes EnableShowInMainMenu.
            RegisterItem = new MenuRegisterItem
            {
                Caption = config.Caption,
                Command = null,
                EnableShowInShortcutMenu = config.EnableShowInShortcutMenu,
                InShortcutMenu = config.InShortcutMenu,
                InMainMenu = config.EnableShowInMainMenu,
                MainMenuImage = config.ImageKeyForMainMenu,
                MenuCategory = (MenuCategory)(config.MenuCategory ?? 0),
                MenuId = config.MenuButtonId,
                ShortcutMenuImage = config.ImageKeyForShortcutMenu,
                DefualtSortNumberInMainMenu = config.SortNumber,
                DefualtSortNumberInShortcutMenu = config.ShortcutMenuSortNumber,
                VersionInfos = new List<IndustryVersionInfo>()
            };
        }
        public MenuRegisterItem RegisterItem { get; set; }
        /// <summary>
        /// Neither constructor sets this, so it stays 0 until assigned.
        /// </summary>
        public int SortNumber { get; set; }
    }
}
