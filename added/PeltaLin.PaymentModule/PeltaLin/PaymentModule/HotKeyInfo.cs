using System;
using System.Windows.Input;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// One shortcut of the payment page: the key gesture, what it does, and its name for the help text.
    /// Written from its callers (PaymentPage, PaymentMethodsView1, ComponentViewModel, PaymentHotKeyViewModel).
    /// </summary>
    public class HotKeyInfo
    {
        public HotKeyInfo(KeyGesture keyGesture, Action action, string name)
        {
            KeyGesture = keyGesture ?? throw new ArgumentNullException(nameof(keyGesture));
            Action = action;
            Name = name;
        }

        public KeyGesture KeyGesture { get; }

        public Action Action { get; }

        public string Name { get; }

        /// <summary>For example "Ctrl+F1 现金".</summary>
        public override string ToString()
        {
            var key = KeyGesture.GetDisplayStringForCulture(System.Globalization.CultureInfo.CurrentCulture);
            if (string.IsNullOrEmpty(key))
            {
                key = KeyGesture.Modifiers == ModifierKeys.None ? KeyGesture.Key.ToString() : KeyGesture.Modifiers + "+" + KeyGesture.Key;
            }
            return string.Format("{0} {1}", key, Name);
        }
    }
}
