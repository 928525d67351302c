using System.Collections.Generic;
using System.Linq;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories.Implementations;

namespace PosTouch.ViewModels.Menus
{
    /// <summary>
    /// The shortcut menu editor (ShortcutMenuEditorPage): every entry of the industry version that may
    /// stand in the shortcut menu (MenuMode.ShortcutMenuEdit), each marked when it is in it; choosing
    /// an entry puts it in or takes it out (at the end of the shortcut order). Save stores the entries
    /// in the shortcut menu, in their order (IMenuItemsRepository.SaveShortcutMenuItem), and closes the
    /// page with OK; Close closes it with Cancel. Held in no part; written from its page and the
    /// shortcut menu's loading of entries (ShortcutMenuViewModel).
    /// </summary>
    public class ShortcutMenuEditorViewModel : BaseWinFormViewModel<ShortcutMenuEditorViewModel>
    {
        private readonly MenuItemsRepository repository = new MenuItemsRepository();

        public ShortcutMenuEditorViewModel()
        {
            Items = (repository.GetIndustryVersionMenuItems(PosClientContext.IndustryVersion, PosClientContext.SecondIndustryVersion, MenuMode.ShortcutMenuEdit)
                    ?? Enumerable.Empty<MenuItemConfig>())
                .Where(T => T.Enable && T.EnableShowInShortcutMenu)
                .OrderBy(T => T.InShortcutMenu ? 0 : 1)
                .ThenBy(T => T.InShortcutMenu ? T.ShortcutMenuSortNumber : T.SortNumber)
                .Select(T => new MenuItemViewModel(T, MenuMode.ShortcutMenuEdit, Toggle))
                .ToList();
        }

        public List<MenuItemViewModel> Items { get; private set; }

        /// <summary>The entries in the shortcut menu, in their order.</summary>
        public IEnumerable<MenuItemViewModel> SelectedItems
        {
            get { return Items.Where(o => o.Item.InShortcutMenu).OrderBy(o => o.Item.ShortcutMenuSortNumber); }
        }

        /// <summary>Puts the entry in the shortcut menu (last) or takes it out.</summary>
        public void Toggle(MenuItemViewModel item)
        {
            if (item == null)
            {
                return;
            }
            if (item.Item.InShortcutMenu)
            {
                item.Item.InShortcutMenu = false;
            }
            else
            {
                item.Item.InShortcutMenu = true;
                item.Item.ShortcutMenuSortNumber = Items.Where(o => o.Item.InShortcutMenu && o != item).Select(o => o.Item.ShortcutMenuSortNumber).DefaultIfEmpty(0).Max() + 1;
            }
            NotifyPropertyChanged(nameof(SelectedItems));
        }

        /// <summary>
        /// Stores the entries in the shortcut menu (numbered in their order); false with the reason when
        /// the store fails.
        /// </summary>
        public bool Save(out string msg)
        {
            int sort = 0;
            var selected = SelectedItems.Select(o => o.Item).ToList();
            foreach (var config in selected)
            {
                config.ShortcutMenuSortNumber = ++sort;
            }
            return repository.SaveShortcutMenuItem(selected, out msg);
        }

        public IViewCommand SaveCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    string msg;
                    if (!Save(out msg))
                    {
                        AppMessageBox.Show(string.IsNullOrEmpty(msg) ? "保存失败".Localize() : msg);
                        return;
                    }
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
