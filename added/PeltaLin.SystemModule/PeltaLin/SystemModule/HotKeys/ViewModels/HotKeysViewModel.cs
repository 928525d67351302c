using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.SystemModule.HotKeys.Views;

namespace PeltaLin.SystemModule.HotKeys.ViewModels
{
    /// <summary>
    /// One hot key of the hot key window: the till's HotKey row, its name and the keys that run it
    /// as the cashier reads them (Value, e.g. "Ctrl+F1").
    /// </summary>
    public class HoteKeysItem : Bindable
    {
        public HoteKeysItem(HotKey hotKey)
        {
            HotKey = hotKey;
        }

        public HotKey HotKey { get; }

        public string Name => string.IsNullOrEmpty(HotKey.Alias) ? HotKey.Name : HotKey.Alias;

        public string Value => HotKey.Value;

        /// <summary>
        /// Changed since the window read it (only these are saved).
        /// </summary>
        public bool IsChanged { get; private set; }

        internal void SetKeys(KeyModifiers modifiers, System.Windows.Forms.Keys key)
        {
            HotKey.KeyModifier = key == System.Windows.Forms.Keys.None ? KeyModifiers.None : modifiers;
            HotKey.Keys = (int)key;
            HotKey.Value = HotKeysViewModel.ToText(HotKey.KeyModifier, key);
            IsChanged = true;
            RaiseNotifyPropertyChanged(nameof(Value));
        }
    }

    /// <summary>
    /// The hot key window: the hot keys of the till's industry grouped by the screen they work on
    /// (ShortcutKeyGroup by the HotKey's IsShow); a key pressed in a hot key's box becomes its keys
    /// (Back or Delete clears them), a key combination another hot key has is refused, and the
    /// changed hot keys are saved.
    /// </summary>
    public class HotKeysViewModel : Bindable
    {
        public HotKeysViewModel()
        {
            var hotKeys = ObjectsContainer.GetObject<IHotKeyRepository>().GetAll(true) ?? new List<HotKey>();
            Groups = hotKeys
                .Where(o => o.IsShow > 0
                    && (o.IndustryVersion == null || o.IndustryVersion == PosClientContext.IndustryVersion)
                    && (o.SecondIndustryVersion == null || o.SecondIndustryVersion == PosClientContext.SecondIndustryVersion))
                .GroupBy(o => o.IsShow)
                .OrderBy(o => o.Key)
                .Select(o =>
                {
                    var group = new ShortcutKeyGroup { Type = (ShortcutKeyType)o.Key };
                    group.ShortcutKeyInfos.AddRange(o.OrderBy(k => k.Id).Select(k => new HoteKeysItem(k)));
                    return group;
                })
                .ToList();
        }

        public List<ShortcutKeyGroup> Groups { get; }

        public HotKeysWindow HotKeysWindow { get; set; }

        public ICommand CloseCommand => new ActionCommand(() => HotKeysWindow?.Close());

        public ICommand SaveCommand => new ActionCommand(() =>
        {
            var changed = Groups.SelectMany(o => o.ShortcutKeyInfos).Where(o => o.IsChanged).Select(o => o.HotKey).ToArray();
            if (changed.Length > 0)
            {
                ObjectsContainer.GetObject<IHotKeyRepository>().Update(changed);
            }
            HotKeysWindow?.Close();
        });

        /// <summary>
        /// A key pressed in a hot key's box (its DataContext): true lets the box take the key
        /// itself (Tab moves on), false keeps it out (the box shows the hot key's new keys).
        /// </summary>
        public bool SetttingHotKey(string text, KeyEventArgs e)
        {
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            if (key == Key.Tab)
            {
                return true;
            }
            var item = (e.OriginalSource as FrameworkElement)?.DataContext as HoteKeysItem;
            if (item == null)
            {
                return false;
            }
            if (key == Key.Back || key == Key.Delete)
            {
                item.SetKeys(KeyModifiers.None, System.Windows.Forms.Keys.None);
                return false;
            }
            var modifiers = KeyModifiers.None;
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0) modifiers |= KeyModifiers.Ctrl;
            if ((Keyboard.Modifiers & ModifierKeys.Alt) != 0) modifiers |= KeyModifiers.Alt;
            if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0) modifiers |= KeyModifiers.Shift;
            var formsKey = (System.Windows.Forms.Keys)KeyInterop.VirtualKeyFromKey(key);
            var value = ToText(modifiers, formsKey);
            var owner = Groups.SelectMany(o => o.ShortcutKeyInfos).FirstOrDefault(o => o != item && o.Value == value);
            if (owner != null)
            {
                MessageBox.Show(HotKeysWindow, string.Format("{0} 已被 {1} 使用".Localize(), value, owner.Name));
                return false;
            }
            item.SetKeys(modifiers, formsKey);
            return false;
        }

        /// <summary>
        /// The keys as the cashier reads them: the modifiers (Ctrl, Alt, Shift) and the key joined by "+".
        /// </summary>
        internal static string ToText(KeyModifiers modifiers, System.Windows.Forms.Keys key)
        {
            if (key == System.Windows.Forms.Keys.None) return string.Empty;
            var parts = new List<string>();
            if ((modifiers & KeyModifiers.Ctrl) != 0) parts.Add("Ctrl");
            if ((modifiers & KeyModifiers.Alt) != 0) parts.Add("Alt");
            if ((modifiers & KeyModifiers.Shift) != 0) parts.Add("Shift");
            parts.Add(key >= System.Windows.Forms.Keys.D0 && key <= System.Windows.Forms.Keys.D9 ? ((char)key).ToString() : key.ToString());
            return string.Join("+", parts);
        }
    }
}
