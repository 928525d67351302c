/*
 * Implements a touch number pad with ten digit buttons, a delete button and a confirm button, but
 * no dot button. A static table maps "0"–"9", "Backspace" and "Enter" to key view models. The
 * default command runs the matching entry's send-key command. Digits and delete use NumberCommand,
 * while the confirm button uses ConfirmCommand and ConfirmButtonStyle. Each property is copied to
 * its buttons in the constructor after the XAML loads, and again by its change callback whenever a
 * caller sets it.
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
    /// NumberKeyboardWithoutDot.xaml 的交互逻辑
    /// </summary>
    public partial class NumberKeyboardWithoutDot : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Separate from the other keyboard's table: this one has "Enter" in place of ".".
        /// </summary>
        private static readonly Dictionary<string, KeyItemViewModel> KEYS = new Dictionary<string, KeyItemViewModel>();

        /// <summary>
        /// Used as the default for both NumberCommand and ConfirmCommand, so it must be declared
        /// before both registrations below. A parameter with no entry here, such as ".", does
        /// nothing.
        /// </summary>
        private static readonly ICommand DEFUALT_COMMAND = new ActionCommand<String>((string key) =>
        {
            KeyItemViewModel keyItem;
            if (KEYS.TryGetValue(key, out keyItem) && keyItem != null)
            {
                ViewCommandExecutor.RunCommand(keyItem.SendKeyCommand, null);
            }

        }, true);

        static NumberKeyboardWithoutDot()
        {
            // Runs after every static field initializer, so KEYS and the registered properties
            // already exist.
            InitKeyboardKeys();
        }
        public NumberKeyboardWithoutDot()
        {
            InitializeComponent();
            // Needed because the change callbacks fire only when a property changes from its
            // default. Without this step, a keyboard using the default commands would have no
            // commands on its buttons.
            SetDefaultCommandToButtons();
        }
        private void SetDefaultCommandToButtons()
        {
            SetNumberCommandToButtons(this);
            // ConfirmCommand defaults to the same key-sending command as the digits, so a confirm
            // button whose parameter is "Enter" sends the Return key. ConfirmButtonStyle is not
            // applied here, since its default is null.
            if (btnSure != null && ConfirmCommand != null) btnSure.Command = ConfirmCommand;
        }

        /// <summary>
        /// Default null, so the confirm button keeps its markup style until a caller sets one.
        /// </summary>
        public static readonly DependencyProperty ConfirmButtonStyleProperty = DependencyProperty.RegisterAttached("ConfirmButtonStyle", typeof(Style), typeof(NumberKeyboardWithoutDot), new PropertyMetadata(null, OnConfirmButtonStyleChanged));
        public Style ConfirmButtonStyle
        {
            get
            {
                return GetValue(ConfirmButtonStyleProperty) as Style;
            }
            set
            {
                SetValue(ConfirmButtonStyleProperty, value);
            }
        }

        /// <summary>
        /// Registered as attached, so it can be set on any element; its callback acts only on this
        /// keyboard.
        /// </summary>
        public static readonly DependencyProperty ConfirmCommandProperty = DependencyProperty.RegisterAttached("ConfirmCommand", typeof(ICommand), typeof(NumberKeyboardWithoutDot), new PropertyMetadata(DEFUALT_COMMAND, OnConfirmCommandChanged));
        public ICommand ConfirmCommand
        {
            get
            {
                return GetValue(ConfirmCommandProperty) as ICommand;
            }
            set
            {
                SetValue(ConfirmCommandProperty, value);
            }
        }

        /// <summary>
        /// Same registration pattern and default as ConfirmCommand, but it drives the digit and
        /// delete buttons.
        /// </summary>
        public static readonly DependencyProperty NumberCommandProperty = DependencyProperty.RegisterAttached("NumberCommand", typeof(ICommand), typeof(NumberKeyboardWithoutDot), new PropertyMetadata(DEFUALT_COMMAND, OnNumberCommandChanged));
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
            if (d is NumberKeyboardWithoutDot)
            {
                NumberKeyboardWithoutDot numberKeyboard = (NumberKeyboardWithoutDot)d;

                SetNumberCommandToButtons(numberKeyboard);
            }
        }

        /// <summary>
        /// Each button is checked in case the markup lacks it. A null NumberCommand is skipped, so
        /// setting it to null keeps the previous command on the buttons.
        /// </summary>
        private static void SetNumberCommandToButtons(NumberKeyboardWithoutDot numberKeyboard)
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
            if (numberKeyboard.btnDel != null && numberKeyboard.NumberCommand != null) numberKeyboard.btnDel.Command = numberKeyboard.NumberCommand;
        }

        private static void OnConfirmCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboardWithoutDot)
            {
                NumberKeyboardWithoutDot numberKeyboard = (NumberKeyboardWithoutDot)d;

                // Setting ConfirmCommand to null leaves the confirm button with its last command.
                if (numberKeyboard.btnSure != null && numberKeyboard.ConfirmCommand != null) numberKeyboard.btnSure.Command = numberKeyboard.ConfirmCommand;
            }
        }

        private static void OnConfirmButtonStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboardWithoutDot)
            {
                NumberKeyboardWithoutDot numberKeyboard = (NumberKeyboardWithoutDot)d;

                // Setting the style back to null leaves the last applied style on the button
                // rather than restoring its markup style.
                if (numberKeyboard.btnSure != null && numberKeyboard.ConfirmButtonStyle != null) numberKeyboard.btnSure.Style = numberKeyboard.ConfirmButtonStyle;
            }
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
                // Strips the leading "D" from the enum name, e.g. Keys.D3 gives "3".
                key = kCode.ToString().Substring(1);
                keyItem = new KeyItemViewModel(kCode, key, false, true);
                KEYS.Add(key, keyItem);
            }

            // A delete button must pass exactly "Backspace" to reach this entry.
            key = "Backspace";
            keyItem = new KeyItemViewModel(Keys.Back, "Backspace", false, true);
            KEYS.Add(key, keyItem);

            // "Enter" maps to Keys.Return, the key that a confirm press sends through the default
            // command.
            key = "Enter";
            keyItem = new KeyItemViewModel(Keys.Return, key, false, true);
            KEYS.Add(key, keyItem);
        }
    }
}
