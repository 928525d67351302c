using System.Windows.Input;

namespace PeltaLin.UIKit.ShortcutKey
{
    /// <summary>
    /// A key with its modifiers, and whether it is meant as a global (application-wide) key.
    /// </summary>
    public class ShortcutKey
    {
        public ShortcutKey(Key key, ModifierKeys modifiers = ModifierKeys.None, bool isGlobalKey = false)
        {
            Key = key;
            Modifiers = modifiers;
            IsGlobalKey = isGlobalKey;
        }

        public Key Key { get; }

        public ModifierKeys Modifiers { get; }

        public bool IsGlobalKey { get; }

        /// <summary>
        /// The key as shown to the cashier (e.g. "Ctrl+R").
        /// </summary>
        public string DisplayString { get; set; }
    }
}
