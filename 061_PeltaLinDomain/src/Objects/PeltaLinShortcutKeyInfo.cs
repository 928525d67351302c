/*
 * Resolves the key for a hotkey action. Confirm and Cancel are fixed to Return and Escape. Other
 * actions read a stored hotkey from the repository and convert its virtual-key code and modifier
 * value to WPF key types, and fall back to DefaultShortcutKey when none is stored. The
 * constructors wrap an Action or command and set whether the key is global.
 */
using System;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.UIKit.Commands;
using PeltaLin.UIKit.ShortcutKey;

namespace PeltaLin.Domain.Objects
{
    public class PeltaLinShortcutKeyInfo : ShortcutKeyInfo
    {
        public HotKeyActionType HotKeyId { get; private set; }
        public bool UseGlobalKey { get; private set; }
        public PeltaLinShortcutKeyInfo(HotKeyActionType hotkeyId, Action handler) :
            this(hotkeyId, false, new RelayCommand(handler)) { }
        public PeltaLinShortcutKeyInfo(HotKeyActionType hotkeyId, System.Windows.Input.ICommand cmd)
            : this(hotkeyId, false, cmd) { }

        public PeltaLinShortcutKeyInfo(HotKeyActionType hotkeyId, bool isGlobalKey, System.Windows.Input.ICommand cmd)
            : base(cmd) {
                this.HotKeyId = hotkeyId;
            this.UseGlobalKey = isGlobalKey;
        }

        public ShortcutKey DefaultShortcutKey { get; set; }
        /// <summary>
        /// Resolved from the container as each instance is built; GetShortcutKey uses it for every
        /// action other than Confirm and Cancel.
        /// </summary>
        private IHotKeyRepository hotKeyRepository = ObjectsContainer.GetObject<IHotKeyRepository>(false);
        protected override ShortcutKey GetShortcutKey() {
            ShortcutKey defaultShotcutKey = GetDefaultShortcutKey();
            if (defaultShotcutKey != null) {// 特定的默认快捷键
                return defaultShotcutKey;
            }

            HotKey hotKey = hotKeyRepository.Get(HotKeyId);
            if (hotKey == null) return DefaultShortcutKey;
            // The stored modifier value is cast straight to ModifierKeys, and KeyFromVirtualKey
            // maps the Win32 virtual-key code to a WPF Key.
            System.Windows.Input.ModifierKeys modifier = (System.Windows.Input.ModifierKeys)hotKey.KeyModifier;
            int virKey = hotKey.Keys;
            System.Windows.Input.Key k = System.Windows.Input.KeyInterop.KeyFromVirtualKey(virKey);
           
            return new ShortcutKey(k,modifier,UseGlobalKey);

        }
        /// <summary>
        /// Returns null for any action other than Confirm and Cancel, which sends GetShortcutKey on
        /// to the repository.
        /// </summary>
        ShortcutKey GetDefaultShortcutKey() {
            ShortcutKey defaultShotcutKey = null;
            switch (HotKeyId) {
                case HotKeyActionType.Confirm:
                    defaultShotcutKey = new ShortcutKey(System.Windows.Input.Key.Return);
                    break;
                case HotKeyActionType.Cancel:
                    defaultShotcutKey = new ShortcutKey(System.Windows.Input.Key.Escape);
                    break;
            }
            return defaultShotcutKey;
            
        }
    }
}
