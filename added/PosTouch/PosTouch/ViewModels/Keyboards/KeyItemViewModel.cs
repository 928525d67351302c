using System.Collections.Generic;
using System.Windows.Forms;
using PeltaLin.Core;
using PosTouch.Views;

namespace PosTouch.ViewModels.Keyboards
{
    /// <summary>
    /// A key of the on-screen keyboards: KeyText is its label, and SendKeyCommand types the key into the
    /// focused input, as the physical key would (isShift sends it with Shift held).
    /// </summary>
    public class KeyItemViewModel : BaseWinFormViewModel<KeyItemViewModel>
    {
        private static readonly Dictionary<Keys, string> SpecialKeys = new Dictionary<Keys, string>
        {
            { Keys.Back, "{BACKSPACE}" },
            { Keys.Delete, "{DELETE}" },
            { Keys.Return, "{ENTER}" },
            { Keys.Escape, "{ESC}" },
            { Keys.Tab, "{TAB}" },
            { Keys.Decimal, "." },
            { Keys.Subtract, "-" },
            { Keys.OemMinus, "-" },
            { Keys.Add, "{+}" },
            { Keys.Space, " " }
        };

        public KeyItemViewModel(Keys key, string keyText, bool isShift, bool isEnabled)
        {
            Key = key;
            KeyText = keyText;
            IsShift = isShift;
            IsEnabled = isEnabled;
        }

        public Keys Key { get; private set; }

        public string KeyText { get; private set; }

        public bool IsShift { get; private set; }

        public bool IsEnabled { get; set; }

        /// <summary>
        /// The SendKeys text of the key: digits and letters as themselves, the special keys by name.
        /// </summary>
        public string SendKeysText
        {
            get
            {
                string text;
                if (!SpecialKeys.TryGetValue(Key, out text))
                {
                    text = Key >= Keys.D0 && Key <= Keys.D9 ? ((char)('0' + (Key - Keys.D0))).ToString()
                        : Key >= Keys.NumPad0 && Key <= Keys.NumPad9 ? ((char)('0' + (Key - Keys.NumPad0))).ToString()
                        : Key >= Keys.A && Key <= Keys.Z ? ((char)('a' + (Key - Keys.A))).ToString()
                        : KeyText;
                }
                return IsShift ? "+" + text : text;
            }
        }

        public IViewCommand SendKeyCommand
        {
            get
            {
                return new ActionCommand(obj =>
                {
                    if (IsEnabled && !string.IsNullOrEmpty(SendKeysText))
                    {
                        SendKeys.SendWait(SendKeysText);
                    }
                });
            }
        }
    }
}
