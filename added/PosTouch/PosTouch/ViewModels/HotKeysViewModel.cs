using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;

namespace PosTouch.ViewModels
{
    /// <summary>
    /// One hot key of the hot key screens (HotKeysView, HotKeysSettingView): the till's HotKey row, its name and
    /// the keys that run it as the cashier reads them (Value, e.g. "Ctrl+F1").
    /// </summary>
    public class HoteKeysItem : BaseWinFormViewModel<HoteKeysItem>
    {
        public HoteKeysItem(HotKey hotKey)
        {
            HotKey = hotKey;
        }

        public HotKey HotKey { get; private set; }

        public int Id { get { return HotKey.Id; } }

        public string Name { get { return string.IsNullOrEmpty(HotKey.Alias) ? HotKey.Name : HotKey.Alias; } }

        public PeltaLin.Domain.Objects.ShortcutKeyType Type { get { return (PeltaLin.Domain.Objects.ShortcutKeyType)HotKey.IsShow; } }

        public string Value
        {
            get { return HotKey.Value; }
        }

        /// <summary>
        /// Changed since the screen read it (the setting screen saves only these).
        /// </summary>
        public bool IsChanged { get; private set; }

        internal void SetKeys(KeyModifiers modifiers, Keys key)
        {
            HotKey.KeyModifier = key == Keys.None ? KeyModifiers.None : modifiers;
            HotKey.Keys = (int)key;
            HotKey.Value = HotKeysViewModel.ToText(HotKey.KeyModifier, key);
            IsChanged = true;
            NotifyPropertyChanged(o => o.Value);
        }
    }

    /// <summary>
    /// The hot key list (HotKeysPage): the hot keys of the till's industry grouped by the screen they work on
    /// (ShortcutKeyGroup by ShortcutKeyType, the HotKey's IsShow); rows of another industry or second industry and
    /// rows not shown (IsShow 0) are left out.
    /// </summary>
    public class HotKeysViewModel : BaseWinFormViewModel<HotKeysViewModel>
    {
        public HotKeysViewModel()
        {
            Groups = LoadGroups();
        }

        public List<ShortcutKeyGroup> Groups { get; private set; }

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

        internal static List<ShortcutKeyGroup> LoadGroups()
        {
            var hotKeys = ObjectsContainer.GetObject<IHotKeyRepository>().GetAll(true) ?? new List<HotKey>();
            return hotKeys
                .Where(o => o.IsShow > 0
                    && (o.IndustryVersion == null || o.IndustryVersion == PosClientContext.IndustryVersion)
                    && (o.SecondIndustryVersion == null || o.SecondIndustryVersion == PosClientContext.SecondIndustryVersion))
                .GroupBy(o => o.IsShow)
                .OrderBy(o => o.Key)
                .Select(o =>
                {
                    var group = new ShortcutKeyGroup { Type = (PeltaLin.Domain.Objects.ShortcutKeyType)o.Key };
                    group.ShortcutKeyInfos.AddRange(o.OrderBy(k => k.Id).Select(k => new HoteKeysItem(k)));
                    return group;
                })
                .ToList();
        }

        /// <summary>
        /// The keys as the cashier reads them: the modifiers (Ctrl, Alt, Shift, Win) and the key joined by "+".
        /// </summary>
        internal static string ToText(KeyModifiers modifiers, Keys key)
        {
            if (key == Keys.None) return string.Empty;
            var parts = new List<string>();
            if ((modifiers & KeyModifiers.Ctrl) != 0) parts.Add("Ctrl");
            if ((modifiers & KeyModifiers.Alt) != 0) parts.Add("Alt");
            if ((modifiers & KeyModifiers.Shift) != 0) parts.Add("Shift");
            if ((modifiers & KeyModifiers.WindowsKey) != 0) parts.Add("Win");
            string name = key >= Keys.D0 && key <= Keys.D9 ? ((char)key).ToString() : key.ToString();
            parts.Add(name);
            return string.Join("+", parts);
        }
    }
}
