/*
 * A numeric touch keyboard whose digit, delete and dot buttons all share one command, held in the
 * NumberCommand dependency property. By default that command takes its string argument as a key
 * name and looks it up in a static key table built once by the static constructor. It then runs
 * that key's send-key command. The current command is copied onto the buttons after the XAML loads
 * and again each time NumberCommand changes.
 */
using PeltaLin.Core;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PosTouch.ViewModels.Keyboards;

namespace PosTouch.Views.ChildViews.Keyboards
{
    /// <summary>
    /// NumberKeyboardForNotBarcode.xaml 的交互逻辑
    /// </summary>
    public partial class NumberKeyboardForNotBarcode : UserControl
    {
        /// <summary>
        /// Maps key names to key view models and is shared by all instances. It holds "0" to "9",
        /// "Backspace" and ".", 12 entries in all.
        /// </summary>
        static readonly Dictionary<string, KeyItemViewModel> KEYS = new Dictionary<string, KeyItemViewModel>();
        /// <summary>
        /// Unknown names and null entries are ignored, so a button whose argument matches no table
        /// key does nothing.
        /// </summary>
        static readonly System.Windows.Input.ICommand DEFUALT_COMMAND = new ActionCommand<string>((string key) =>
        {
            KeyItemViewModel item;
            if (KEYS.TryGetValue(key, out item) && item != null)
            {
                ViewCommandExecutor.RunCommand(item.SendKeyCommand);
            }
        }, true);

        /// <summary>
        /// Registered as attached but used through the NumberCommand wrapper. Its default value is
        /// the shared lookup command above.
        /// </summary>
        public static readonly DependencyProperty NumberCommandProperty =
           DependencyProperty.RegisterAttached("NumberCommand", typeof(System.Windows.Input.ICommand), typeof(NumberKeyboardForNotBarcode),
           new PropertyMetadata(DEFUALT_COMMAND, OnNumberCommandChanged));

        public NumberKeyboardForNotBarcode()
        {
            // The buttons only exist once InitializeComponent has run, so the command can't be set
            // on them before this call.
            InitializeComponent();
            // A property's default value raises no change callback, so the default command must be
            // copied onto the buttons here.
            SetDefaultCommandToButtons();
        }

        static NumberKeyboardForNotBarcode()
        {
            InitKeyboardKeys();
        }

        /// <summary>
        /// Changes on any object other than this keyboard are ignored.
        /// </summary>
        static void OnNumberCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboardForNotBarcode)
            {
                NumberKeyboardForNotBarcode keyboard = (NumberKeyboardForNotBarcode)d;
                SetNumberCommandToButtons(keyboard);
            }
        }

        private static void SetNumberCommandToButtons(NumberKeyboardForNotBarcode numberKeyboard)
        {
            // When NumberCommand is null, the buttons keep whatever command they already had. The
            // btnN checks cover a call made before InitializeComponent has created the named
            // buttons.
            if (numberKeyboard.btn0 != null && numberKeyboard.NumberCommand != null) numberKeyboard.btn0.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btn1 != null && numberKeyboard.NumberCommand != null) numberKeyboard.btn1.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btn2 != null && numberKeyboard.NumberCommand != null) numberKeyboard.btn2.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btn3 != null && numberKeyboard.NumberCommand != null) numberKeyboard.btn3.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btn4 != null && numberKeyboard.NumberCommand != null) numberKeyboard.btn4.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btn5 != null && numberKeyboard.NumberCommand != null) numberKeyboard.btn5.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btn6 != null && numberKeyboard.NumberCommand != null) numberKeyboard.btn6.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btn7 != null && numberKeyboard.NumberCommand != null) numberKeyboard.btn7.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btn8 != null && numberKeyboard.NumberCommand != null) numberKeyboard.btn8.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btn9 != null && numberKeyboard.NumberCommand != null) numberKeyboard.btn9.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btn0 != null && numberKeyboard.NumberCommand != null) numberKeyboard.btn0.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btnDel != null && numberKeyboard.NumberCommand != null) numberKeyboard.btnDel.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btnDot != null && numberKeyboard.NumberCommand != null) numberKeyboard.btnDot.Command = numberKeyboard.NumberCommand;
        }

        void SetDefaultCommandToButtons()
        {
            SetNumberCommandToButtons(this);
        }

        /// <summary>
        /// The getter returns null if the stored value isn't an ICommand.
        /// </summary>
        public ICommand NumberCommand
        {
            get
            {
                return GetValue(NumberCommandProperty) as ICommand;
            }
            set
            {
                SetValue(NumberCommandProperty, value);
            }
        }

        static void InitKeyboardKeys()
        {
            // Without this guard a second call would throw on the duplicate Dictionary.Add keys.
            if (KEYS.Count > 0) return;

            string keyName;
            KeyItemViewModel item;

            for (System.Windows.Forms.Keys i = System.Windows.Forms.Keys.D0; i <= System.Windows.Forms.Keys.D9; i++)
            {
                // Strips the enum name's leading letter, for example Keys.D7 gives "D7" and then
                // "7". The loop relies on D0 to D9 being consecutive enum values.
                keyName = i.ToString().Substring(1);
                item = new KeyItemViewModel(i, keyName, false, true);
                KEYS.Add(keyName, item);
            }

            keyName = "Backspace";
            item = new KeyItemViewModel(System.Windows.Forms.Keys.Back, keyName, false, true);
            KEYS.Add(keyName, item);

            keyName = ".";
            item = new KeyItemViewModel(System.Windows.Forms.Keys.Decimal, keyName, false, true);
            KEYS.Add(keyName, item);
        }

    }
}
