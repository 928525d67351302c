/*
 * Implements a touch number pad whose ten digit buttons, dot button and delete button all share
 * one command. A static table, built once per process, maps the parameter strings "0"–"9",
 * "Backspace" and "." to key view models. The default command looks up its parameter in that table
 * and runs the matching entry's send-key command. Once the XAML is loaded, the constructor copies
 * the current NumberCommand onto the buttons. Later changes to the property are pushed to the
 * buttons by its change callback.
 */
using PeltaLin.Core;
using PosTouch.ViewModels.Keyboards;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Forms;

namespace PosTouch.Views.ChildViews.Keyboards
{
    /// <summary>
    /// NumberKeyboardWithoutConfirm.xaml 的交互逻辑
    /// </summary>
    public partial class NumberKeyboardWithoutConfirm : System.Windows.Controls.UserControl
    {

        /// <summary>
        /// Shared by every instance of this class and keyed by the command parameter text.
        /// </summary>
        private static readonly Dictionary<string, KeyItemViewModel> KEYS = new Dictionary<string,KeyItemViewModel>();

        /// <summary>
        /// Declared after KEYS and before NumberCommandProperty because static field initializers
        /// run in text order. The registration below takes this instance as its default value, so
        /// moving this field lower would register a null default.
        /// </summary>
        private static readonly ICommand DEFUALT_COMMAND = new ActionCommand<String>((string key) =>
        {
            KeyItemViewModel keyItem;
            // A parameter with no entry, such as "Enter" on this pad, does nothing.
            if (KEYS.TryGetValue(key, out keyItem) && keyItem != null)
            {
                ViewCommandExecutor.RunCommand(keyItem.SendKeyCommand, null);
            }

        }, true);

        static NumberKeyboardWithoutConfirm()
        {
            // Runs after all static field initializers, so KEYS already exists when it is filled.
            InitKeyboardKeys();
        }
        public NumberKeyboardWithoutConfirm()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the btn fields. The change callback
            // fires only when NumberCommand changes, so a keyboard that keeps the default command
            // would otherwise leave its buttons without a command.
            SetDefaultCommandToButtons();
        }
        private void SetDefaultCommandToButtons()
        {
            SetNumberCommandToButtons(this);
        }

        /// <summary>
        /// Registered as attached, so it can be set on any element; the callback acts only when the
        /// target is this keyboard.
        /// </summary>
        public static readonly DependencyProperty NumberCommandProperty = DependencyProperty.RegisterAttached("NumberCommand", typeof(ICommand), typeof(NumberKeyboardWithoutConfirm), new PropertyMetadata(DEFUALT_COMMAND, OnNumberCommandChanged));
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
        private static void OnNumberCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboardWithoutConfirm)
            {
                NumberKeyboardWithoutConfirm numberKeyboard = (NumberKeyboardWithoutConfirm)d;

                SetNumberCommandToButtons(numberKeyboard);
            }
        }

        /// <summary>
        /// Each button is checked in case the markup lacks it. A null NumberCommand is skipped, so
        /// setting the property to null leaves the previous command on the buttons rather than
        /// clearing them.
        /// </summary>
        private static void SetNumberCommandToButtons(NumberKeyboardWithoutConfirm numberKeyboard)
        {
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
            if (numberKeyboard.btnDot != null && numberKeyboard.NumberCommand != null) numberKeyboard.btnDot.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btnDel != null && numberKeyboard.NumberCommand != null) numberKeyboard.btnDel.Command = numberKeyboard.NumberCommand;
        }

        private static void InitKeyboardKeys()
        {
            // Makes a repeated call a no-op; otherwise Dictionary.Add would throw on the duplicate
            // keys.
            if (KEYS.Count > 0) return;

            string key = null;
            KeyItemViewModel keyItem = null;

            Keys kCode;
            for (kCode = Keys.D0; kCode <= Keys.D9; kCode++)
            {
                // Keys.D0 to Keys.D9 are consecutive enum values named "D0" to "D9", so dropping
                // the first character leaves the digit, e.g. Keys.D7 gives "7".
                key = kCode.ToString().Substring(1);
                keyItem = new KeyItemViewModel(kCode, key, false, true);
                KEYS.Add(key, keyItem);
            }

            // A delete button must pass exactly "Backspace" as its parameter to reach this entry.
            key = "Backspace";
            keyItem = new KeyItemViewModel(Keys.Back, "Backspace", false, true);
            KEYS.Add(key, keyItem);

            // The dot is sent as the numeric-pad decimal key.
            key = ".";
            keyItem = new KeyItemViewModel(Keys.Decimal, key, false, true);
            KEYS.Add(key, keyItem);
        }
    }
}
