/*
 * Provides an on-screen numeric keypad with digit, dot, delete, confirm, cancel and one
 * configurable custom button, each driven by a dependency property. The static constructor builds
 * a symbol table once, mapping each symbol to a KeyItemViewModel. The default command used by the
 * number, confirm and cancel properties looks its parameter up in that table and runs the matching
 * SendKeyCommand. The constructor creates the buttons and then copies the current commands onto
 * them, since default values never raise change callbacks. Later property changes reach the
 * buttons through one callback per property, and most of these callbacks skip null or empty
 * values.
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
    /// Interaction logic for NumberKeyboardForPayment.xaml
    /// </summary>
    public partial class NumberKeyboardForPayment : UserControl
    {
        /// <summary>
        /// Separate from NumberKeyboard's table; it holds "0" to "9", "Backspace", "Enter",
        /// "Cancel" and ".", but no "-".
        /// </summary>
        private static readonly Dictionary<string, KeyItemViewModel> KEYS = new Dictionary<string, KeyItemViewModel>();
        /// <summary>
        /// Default for the number, confirm and cancel properties: it looks its string parameter up
        /// in KEYS and runs that model's SendKeyCommand, and it does nothing for an unknown symbol.
        /// It must stay above the registrations that take it as a default, since static
        /// initializers run in text order.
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
        /// Every property here is registered as attached yet used through the instance wrappers;
        /// each callback checks the target type, so on another object a value is stored but reaches
        /// no button. This style starts at null and is not pushed at construction.
        /// </summary>
        public static readonly DependencyProperty CustomButtonStyleProperty = DependencyProperty.RegisterAttached(
                                                                            "CustomButtonStyle",
                                                                            typeof(Style),
                                                                            typeof(NumberKeyboardForPayment),
                                                                            new PropertyMetadata(null, OnCustomButtonStyleChanged));
        public static readonly DependencyProperty ConfirmButtonStyleProperty = DependencyProperty.RegisterAttached(
                                                                                "ConfirmButtonStyle",
                                                                                typeof(Style),
                                                                                typeof(NumberKeyboardForPayment),
                                                                                new PropertyMetadata(null, OnConfirmButtonStyleChanged));
        public static readonly DependencyProperty ConfirmCommandProperty = DependencyProperty.RegisterAttached(
                                                                            "ConfirmCommand",
                                                                            typeof(ICommand),
                                                                            typeof(NumberKeyboardForPayment),
                                                                            new PropertyMetadata(DEFUALT_COMMAND, OnConfirmCommandChanged));
        /// <summary>
        /// NumberCommand, ConfirmCommand and CancelCommand share DEFUALT_COMMAND as their default,
        /// so with nothing set all three route through the key table.
        /// </summary>
        public static readonly DependencyProperty NumberCommandProperty = DependencyProperty.RegisterAttached(
                                                                            "NumberCommand",
                                                                            typeof(ICommand),
                                                                            typeof(NumberKeyboardForPayment),
                                                                            new PropertyMetadata(DEFUALT_COMMAND, OnNumberCommandChanged));
        public static readonly DependencyProperty CancelCommandProperty = DependencyProperty.RegisterAttached(
                                                                            "CancelCommand",
                                                                            typeof(ICommand),
                                                                            typeof(NumberKeyboardForPayment),
                                                                            new PropertyMetadata(DEFUALT_COMMAND, OnCancelCommandChanged));
        /// <summary>
        /// Unlike the other commands this defaults to null, so the constructor leaves the custom
        /// button's command as it is until a value is set.
        /// </summary>
        public static readonly DependencyProperty CustomButtonCommandProperty = DependencyProperty.RegisterAttached(
                                                                            "CustomButtonCommand",
                                                                            typeof(ICommand),
                                                                            typeof(NumberKeyboardForPayment),
                                                                            new PropertyMetadata(null, OnCustomButtonCommandChanged));
        /// <summary>
        /// The empty default counts as no change in the callback, so the button keeps its existing
        /// content until a non-empty text is set.
        /// </summary>
        public static readonly DependencyProperty CustomButtonContentProperty = DependencyProperty.RegisterAttached(
                                                                            "CustomButtonContent",
                                                                            typeof(string),
                                                                            typeof(NumberKeyboardForPayment),
                                                                            new PropertyMetadata("", OnCustomButtonContentChanged));
        public static readonly DependencyProperty CustomButtonContentFontFamilyProperty = DependencyProperty.RegisterAttached(
                                                                            "CustomButtonContentFontFamily", 
                                                                            typeof(System.Windows.Media.FontFamily),
                                                                            typeof(NumberKeyboardForPayment), 
                                                                            new PropertyMetadata(null,OnCustomButtonContentFontFamilyChanged));
        /// <summary>
        /// The default must be a double literal, because WPF checks the default against
        /// typeof(double) at registration and an int 16 would make it throw. Defaults raise no
        /// callback, so 16.0 is never pushed to the button; its font size changes only when this
        /// property is set.
        /// </summary>
        public static readonly DependencyProperty CustomButtonContentFontSizeProperty = DependencyProperty.RegisterAttached(
                                                                            "CustomButtonContentFontSize", 
                                                                            typeof(double),
                                                                            typeof(NumberKeyboardForPayment), 
                                                                            new PropertyMetadata(16.0,OnCustomButtonContentFontSizeChanged));
        /// <summary>
        /// A null command assigns nothing, so the custom button keeps its previous command.
        /// </summary>
        private static void OnCustomButtonCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboardForPayment)
            {
                NumberKeyboardForPayment numberKeyboard = (NumberKeyboardForPayment)d;
                if (numberKeyboard.btnCustomButton != null && numberKeyboard.CustomButtonCommand != null)
                    numberKeyboard.btnCustomButton.Command = numberKeyboard.CustomButtonCommand;
            }
        }
        /// <summary>
        /// Null or empty text is skipped, so the old content stays: changing the text from "Card"
        /// to "" leaves "Card" on the button.
        /// </summary>
        private static void OnCustomButtonContentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboardForPayment)
            {
                NumberKeyboardForPayment numberKeyboard = (NumberKeyboardForPayment)d;
                if (!string.IsNullOrEmpty(numberKeyboard.CustomButtonContent))
                    numberKeyboard.btnCustomButton.Content = numberKeyboard.CustomButtonContent;        
            }
        }
        /// <summary>
        /// Only sizes above zero are applied, so setting 0 or a negative value keeps the current
        /// font size.
        /// </summary>
        private static void OnCustomButtonContentFontSizeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboardForPayment)
            {
                NumberKeyboardForPayment numberKeyboard = (NumberKeyboardForPayment)d;
                if (numberKeyboard.btnCustomButton != null && numberKeyboard.CustomButtonContentFontSize > 0)
                    numberKeyboard.btnCustomButton.FontSize = numberKeyboard.CustomButtonContentFontSize;
            }
        }
        /// <summary>
        /// Null is skipped, so clearing the property keeps the last font family applied.
        /// </summary>
        private static void OnCustomButtonContentFontFamilyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboardForPayment)
            {
                NumberKeyboardForPayment numberKeyboard = (NumberKeyboardForPayment)d;
                if (numberKeyboard.btnCustomButton != null && numberKeyboard.CustomButtonContentFontFamily != null)
                    numberKeyboard.btnCustomButton.FontFamily = numberKeyboard.CustomButtonContentFontFamily;
            }
        }
        private static void OnNumberCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboardForPayment)
            {
                NumberKeyboardForPayment numberKeyboard = (NumberKeyboardForPayment)d;
                SetNumberCommandToButtons(numberKeyboard);
            }
        }
        /// <summary>
        /// Covers digits, dot and delete only; confirm, cancel and the custom button have their own
        /// properties. A null command assigns nothing, so the buttons keep their earlier command.
        /// One command instance serves all these buttons, so it can tell them apart only through
        /// the command parameter.
        /// </summary>
        private static void SetNumberCommandToButtons(NumberKeyboardForPayment numberKeyboard)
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
        /// <summary>
        /// A null ConfirmCommand leaves the confirm button's previous command in place.
        /// </summary>
        private static void OnConfirmCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboardForPayment)
            {
                NumberKeyboardForPayment numberKeyboard = (NumberKeyboardForPayment)d;
                if (numberKeyboard.btnSure != null && numberKeyboard.ConfirmCommand != null)
                    numberKeyboard.btnSure.Command = numberKeyboard.ConfirmCommand;
            }
        }
        /// <summary>
        /// Same rule for cancel: a null CancelCommand assigns nothing.
        /// </summary>
        private static void OnCancelCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboardForPayment)
            {
                NumberKeyboardForPayment numberKeyboard = (NumberKeyboardForPayment)d;
                if (numberKeyboard.btnCancel != null && numberKeyboard.CancelCommand != null)
                    numberKeyboard.btnCancel.Command = numberKeyboard.CancelCommand;
            }
        }
        /// <summary>
        /// Unlike the confirm style, this assigns even a null value, so clearing CustomButtonStyle
        /// also clears the custom button's Style.
        /// </summary>
        private static void OnCustomButtonStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboardForPayment)
            {
                NumberKeyboardForPayment numberKeyboard = (NumberKeyboardForPayment)d;
                if (numberKeyboard.btnCustomButton != null)
                    numberKeyboard.btnCustomButton.Style = numberKeyboard.CustomButtonStyle as Style;
            }
        }
        /// <summary>
        /// A null style is skipped, so clearing ConfirmButtonStyle keeps the last style on the
        /// confirm button.
        /// </summary>
        private static void OnConfirmButtonStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboardForPayment)
            {
                NumberKeyboardForPayment numberKeyboard = (NumberKeyboardForPayment)d;
                if (numberKeyboard.btnSure != null && numberKeyboard.ConfirmButtonStyle != null)
                    numberKeyboard.btnSure.Style = numberKeyboard.ConfirmButtonStyle as Style;
            }
        }

        /// <summary>
        /// Fills this type's KEYS; by now the static field initializers, including DEFUALT_COMMAND
        /// and the registrations, have already run.
        /// </summary>
        static NumberKeyboardForPayment()
        {
            InitKeyboardKeys();
        }

        public NumberKeyboardForPayment()
        {
            // Creates the buttons that the next call writes to.
            this.InitializeComponent();
            // Needed because defaults never reach the change callbacks; without it the number,
            // confirm and cancel buttons would not receive DEFUALT_COMMAND until a value is set.
            SetDefaultCommandToButtons();
        }
        private void SetDefaultCommandToButtons()
        {
            SetNumberCommandToButtons(this);
            if (this.btnSure != null && this.ConfirmCommand != null)
                this.btnSure.Command = this.ConfirmCommand;
            if (this.btnCancel != null && this.CancelCommand != null)
                this.btnCancel.Command = this.CancelCommand;
            // CustomButtonCommand holds its null default here unless InitializeComponent stored a
            // value, so this usually leaves the button unchanged.
            if (this.btnCustomButton != null&& this.CustomButtonCommand != null)
                this.btnCustomButton.Command = this.CustomButtonCommand;
        }
        public Style CustomButtonStyle
        {
            get
            {
                return this.GetValue(CustomButtonStyleProperty) as Style;
            }
            set
            {
                this.SetValue(CustomButtonStyleProperty, value);
            }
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
        public ICommand CancelCommand
        {
            get
            {
                return this.GetValue(CancelCommandProperty) as ICommand;
            }
            set
            {
                this.SetValue(CancelCommandProperty, value);
            }
        }
        public ICommand CustomButtonCommand
        {
            get
            {
                return this.GetValue(CustomButtonCommandProperty) as ICommand;
            }
            set
            {
                this.SetValue(CustomButtonCommandProperty, value);
            }
        }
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
        public string CustomButtonContent
        {
            get
            {
                return this.GetValue(CustomButtonContentProperty) as string;
            }
            set
            {
                this.SetValue(CustomButtonContentProperty, value);
            }
        }
        public System.Windows.Media.FontFamily CustomButtonContentFontFamily
        {
            get
            {
                return this.GetValue(CustomButtonContentFontFamilyProperty) as System.Windows.Media.FontFamily;
            }
            set
            {
                this.SetValue(CustomButtonContentFontFamilyProperty, value);
            }
        }
        /// <summary>
        /// The unboxing cast cannot meet null, since the property's type is double and its default
        /// is 16.0.
        /// </summary>
        public double CustomButtonContentFontSize
        {
            get
            {
                return (double)this.GetValue(CustomButtonContentFontSizeProperty);
            }
            set
            {
                this.SetValue(CustomButtonContentFontSizeProperty, value);
            }
        }
        
        /// <summary>
        /// The early return keeps a repeated call from passing existing keys to Dictionary.Add,
        /// which would throw.
        /// </summary>
        private static void InitKeyboardKeys()
        {
            if (KEYS.Count > 0)
            {
                return;
            }
            // D0 to D9 are consecutive Keys values, so ++key visits each digit key; a name such as
            // "D4" drops its leading "D" to give the symbol "4".
            for (System.Windows.Forms.Keys key = System.Windows.Forms.Keys.D0; key <= System.Windows.Forms.Keys.D9; ++key)
            {
                string symbol = key.ToString().Substring(1);
                KeyItemViewModel model = new KeyItemViewModel(key, symbol, false, true);
                KEYS.Add(symbol, model);
            }

            // Each entry below pairs a symbol with a Keys value: "Backspace" with Back, "Enter"
            // with Return, "Cancel" with Escape and "." with Decimal.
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

            // Only this keypad's table has a "Cancel" symbol, which maps to the Escape key.
            string symbolCancel = "Cancel";
            KeyItemViewModel modelBtnCancel = new KeyItemViewModel(
                System.Windows.Forms.Keys.Escape,
                symbolCancel, false, true);
            KEYS.Add(symbolCancel, modelBtnCancel);

            string symbolDot = ".";
            KeyItemViewModel modelBtnDot = new KeyItemViewModel(
                System.Windows.Forms.Keys.Decimal,
                symbolDot, false, true);
            KEYS.Add(symbolDot, modelBtnDot);
        }
    }
}
