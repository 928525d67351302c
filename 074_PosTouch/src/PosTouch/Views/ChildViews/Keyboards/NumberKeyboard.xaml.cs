/*
 * Provides an on-screen numeric keypad whose digit, dot, delete, minus and confirm buttons run
 * commands held in dependency properties. The static constructor builds a symbol table once,
 * mapping each symbol to a KeyItemViewModel. The shared default command looks its string parameter
 * up in that table and runs the matching SendKeyCommand. The constructor creates the buttons and
 * then copies the current command values onto them, because default values never raise the change
 * callbacks. Later changes reach the buttons through those callbacks.
 */
using PeltaLin.Core;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PeltaLin;
using PosTouch.ViewModels.Keyboards;
using System.Windows.Input;
using PeltaLin.WPFControls;

namespace PosTouch.Views.ChildViews.Keyboards
{
    /// <summary>
    /// Interaction logic for NumberKeyboard.xaml
    /// </summary>
    public partial class NumberKeyboard : UserControl
    {
        /// <summary>
        /// Shared by every instance and filled once by InitKeyboardKeys; the keys are the symbols
        /// "0" to "9", "Backspace", "Enter", "." and "-".
        /// </summary>
        private static readonly Dictionary<string, KeyItemViewModel> KEYS = new Dictionary<string, KeyItemViewModel>();
        /// <summary>
        /// Default for both command properties. Its string parameter is the lookup key: a symbol
        /// not in KEYS, or mapped to null, does nothing, otherwise the model's SendKeyCommand runs
        /// with no parameter. Static initializers run in text order, so this field must stay above
        /// the registrations that use it as a default, or they would register null.
        /// </summary>
        private static readonly ICommand DEFUALT_COMMAND = new ActionCommand<string>((key) =>
        {
            KeyItemViewModel model;

            if (KEYS.TryGetValue(key, out model) && model != null)
            {
                ViewCommandExecutor.RunCommand(model.SendKeyCommand, null);
            }

        }, true);

        /// <summary>
        /// Registered as attached but used through the instance wrappers below; every change
        /// callback acts only when the target is a NumberKeyboard, so on any other object a value
        /// is stored but reaches no button.
        /// </summary>
        public static readonly DependencyProperty ConfirmButtonStyleProperty = DependencyProperty.RegisterAttached(
                                                                                "ConfirmButtonStyle",
                                                                                typeof(Style),
                                                                                typeof(NumberKeyboard),
                                                                                new PropertyMetadata(null, OnConfirmButtonStyleChanged));
        public static readonly DependencyProperty ConfirmCommandProperty = DependencyProperty.RegisterAttached(
                                                                            "ConfirmCommand",
                                                                            typeof(ICommand),
                                                                            typeof(NumberKeyboard),
                                                                            new PropertyMetadata(DEFUALT_COMMAND, OnConfirmCommandChanged));
        public static readonly DependencyProperty NumberCommandProperty = DependencyProperty.RegisterAttached(
                                                                            "NumberCommand",
                                                                            typeof(ICommand),
                                                                            typeof(NumberKeyboard),
                                                                            new PropertyMetadata(DEFUALT_COMMAND, OnNumberCommandChanged));
        private static void OnNumberCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboard)
            {
                NumberKeyboard numberKeyboard = (NumberKeyboard)d;
                SetNumberCommandToButtons(numberKeyboard);
            }
        }
        /// <summary>
        /// Copies NumberCommand onto each keypad button that exists. A null command assigns
        /// nothing, so the buttons keep the command they had: setting NumberCommand to null after a
        /// custom command leaves the custom one active.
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
            if (numberKeyboard.btnSubtract != null && numberKeyboard.NumberCommand != null)
                numberKeyboard.btnSubtract.Command = numberKeyboard.NumberCommand;
        }
        /// <summary>
        /// Pushes a new ConfirmCommand to the confirm button; as with the number buttons, null
        /// leaves the previous command in place.
        /// </summary>
        private static void OnConfirmCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboard)
            {
                NumberKeyboard numberKeyboard = (NumberKeyboard)d;
                if (numberKeyboard.btnSure != null && numberKeyboard.ConfirmCommand != null)
                    numberKeyboard.btnSure.Command = numberKeyboard.ConfirmCommand;
            }
        }
        /// <summary>
        /// A null style is skipped, so clearing ConfirmButtonStyle keeps the last style on the
        /// confirm button.
        /// </summary>
        private static void OnConfirmButtonStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboard)
            {
                NumberKeyboard numberKeyboard = (NumberKeyboard)d;
                if (numberKeyboard.btnSure != null && numberKeyboard.ConfirmButtonStyle != null)
                    numberKeyboard.btnSure.Style = numberKeyboard.ConfirmButtonStyle as Style;
            }
        }

        static NumberKeyboard()
        {
            InitKeyboardKeys();
        }

        public NumberKeyboard()
        {
            // Creates btn0 to btnSubtract and btnSure, which the command copy below writes to.
            this.InitializeComponent();
            // Needed because a dependency property's default never reaches its change callback;
            // without this call the buttons would not get DEFUALT_COMMAND until a value is set.
            SetDefaultCommandToButtons();
        }
        private void SetDefaultCommandToButtons()
        {
            SetNumberCommandToButtons(this);
            if (this.btnSure != null && this.ConfirmCommand != null)
                this.btnSure.Command = this.ConfirmCommand;
        }
        public Style ConfirmButtonStyle
        {
            get
            {
                return this.GetValue(ConfirmButtonStyleProperty) as Style;
            }
            set
            {
                this.SetValue(ConfirmButtonStyleProperty, value);
            }
        }
        public ICommand ConfirmCommand
        {
            get
            {
                return this.GetValue(ConfirmCommandProperty) as ICommand;
            }
            set
            {
                this.SetValue(ConfirmCommandProperty, value);
            }
        }
        /// <summary>
        /// One command instance serves every keypad button, so it can tell keys apart only through
        /// the command parameter each button passes.
        /// </summary>
        public ICommand NumberCommand
        {
            get
            {
                return this.GetValue(NumberCommandProperty) as ICommand;
            }
            set
            {
                this.SetValue(NumberCommandProperty, value);
            }
        }
        /// <summary>
        /// The early return keeps a second call from passing existing keys to Dictionary.Add, which
        /// would throw.
        /// </summary>
        private static void InitKeyboardKeys()
        {
            if (KEYS.Count > 0)
            {
                return;
            }
            // D0 to D9 are consecutive Keys values, so ++key walks the ten digit keys; each name,
            // such as "D7", loses its leading "D" to give the symbol "7".
            for (System.Windows.Forms.Keys key = System.Windows.Forms.Keys.D0; key <= System.Windows.Forms.Keys.D9; ++key)
            {
                string symbol = key.ToString().Substring(1);
                KeyItemViewModel model = new KeyItemViewModel(key, symbol, false, true);
                KEYS.Add(symbol, model);
            }

            // The remaining entries pair a symbol with a Keys value: "Backspace" with Back,
            // "Enter" with Return, "." with Decimal and "-" with Subtract.
            string symbolBackspace = "Backspace";
            KeyItemViewModel modelBtnBackspace = new KeyItemViewModel(
                System.Windows.Forms.Keys.Back,
                symbolBackspace, false, true);
            KEYS.Add(symbolBackspace, modelBtnBackspace);

            string symbolEnter = "Enter";
            KeyItemViewModel modelBtnEnter = new KeyItemViewModel(
                System.Windows.Forms.Keys.Return,
                symbolEnter, false, true);
            KEYS.Add(symbolEnter, modelBtnEnter);

            string symbolDot = ".";
            KeyItemViewModel modelBtnDot = new KeyItemViewModel(
                System.Windows.Forms.Keys.Decimal,
                symbolDot, false, true);
            KEYS.Add(symbolDot, modelBtnDot);

            string symbolSubstract = "-";
            KeyItemViewModel modelSubstract = new KeyItemViewModel(
                System.Windows.Forms.Keys.Subtract,
                symbolSubstract, false, true);
            KEYS.Add(symbolSubstract, modelSubstract);
        }
    }
}
