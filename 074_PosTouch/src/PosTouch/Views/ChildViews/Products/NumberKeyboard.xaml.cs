/*
 * Provides a touch numeric keypad. The digit, dot and delete buttons share one command, and the
 * confirm button has another; both are exposed as dependency properties. Unless a host supplies
 * its own, each property defaults to a shared command. That command looks up its string parameter
 * in a static table of key view models, built once in the static constructor, and runs that key's
 * SendKeyCommand. The constructor pushes the current commands onto the buttons after
 * InitializeComponent, and the change callbacks push them again whenever a host assigns a new
 * command.
 */
using PeltaLin.Core;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using PosTouch.ViewModels.Keyboards;

namespace PosTouch.Views.ChildViews.Products
{
    using System;
    using System.Windows.Controls;

    /// <summary>
    /// NumberKeyboard.xaml 的交互逻辑
    /// </summary>
    public partial class NumberKeyboard
    {
        /// <summary>
        /// Maps a key name to its view model and is shared by every keypad instance. Once
        /// InitKeyboardKeys has run, the names it holds are "0" to "9", "Backspace", "Enter", "Tab"
        /// and ".".
        /// </summary>
        private static readonly Dictionary<string, KeyItemViewModel> KEYS = new Dictionary<string, KeyItemViewModel>();

        /// <summary>
        /// Default for both command properties. A parameter that is not in KEYS, or that maps to
        /// null, does nothing. A known one, such as "7", runs through ViewCommandExecutor the
        /// SendKeyCommand of the view model built from Keys.D7.
        /// </summary>
        private static readonly ICommand DEFUALT_COMMAND = new ActionCommand<string>(key =>
        {
            KeyItemViewModel keyItemViewModel;
            if (KEYS.TryGetValue(key, out keyItemViewModel) && keyItemViewModel != null)
            {
                ViewCommandExecutor.RunCommand(keyItemViewModel.SendKeyCommand);
            }
        });

        /// <summary>
        /// Registered as an attached property but read and written through the instance wrapper
        /// below. Its default is DEFUALT_COMMAND, and WPF does not raise the change callback for a
        /// default value, so the constructor has to put that default onto the buttons itself.
        /// </summary>
        public static readonly DependencyProperty ConfirmCommandProperty = DependencyProperty.RegisterAttached(
            "ConfirmCommand", typeof(ICommand), typeof(NumberKeyboard), new PropertyMetadata(DEFUALT_COMMAND, OnConfirmCommandChanged));
        /// <summary>
        /// Copies a newly assigned confirm command onto btnSure. When the new value is null, or
        /// btnSure does not exist yet, the button keeps whatever command it already had.
        /// </summary>
        private static void OnConfirmCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboard)
            {
                var NumberKeyboardForTicketItemDetail = (NumberKeyboard)d;
                if ((NumberKeyboardForTicketItemDetail.btnSure != null) && (NumberKeyboardForTicketItemDetail.ConfirmCommand != null))
                    NumberKeyboardForTicketItemDetail.btnSure.Command = NumberKeyboardForTicketItemDetail.ConfirmCommand;
            }
        }

        public static readonly DependencyProperty NumberCommandProperty = DependencyProperty.RegisterAttached(
            "NumberCommand", typeof(ICommand), typeof(NumberKeyboard), new PropertyMetadata(DEFUALT_COMMAND, OnNumberCommandChanged));
        private static void OnNumberCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboard)
            {
                var NumberKeyboardForTicketItemDetail = (NumberKeyboard)d;
                SetNumberCommandToButtons(NumberKeyboardForTicketItemDetail);
            }
        }
        /// <summary>
        /// Assigns NumberCommand to btn0 through btn9, btnDot and btnDel, skipping any button field
        /// that is null. A null NumberCommand leaves every button unchanged rather than clearing
        /// its command.
        /// </summary>
        private static void SetNumberCommandToButtons(NumberKeyboard NumberKeyboardForTicketItemDetail)
        {
            if ((NumberKeyboardForTicketItemDetail.btn0 != null) && (NumberKeyboardForTicketItemDetail.NumberCommand != null))
                NumberKeyboardForTicketItemDetail.btn0.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            if ((NumberKeyboardForTicketItemDetail.btn1 != null) && (NumberKeyboardForTicketItemDetail.NumberCommand != null))
                NumberKeyboardForTicketItemDetail.btn1.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            if ((NumberKeyboardForTicketItemDetail.btn2 != null) && (NumberKeyboardForTicketItemDetail.NumberCommand != null))
                NumberKeyboardForTicketItemDetail.btn2.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            if ((NumberKeyboardForTicketItemDetail.btn3 != null) && (NumberKeyboardForTicketItemDetail.NumberCommand != null))
                NumberKeyboardForTicketItemDetail.btn3.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            if ((NumberKeyboardForTicketItemDetail.btn4 != null) && (NumberKeyboardForTicketItemDetail.NumberCommand != null))
                NumberKeyboardForTicketItemDetail.btn4.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            if ((NumberKeyboardForTicketItemDetail.btn5 != null) && (NumberKeyboardForTicketItemDetail.NumberCommand != null))
                NumberKeyboardForTicketItemDetail.btn5.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            if ((NumberKeyboardForTicketItemDetail.btn6 != null) && (NumberKeyboardForTicketItemDetail.NumberCommand != null))
                NumberKeyboardForTicketItemDetail.btn6.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            if ((NumberKeyboardForTicketItemDetail.btn7 != null) && (NumberKeyboardForTicketItemDetail.NumberCommand != null))
                NumberKeyboardForTicketItemDetail.btn7.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            if ((NumberKeyboardForTicketItemDetail.btn8 != null) && (NumberKeyboardForTicketItemDetail.NumberCommand != null))
                NumberKeyboardForTicketItemDetail.btn8.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            if ((NumberKeyboardForTicketItemDetail.btn9 != null) && (NumberKeyboardForTicketItemDetail.NumberCommand != null))
                NumberKeyboardForTicketItemDetail.btn9.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            if ((NumberKeyboardForTicketItemDetail.btn0 != null) && (NumberKeyboardForTicketItemDetail.NumberCommand != null))
                NumberKeyboardForTicketItemDetail.btn0.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            if ((NumberKeyboardForTicketItemDetail.btnDot != null) && (NumberKeyboardForTicketItemDetail.NumberCommand != null))
                NumberKeyboardForTicketItemDetail.btnDot.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            if ((NumberKeyboardForTicketItemDetail.btnDel != null) && (NumberKeyboardForTicketItemDetail.NumberCommand != null))
                NumberKeyboardForTicketItemDetail.btnDel.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
        }

        /// <summary>
        /// Fills the shared KEYS table once, before any instance is created.
        /// </summary>
        static NumberKeyboard()
        {
            InitKeyboardKeys();
        }

        public NumberKeyboard()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent so the button fields exist. It applies the current
            // command values, including the defaults, for which no change callback fires.
            this.SetDefaultCommandToButtons();
        }

        private void SetDefaultCommandToButtons()
        {
            SetNumberCommandToButtons(this);
            if (this.btnSure != null && this.ConfirmCommand != null) this.btnSure.Command = this.ConfirmCommand; 
        }

        /// <summary>
        /// Returns DEFUALT_COMMAND until a host sets another value. Setting it goes through
        /// ConfirmCommandProperty, so OnConfirmCommandChanged updates btnSure.
        /// </summary>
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

        private static void InitKeyboardKeys()
        {
            // Guards against filling the table twice, which would throw on the duplicate keys
            // passed to Dictionary.Add.
            if (KEYS.Count > 0) { return; }
            // Relies on Keys.D0 to Keys.D9 being consecutive enum values. Dropping the first
            // character of the enum name gives the lookup key, for example Keys.D7 -> "D7" -> "7".
            for (var key = System.Windows.Forms.Keys.D0; key <= System.Windows.Forms.Keys.D9; key++)
            {
                var name = key.ToString().Substring(1);
                var keyItemViewModel = new KeyItemViewModel(key, name, false, true);
                KEYS.Add(name, keyItemViewModel); 
            }

            {
                string name = "Backspace";
                var keyItemViewModel = new KeyItemViewModel(System.Windows.Forms.Keys.Back, name, false, true);
                KEYS.Add(name, keyItemViewModel);
            }
            {
                string name = "Enter";
                var keyItemViewModel = new KeyItemViewModel(System.Windows.Forms.Keys.Return, name, false, true);
                KEYS.Add(name, keyItemViewModel);
            }
            {
                string name = "Tab";
                var keyItemViewModel = new KeyItemViewModel(System.Windows.Forms.Keys.Tab, name, false, true);
                KEYS.Add(name, keyItemViewModel);
            }
            {
                // The dot key is stored under "." and sends Keys.Decimal, the numeric-pad decimal
                // key.
                string name = ".";
                var keyItemViewModel = new KeyItemViewModel(System.Windows.Forms.Keys.Decimal, name, false, true);
                KEYS.Add(name, keyItemViewModel);
            }
        }
    }
}
