/*
 * A numeric keypad control for price editing, built on three dependency properties. The digit, dot
 * and delete buttons share NumberCommand, and the confirm button takes ConfirmCommand and
 * ConfirmButtonStyle. The static constructor fills a shared KEYS table that maps key strings to
 * KeyItemViewModel entries. When a command property keeps its default, the shared default command
 * looks up its parameter string in that table and runs the entry's SendKeyCommand. Each
 * property-changed callback pushes the new value onto the named buttons, and the instance
 * constructor does the same for default values, which raise no change callback.
 */
using PeltaLin.Core;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Keys = System.Windows.Forms.Keys;
using System.Windows.Input;
using PosTouch.ViewModels.Keyboards;

namespace PosTouch.Views.ChildViews.Keyboards
{
    /// <summary>
    /// NumberKeyboardForPriceEdit.xaml 的交互逻辑,用于价格改动的数字盘
    /// </summary>
    public partial class NumberKeyboardForPriceEdit : UserControl
    {
        /// <summary>
        /// Shared by all instances and filled once by InitKeyboardKeys. Its keys are "0" through
        /// "9", "Backspace", "Enter" and ".".
        /// </summary>
        static readonly Dictionary<string, KeyItemViewModel> KEYS = new Dictionary<string, KeyItemViewModel>();
        /// <summary>
        /// The default for both command properties. The command parameter is the lookup key: a
        /// parameter of "7" finds the entry built from Keys.D7 and runs its SendKeyCommand. A key
        /// that is not in KEYS, or maps to a null entry, does nothing.
        /// </summary>
        static readonly ICommand DEFUALT_COMMAND = new ActionCommand<string>(key =>
        {
            KeyItemViewModel item;
            if (KEYS.TryGetValue(key, out item) && item != null)
            {
                ViewCommandExecutor.RunCommand(item.SendKeyCommand);
            }
        }, true);



        /// <summary>
        /// Registered with RegisterAttached, but each change callback acts only when the target is
        /// a NumberKeyboardForPriceEdit. On any other element the value is stored and has no
        /// effect.
        /// </summary>
        public static readonly DependencyProperty ConfirmButtonStyleProperty =
            DependencyProperty.RegisterAttached("ConfirmButtonStyle", typeof(Style), typeof(NumberKeyboardForPriceEdit),
            new PropertyMetadata(null, OnConfirmButtonStyleChanged));

        /// <summary>
        /// This default depends on DEFUALT_COMMAND already being set. Static field initializers run
        /// in source order, so moving that field below these declarations would make the default
        /// null.
        /// </summary>
        public static readonly DependencyProperty ConfirmCommandProperty =
            DependencyProperty.RegisterAttached("ConfirmCommand", typeof(ICommand), typeof(NumberKeyboardForPriceEdit),
            new PropertyMetadata(DEFUALT_COMMAND, OnConfirmCommandChanged));

        public static readonly DependencyProperty NumberCommandProperty =
            DependencyProperty.RegisterAttached("NumberCommand", typeof(ICommand), typeof(NumberKeyboardForPriceEdit),
            new PropertyMetadata(DEFUALT_COMMAND, OnNumberCommandChanged));


        /// <summary>
        /// Runs only when the value actually changes. The initial default reaches the buttons
        /// through the instance constructor instead.
        /// </summary>
        private static void OnNumberCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboardForPriceEdit)
            {
                NumberKeyboardForPriceEdit keyboard = (NumberKeyboardForPriceEdit)d;
                SetNumberCommandToButtons(keyboard);
            }
        }

        /// <summary>
        /// Copies NumberCommand onto each button field that is not null. A null command leaves the
        /// buttons' current commands in place rather than clearing them. btnDel and btnDot get the
        /// same command as the digits, so a command tells keys apart only by its parameter, as the
        /// default one does.
        /// </summary>
        private static void SetNumberCommandToButtons(NumberKeyboardForPriceEdit numberKeyboard)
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

        /// <summary>
        /// A null style is not applied, so clearing the property keeps the confirm button's last
        /// style.
        /// </summary>
        private static void OnConfirmButtonStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboardForPriceEdit)
            {
                NumberKeyboardForPriceEdit keyboard = (NumberKeyboardForPriceEdit)d;
                if (keyboard.btnSure != null && keyboard.ConfirmButtonStyle != null) keyboard.btnSure.Style = keyboard.ConfirmButtonStyle;
            }
        }

        /// <summary>
        /// As with the style, setting ConfirmCommand to null leaves btnSure's previous command
        /// attached.
        /// </summary>
        private static void OnConfirmCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboardForPriceEdit)
            {
                NumberKeyboardForPriceEdit keyboard = (NumberKeyboardForPriceEdit)d;
                if (keyboard.btnSure != null && keyboard.ConfirmCommand != null) keyboard.btnSure.Command = keyboard.ConfirmCommand;
            }
        }

        #region Constructors
        /// <summary>
        /// The KEYS dictionary itself comes from its field initializer, which runs before this
        /// body. This body only fills it, before any instance is created.
        /// </summary>
        static NumberKeyboardForPriceEdit()
        {
            InitKeyboardKeys();
        }

        public NumberKeyboardForPriceEdit()
        {
            InitializeComponent();
            // Default property values never raise the changed callbacks, so the buttons receive
            // the default commands here. Values set later from XAML or bindings arrive through the
            // callbacks.
            SetDefaultCommandToButtons();
        }

        private void SetDefaultCommandToButtons()
        {
            SetNumberCommandToButtons(this);
            if (btnSure != null && ConfirmCommand != null) btnSure.Command = ConfirmCommand;
        }
        #endregion

        #region ConfirmButtonStyle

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

        #endregion


        #region ConfirmCommand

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
        #endregion

        #region NumberCommand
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
        #endregion



        #region Method

        /// <summary>
        /// The Count check makes any repeat call a no-op; without it Dictionary.Add would throw on
        /// the first duplicate key.
        /// </summary>
        private static void InitKeyboardKeys()
        {
            if (KEYS.Count > 0) return;
            string key;
            const bool UTILITY_KEY = false;
            const bool REGISTERED_KEY = true;
            KeyItemViewModel keyItem;
            for (Keys keys = Keys.D0; keys <= Keys.D9; keys++)
            {
                // Keys.D0 to Keys.D9 are consecutive enum members named "D0" to "D9". Dropping the
                // first character yields "0" to "9", so Keys.D7 becomes "7".
                key = keys.ToString().Substring(1);
                keyItem = new KeyItemViewModel(keys, key, UTILITY_KEY, REGISTERED_KEY);
                KEYS.Add(key, keyItem);
            }
            // These strings are what a button's command parameter must match for the default
            // command to act; for example, "." maps to Keys.Decimal.
            key = "Backspace";
            keyItem = new KeyItemViewModel(Keys.Back, key, UTILITY_KEY, REGISTERED_KEY);
            KEYS.Add(key, keyItem);
            key = "Enter";
            keyItem = new KeyItemViewModel(Keys.Return, key, UTILITY_KEY, REGISTERED_KEY);
            KEYS.Add(key, keyItem);
            key = ".";
            keyItem = new KeyItemViewModel(Keys.Decimal, key, UTILITY_KEY, REGISTERED_KEY);
            KEYS.Add(key, keyItem);
        }
        #endregion
    }
}
