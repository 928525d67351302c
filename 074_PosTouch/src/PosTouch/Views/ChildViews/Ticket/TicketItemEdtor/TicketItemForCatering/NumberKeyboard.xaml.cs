/*
 * Implements a WPF numeric keypad whose digit, dot, delete and confirm buttons can turn a press
 * into a simulated keystroke. A static table maps each button's parameter string to a
 * KeyItemViewModel. A shared default command looks up that entry and runs its SendKeyCommand. Five
 * dependency properties let a host replace the number, confirm and custom-button commands and the
 * custom and confirm button styles; their change callbacks copy the new value straight onto the
 * named buttons. The constructor must run InitializeComponent before wiring so the buttons exist,
 * and it wires the defaults itself because a default value raises no change callback.
 */
namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.TicketItemForCatering
{
    using PeltaLin.Core;
    using PosTouch.ViewModels.Keyboards;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Forms;

    /// <summary>
    /// Number Keyboard for Numpad calculator or input all kind of Numbers
    /// </summary>
    [SuppressMessage("Xaml", "SW0001: Xaml shouldn't contain code", Justification = "<Pending>")]
    public partial class NumberKeyboard 
    {
        #region Static Field

        /// <summary>
        /// Shared by all instances and filled once by the static constructor. Keys are the
        /// CommandParameter strings from the XAML: "0" to "9", ".", "Backspace" and "Enter".
        /// </summary>
        private static readonly Dictionary<String, KeyItemViewModel> KEYS = new Dictionary<String, KeyItemViewModel>();
        /// <summary>
        /// One instance is shared by every keyboard and every button that uses it. The button's
        /// parameter string is the lookup key, so a single handler serves all keys.
        /// </summary>
        private static readonly ICommand DEFUALT_COMMAND = new ActionCommand<String>((key) =>
        {
            KeyItemViewModel keyItemViewModel;
            // A parameter that is not in the table, such as "+", matches nothing and the press
            // does nothing; the null check also skips any entry stored as null.
            if (KEYS.TryGetValue(key, out keyItemViewModel) && keyItemViewModel != null)
            {
                // No parameter is passed on, because the KeyItemViewModel itself carries which key
                // to send.
                ViewCommandExecutor.RunCommand(keyItemViewModel.SendKeyCommand, null);
            }

        }, true);
        #endregion

        #region DependencyProperty

        /// <summary>
        /// Registered as attached with NumberKeyboard as owner, but every callback acts only when
        /// the target is a NumberKeyboard; on any other element the value is stored with no effect.
        /// Both styles default to null.
        /// </summary>
        public static readonly DependencyProperty CustomButtonStyleProperty = DependencyProperty.RegisterAttached("CustomButtonStyle", typeof(Style), typeof(NumberKeyboard), new PropertyMetadata(null, OnCustomButtonStyleChanged));
        public static readonly DependencyProperty ConfirmButtonStyleProperty = DependencyProperty.RegisterAttached("ConfirmButtonStyle", typeof(Style), typeof(NumberKeyboard), new PropertyMetadata(null, OnConfirmButtonStyleChanged));

        /// <summary>
        /// Both default to DEFUALT_COMMAND, so a keyboard whose host sets nothing still sends
        /// keystrokes for digits, dot, delete and confirm.
        /// </summary>
        public static readonly DependencyProperty ConfirmCommandProperty = DependencyProperty.RegisterAttached("ConfirmCommand", typeof(ICommand), typeof(NumberKeyboard), new PropertyMetadata(DEFUALT_COMMAND, OnConfirmCommandChanged));
        public static readonly DependencyProperty NumberCommandProperty = DependencyProperty.RegisterAttached("NumberCommand", typeof(ICommand), typeof(NumberKeyboard), new PropertyMetadata(DEFUALT_COMMAND, OnNumberCommandChanged));
        /// <summary>
        /// Defaults to null, so the custom button keeps whatever command its XAML gives it until a
        /// host supplies one.
        /// </summary>
        public static readonly DependencyProperty CustomButtonCommandProperty = DependencyProperty.RegisterAttached("CustomButtonCommand", typeof(ICommand), typeof(NumberKeyboard), new PropertyMetadata(null, OnCustomButtonCommandChanged));

        private static void OnCustomButtonCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboard)
            {
                NumberKeyboard numberKeyboard = (NumberKeyboard)d;
                // Only non-null values are copied, so setting the property to null leaves the
                // button's previous command in place.
                if(numberKeyboard.btnCustomButton != null && numberKeyboard.CustomButtonCommand != null)
                    numberKeyboard.btnCustomButton.Command = numberKeyboard.CustomButtonCommand;
            }
        }

        private static void OnNumberCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboard)
            {
                NumberKeyboard numberKeyboard = (NumberKeyboard)d;
                SetNumberCommandToButtons(numberKeyboard);
            }
        }

        /// <summary>
        /// Digits, dot and delete all get the same command, and each button tells which key it is
        /// through its CommandParameter. A null NumberCommand leaves every button's current command
        /// unchanged, and a button that is null is skipped.
        /// </summary>
        private static void SetNumberCommandToButtons(NumberKeyboard numberKeyboard)
        {
            if (numberKeyboard.btn0 != null && numberKeyboard.NumberCommand != null)
                numberKeyboard.btn0.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btn1 != null && numberKeyboard.NumberCommand != null)
                numberKeyboard.btn1.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btn2 != null && numberKeyboard.NumberCommand != null)
                numberKeyboard.btn2.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btn3 != null && numberKeyboard.NumberCommand != null)
                numberKeyboard.btn3.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btn4 != null && numberKeyboard.NumberCommand != null)
                numberKeyboard.btn4.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btn5 != null && numberKeyboard.NumberCommand != null)
                numberKeyboard.btn5.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btn6 != null && numberKeyboard.NumberCommand != null)
                numberKeyboard.btn6.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btn7 != null && numberKeyboard.NumberCommand != null)
                numberKeyboard.btn7.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btn8 != null && numberKeyboard.NumberCommand != null)
                numberKeyboard.btn8.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btn9 != null && numberKeyboard.NumberCommand != null)
                numberKeyboard.btn9.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btn0 != null && numberKeyboard.NumberCommand != null)
                numberKeyboard.btn0.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btnDot != null && numberKeyboard.NumberCommand != null)
                numberKeyboard.btnDot.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btnDel != null && numberKeyboard.NumberCommand != null)
                numberKeyboard.btnDel.Command = numberKeyboard.NumberCommand;
        }

        private static void OnConfirmCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboard)
            {
                NumberKeyboard numberKeyboard = (NumberKeyboard)d;
                // As with the other commands, null is ignored and btnSure keeps its last command.
                if (numberKeyboard.btnSure != null && numberKeyboard.ConfirmCommand != null)
                    numberKeyboard.btnSure.Command = numberKeyboard.ConfirmCommand;
            }
        }

        /// <summary>
        /// Unlike the confirm style, null is copied here, which clears the custom button's style.
        /// </summary>
        private static void OnCustomButtonStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboard)
            {
                NumberKeyboard numberKeyboard = (NumberKeyboard)d;
                if (numberKeyboard.btnCustomButton != null)
                {
                    numberKeyboard.btnCustomButton.Style = numberKeyboard.CustomButtonStyle;
                }
            }
        }

        private static void OnConfirmButtonStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboard)
            {
                NumberKeyboard numberKeyboard = (NumberKeyboard)d;
                // A null style is ignored, so btnSure keeps the last style it was given.
                if (numberKeyboard.btnSure != null && numberKeyboard.ConfirmButtonStyle != null)
                {
                    numberKeyboard.btnSure.Style = numberKeyboard.ConfirmButtonStyle;
                }
            }
        }
        #endregion

        #region Constructors and Finalizers
        /// <summary>
        /// Initializes static members of the <see cref="NumberKeyboard"/> class.
        /// </summary>
        static NumberKeyboard()
        {
            // Static field initializers run before this body, so KEYS already exists when
            // InitKeyboardKeys fills it, and the table is ready before any instance is built.
            InitKeyboardKeys();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NumberKeyboard"/> class.
        /// </summary>
        public NumberKeyboard()
        {
            // Must come first: the named buttons are null until the XAML is loaded, and every
            // wiring step checks for null.
            InitializeComponent();
            // Default property values never raise the changed callbacks, so the default commands
            // are wired here; values a host sets later arrive through the callbacks and overwrite
            // them.
            SetDefaultCommandToButtons();
        }

        private void SetDefaultCommandToButtons()
        {
            SetNumberCommandToButtons(this);

            if (btnSure != null && ConfirmCommand != null)
                btnSure.Command = ConfirmCommand;

            if (btnCustomButton != null && CustomButtonCommand != null)
                btnCustomButton.Command = CustomButtonCommand;
        }
        #endregion

        #region Properties

        public Style CustomButtonStyle
        {
            get { return GetValue(CustomButtonStyleProperty) as Style; }
            set{ SetValue(CustomButtonStyleProperty, value); }
        }

        public Style ConfirmButtonStyle
        {
            get { return GetValue(ConfirmButtonStyleProperty) as Style; }
            set { SetValue(ConfirmButtonStyleProperty, value); }
        }

        /// <summary>
        /// Each wrapper reads with an "as" cast, so a value of another type reads as null, which
        /// the callbacks treat as not set.
        /// </summary>
        public ICommand ConfirmCommand
        {
            get{ return GetValue(ConfirmCommandProperty) as ICommand; }
            set{ SetValue(ConfirmCommandProperty, value);}
        }

        public ICommand CustomButtonCommand
        {
            get { return GetValue(CustomButtonCommandProperty) as ICommand; }
            set { SetValue(CustomButtonCommandProperty, value); }
        }

        public ICommand NumberCommand
        {
            get { return GetValue(NumberCommandProperty) as ICommand; }
            set { SetValue(NumberCommandProperty, value); }
        }
        #endregion

        #region Methods
        private static void InitKeyboardKeys()
        {
            // Repeat calls return at once; without this guard a second fill would make
            // Dictionary.Add throw ArgumentException on the duplicate keys.
            if (KEYS.Count > 0) return;

            string keyName;
            KeyItemViewModel keyItem;

            // Keys.D0 through Keys.D9 are consecutive enum values, so incrementing the enum walks
            // all ten digit keys.
            for (Keys k = Keys.D0; k <= Keys.D9; k++)
            {
                // Drops the leading "D" of the enum name: Keys.D7 gives "D7", then "7", which is
                // the string a digit button passes as its parameter.
                keyName = k.ToString().Substring(1);
                keyItem = new KeyItemViewModel(k, keyName, false, true);
                KEYS.Add(keyName, keyItem);
            }

            keyName = "Backspace";
            // "Backspace" sends Keys.Back.
            keyItem = new KeyItemViewModel(Keys.Back, keyName, false, true);
            KEYS.Add(keyName, keyItem);

            // This name must match btnSure's CommandParameter exactly.
            keyName = "Enter";
            // "Enter" sends Keys.Return, which is what the default confirm command produces.
            keyItem = new KeyItemViewModel(Keys.Return, keyName, false, true);
            KEYS.Add(keyName, keyItem);

            keyName = ".";
            // "." sends Keys.Decimal, the numeric keypad's decimal key, rather than a period key.
            keyItem = new KeyItemViewModel(Keys.Decimal, keyName, false, true);
            KEYS.Add(keyName, keyItem);
        }
        #endregion
    }
}
