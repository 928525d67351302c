using System;
using System.Collections.Generic;
using System.Linq;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories.Implementations;

namespace PosTouch.ViewModels.Menus
{
    /// <summary>
    /// The shortcut menu of the selling page (ShortcutMenus): the store's shortcut entries of the
    /// industry version (MenuMode.ShortcutMenu), in their shortcut order; the message center entry is
    /// pinned (FixedMenuItemsPager), the others scroll (Pager). The view loads them with
    /// Pager.SyncExecutor.Execute(Pager.AllItems) off the UI thread.
    /// </summary>
    public class ShortcutMenuViewModel : BaseWPFViewModel<ShortcutMenuViewModel>
    {
        private static readonly Lazy<ShortcutMenuViewModel> current = new Lazy<ShortcutMenuViewModel>(() => new ShortcutMenuViewModel());

        public ShortcutMenuViewModel()
        {
            FixedMenuItemsPager = new ViewPager<MenuItemViewModel> { UseAsyncLoad = false, PageSize = 1 };
            Pager = new ShortcutMenuPager { UseAsyncLoad = false };
            Pager.SyncExecutor.CallBack = LoadMenuItems;
        }

        public static ShortcutMenuViewModel Current
        {
            get { return current.Value; }
        }

        /// <summary>
        /// The scrolling entries.
        /// </summary>
        public ShortcutMenuPager Pager { get; private set; }

        /// <summary>
        /// The pinned entries (the message center).
        /// </summary>
        public ViewPager<MenuItemViewModel> FixedMenuItemsPager { get; private set; }

        /// <summary>
        /// The entry chosen last (the callback each entry is given).
        /// </summary>
        public MenuItemViewModel SelectedMenuItem { get; private set; }

        /// <summary>
        /// Reads the shortcut entries (when none are loaded yet) and pages them.
        /// </summary>
        private void LoadMenuItems(IEnumerable<MenuItemViewModel> items)
        {
            var all = items?.ToList();
            if (all == null || all.Count == 0)
            {
                all = (new MenuItemsRepository().GetIndustryVersionMenuItems(PosClientContext.IndustryVersion, PosClientContext.SecondIndustryVersion, MenuMode.ShortcutMenu)
                        ?? Enumerable.Empty<MenuItemConfig>())
                    .Where(T => T.Enable && T.InShortcutMenu)
                    .OrderBy(T => T.ShortcutMenuSortNumber)
                    .Select(T => T.MenuButtonId == MenuIds.MessageCenter
                        ? new MessageCenterMenuItemViewModel(T, MenuMode.ShortcutMenu, OnMenuSelected)
                        : new MenuItemViewModel(T, MenuMode.ShortcutMenu, OnMenuSelected))
                    .ToList();
            }
            FixedMenuItemsPager.AllItems = all.Where(T => T.MenuId == MenuIds.MessageCenter).ToList();
            Pager.AllItems = all.Where(T => T.MenuId != MenuIds.MessageCenter).ToList();
        }

        private void OnMenuSelected(MenuItemViewModel item)
        {
            SelectedMenuItem = item;
        }
    }

    /// <summary>
    /// The pager of the shortcut entries, with the loader the view runs (SyncExecutor).
    /// </summary>
    public class ShortcutMenuPager : ViewPager<MenuItemViewModel>
    {
        public ShortcutMenuPager()
        {
            SyncExecutor = new MenuItemsLoadExecutor();
        }

        public MenuItemsLoadExecutor SyncExecutor { get; private set; }
    }

    /// <summary>
    /// Runs the load of the menu entries (CallBack) on the caller's thread.
    /// </summary>
    public class MenuItemsLoadExecutor
    {
        public Action<IEnumerable<MenuItemViewModel>> CallBack { get; set; }

        public void Execute(IEnumerable<MenuItemViewModel> items)
        {
            CallBack?.Invoke(items);
        }
    }
}
