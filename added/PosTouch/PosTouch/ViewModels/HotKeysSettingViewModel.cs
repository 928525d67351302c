using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PeltaLin;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// The hot key settings (HotKeysSettingPage): the hot keys grouped as on the list, each given new keys by the
    /// cashier (SetHotKey); Save writes the changed ones to the till's hot keys (IHotKeyRepository.Update).
    /// </summary>
    public class HotKeysSettingViewModel : BaseWinFormViewModel<HotKeysSettingViewModel>
    {
        public HotKeysSettingViewModel()
        {
            Groups = HotKeysViewModel.LoadGroups();
        }

        public List<ShortcutKeyGroup> Groups { get; private set; }

        /// <summary>
        /// Gives item the keys pressed. A modifier alone sets nothing; Delete or Back takes the item's keys away.
        /// Keys another hot key of the same screen, or of the keys that work on every screen, already has are
        /// refused (msg names that hot key), as are keys of an every-screen hot key taken on any screen.
        /// </summary>
        public bool SetHotKey(HoteKeysItem item, KeyModifiers modifiers, Keys key, out string msg)
        {
            msg = null;
            if (item == null) return false;
            if (key == Keys.ControlKey || key == Keys.ShiftKey || key == Keys.Menu || key == Keys.LWin || key == Keys.RWin
                || key == Keys.LControlKey || key == Keys.RControlKey || key == Keys.LShiftKey || key == Keys.RShiftKey
                || key == Keys.LMenu || key == Keys.RMenu || key == Keys.None)
            {
                return false;
            }
            if (key == Keys.Delete || key == Keys.Back)
            {
                item.SetKeys(KeyModifiers.None, Keys.None);
                return true;
            }

            var taken = Groups.SelectMany(o => o.ShortcutKeyInfos)
                .FirstOrDefault(o => o != item
                    && o.HotKey.Keys == (int)key && o.HotKey.KeyModifier == modifiers
                    && (o.Type == item.Type || o.Type == PeltaLin.Domain.Objects.ShortcutKeyType.AllForm || item.Type == PeltaLin.Domain.Objects.ShortcutKeyType.AllForm));
            if (taken != null)
            {
                msg = string.Format("该快捷键已被【{0}】使用".Localize(), taken.Name);
                return false;
            }

            item.SetKeys(modifiers, key);
            return true;
        }

        /// <summary>
        /// Writes the changed hot keys; false when nothing changed.
        /// </summary>
        public bool Save()
        {
            var changed = Groups.SelectMany(o => o.ShortcutKeyInfos).Where(o => o.IsChanged).Select(o => o.HotKey).ToArray();
            if (changed.Length == 0) return false;
            ObjectsContainer.GetObject<IHotKeyRepository>().Update(changed);
            return true;
        }

        public IViewCommand SaveCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    Save();
                    if (CurrentPage != null)
                    {
                        CurrentPage.PageDialogResult = DialogResult.OK;
                        CurrentPage.Back();
                    }
                });
            }
        }

        public IViewCommand CloseCommand
        {
            get
            {
                return new ActionCommand(o =>
                {
                    if (CurrentPage != null)
                    {
                        CurrentPage.PageDialogResult = DialogResult.Cancel;
                        CurrentPage.Back();
                    }
                });
            }
        }
    }
}
