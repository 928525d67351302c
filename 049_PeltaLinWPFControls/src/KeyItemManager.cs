/*
 * Builds a fixed catalogue of KeyItem entries and exposes one shared copy through Current(),
 * created lazily by a nested holder class. The list holds digits 0–9, letters A–Z, shifted and
 * unshifted punctuation and a few editing keys. Several physical keys appear twice, once plain and
 * once with ShiftState true, differing only in label. KeyItems has a public setter, so the shared
 * list can be replaced after construction.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows;

namespace PeltaLin.WPFControls
{
    public class KeyItemManager
    {
        /// <summary>
        /// Each call to the public constructor builds a separate catalogue, independent of the one
        /// returned by Current().
        /// </summary>
        public KeyItemManager()
        {
            InitKeyItems();
        }

        public IEnumerable<KeyItem> KeyItems
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the same instance on every call. The CLR runs the holder's type initializer
        /// once, so the first caller triggers construction even under concurrent access.
        /// </summary>
        public static KeyItemManager Current()
        {
            return InnerInstance.instance;
        }

        private void InitKeyItems()
        {
            List<KeyItem> keyItems = new List<KeyItem>();
            // Keys.D0–D9 have values 48–57, so subtracting 48 gives 0–9, and ToString("D") prints
            // that number: Keys.D7 (55) becomes label "7". Digits are created with shift changes
            // disabled.
            for (Keys keyOffset = Keys.D0; keyOffset <= Keys.D9; keyOffset++)
            {
                keyItems.Add(new KeyItem(keyOffset, (keyOffset - 48).ToString("D"), isShift: false, enableChangeShiftState: false));
            }
            // Keys values 65–90 are the letters A–Z. Each number's text goes through TryEnumPrase,
            // and only keys it yields are added. The letters use the short constructor, so their
            // label is the enum name and shift changes stay enabled.
            for (int keyNumber = 65; keyNumber <= 90; keyNumber++)
            {
                if (Infrastructure.Extensions.EnumExtensions.TryEnumPrase<Keys>(keyNumber.ToString(), out Keys key))
                {
                    keyItems.Add(new KeyItem(key, isShift: false));
                }
            }
            // Shifted symbols reuse the physical key of their unshifted character with ShiftState
            // true; for example, "!" is D1 with shift. The "%" entry on D5 is added later in the
            // list than the other shifted digits.
            keyItems.Add(new KeyItem(Keys.Oemtilde, "~", isShift: true, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.D1, "!", isShift: true, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.D2, "@", isShift: true, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.D3, "#", isShift: true, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.D4, "$", isShift: true, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.D6, "^", isShift: true, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.D7, "&", isShift: true, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.D8, "*", isShift: true, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.D9, "(", isShift: true, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.D0, ")", isShift: true, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.OemOpenBrackets, "[", isShift: false, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.OemCloseBrackets, "]", isShift: false, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.OemOpenBrackets, "{", isShift: true, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.OemCloseBrackets, "}", isShift: true, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.OemPipe, "\\", isShift: false, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.OemPipe, "|", isShift: true, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.OemSemicolon, ";", isShift: false, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.OemQuotes, "'", isShift: false, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.OemQuotes, "\"", isShift: true, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.Oemcomma, ",", isShift: false, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.Oemplus, "+", isShift: true, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.OemQuestion, "/", isShift: false, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.Oemcomma, "<", isShift: true, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.OemPeriod, ">", isShift: true, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.OemQuestion, "?", isShift: true, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.D5, "%", isShift: true, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.Space, "Space", isShift: false, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.OemSemicolon, ":", isShift: true, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.OemPeriod, ".", isShift: false, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.Back, "Backspace", isShift: false, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.Return, "Enter", isShift: false, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.Left, "Left", isShift: false, enableChangeShiftState: false));
            keyItems.Add(new KeyItem(Keys.Right, "Right", isShift: false, enableChangeShiftState: false));
            // The positional false here is enableChangeShiftState.
            keyItems.Add(new KeyItem(Keys.OemMinus, "-", isShift: false,false));
            // The list is published only after every entry is added.
            KeyItems = keyItems;

        }

        /// <summary>
        /// Holder class whose static field creates the shared manager the first time Current()
        /// touches it.
        /// </summary>
        private class InnerInstance
        {
            /// <summary>
            /// The explicit static constructor stops the runtime from running the type initializer
            /// early, so the instance is built only on first access.
            /// </summary>
            static InnerInstance() { }

            internal static readonly KeyItemManager instance = new KeyItemManager();

        }

    }
}
