/*
 * Provides an on-screen numeric keypad where the digit, dot, delete and tab buttons share one
 * command and the confirm and custom buttons each get their own command and style. A static table,
 * built once by the static constructor, maps key strings such as "7" or "Backspace" to key view
 * models. The default command looks up its string parameter in that table and runs the matching
 * send-key command. Five dependency properties hold the commands and styles: their change
 * callbacks copy new values onto the named buttons, and the constructor copies the initial values
 * once the buttons exist. Commands are copied only when non-null, so clearing a command property
 * leaves the button's previous command in place.
 */
namespace PosTouch.Views.ChildViews.Keyboards
{
    using PeltaLin.Core;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;
    using PosTouch.ViewModels.Keyboards;
    using Keys = System.Windows.Forms.Keys;
    using System;

    public partial class NumberKeyboardForTicketItemDetail : UserControl
    {
        /// <summary>
        /// Shared by every instance and filled only by InitKeyboardKeys. Its keys are the strings
        /// the default command receives as its parameter: "0" to "9", "Backspace", "Enter", "Tab"
        /// and ".".
        /// </summary>
        private static readonly Dictionary<string, KeyItemViewModel> KEYS = new Dictionary<string, KeyItemViewModel>();
        /// <summary>
        /// Default value of both ConfirmCommand and NumberCommand, so a keyboard with neither set
        /// still sends keys. For example, a button whose parameter is "5" finds the entry built
        /// from Keys.D5 and runs its SendKeyCommand.
        /// </summary>
        private static readonly ICommand DEFUALT_COMMAND = new ActionCommand<string>(key =>
        {
            KeyItemViewModel keyItem = null;
            // On a miss TryGetValue leaves keyItem null, so a parameter string that is not in KEYS
            // falls through and nothing runs.
            if (KEYS.TryGetValue(key, out keyItem)
                && null != keyItem)
            {
                ViewCommandExecutor.RunCommand(keyItem.SendKeyCommand);
            }
        });

        #region dp

        /// <summary>
        /// Registered as attached properties but read and written through the instance wrappers
        /// below. The style properties default to null, and their callbacks push each new value
        /// onto the matching button.
        /// </summary>
        public static readonly DependencyProperty CustomButtonStyleProperty = DependencyProperty.RegisterAttached(
            "CustomButtonStyle",
            typeof(Style),
            typeof(NumberKeyboardForTicketItemDetail),
            new PropertyMetadata(null, OnCustomButtonStyleChanged));

        public static readonly DependencyProperty ConfirmButtonStyleProperty = DependencyProperty.RegisterAttached(
            "ConfirmButtonStyle",
            typeof(Style),
            typeof(NumberKeyboardForTicketItemDetail),
            new PropertyMetadata(null, OnConfirmButtonStyleChanged));

        /// <summary>
        /// Because this default is DEFUALT_COMMAND and not null, no change callback fires for it.
        /// The constructor applies it through SetDefaultCommandToButtons instead.
        /// </summary>
        public static readonly DependencyProperty ConfirmCommandProperty = DependencyProperty.RegisterAttached(
            "ConfirmCommand",
            typeof(ICommand),
            typeof(NumberKeyboardForTicketItemDetail),
            new PropertyMetadata(DEFUALT_COMMAND, OnConfirmCommandChanged));

        public static readonly DependencyProperty NumberCommandProperty = DependencyProperty.RegisterAttached(
            "NumberCommand",
            typeof(ICommand),
            typeof(NumberKeyboardForTicketItemDetail),
            new PropertyMetadata(DEFUALT_COMMAND, OnNumberCommandChanged));

        /// <summary>
        /// Defaults to null, so the custom button keeps its existing command until a non-null
        /// command is set.
        /// </summary>
        public static readonly DependencyProperty CustomButtonCommandProperty = DependencyProperty.RegisterAttached(
            "CustomButtonCommand",
            typeof(ICommand),
            typeof(NumberKeyboardForTicketItemDetail),
            new PropertyMetadata(null, OnCustomButtonCommandChanged));

        #endregion dp
        public NumberKeyboardForTicketItemDetail()
        {
            // Must run before SetDefaultCommandToButtons, because the named buttons are created
            // here. Before this call they are null, and the null checks would skip every
            // assignment.
            InitializeComponent();
            // Applies the values present at construction, which are the defaults. Values set later
            // by markup or bindings reach the buttons through the change callbacks.
            SetDefaultCommandToButtons();
        }

        private void SetDefaultCommandToButtons()
        {
            SetNumberCommandToButtons(this);
            if (null != btnSure
                && null != ConfirmCommand)
            {
                btnSure.Command = ConfirmCommand;
            }
            if (null != btnCustomButton
                && null != CustomButtonCommand)
            {
                btnCustomButton.Command = CustomButtonCommand;
            }
        }

        public Style CustomButtonStyle
        {
            get { return GetValue(CustomButtonStyleProperty) as Style; }
            set { SetValue(CustomButtonStyleProperty, value); }
        }

        public Style ConfirmButtonStyle
        {
            get { return GetValue(ConfirmButtonStyleProperty) as Style; }
            set { SetValue(ConfirmButtonStyleProperty, value); }
        }

        public ICommand ConfirmCommand
        {
            get { return GetValue(ConfirmCommandProperty) as ICommand; }
            set { SetValue(ConfirmCommandProperty, value); }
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

        /// <summary>
        /// Runs on each change of CustomButtonCommand. A null new value is ignored, so the button
        /// keeps its last command.
        /// </summary>
        private static void OnCustomButtonCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboardForTicketItemDetail)
            {
                NumberKeyboardForTicketItemDetail key = (NumberKeyboardForTicketItemDetail)d;
                if (null != key.btnCustomButton
                    && null != key.CustomButtonCommand)
                {
                    key.btnCustomButton.Command = key.CustomButtonCommand;
                }
            }
        }

        /// <summary>
        /// Re-applies the new NumberCommand to all number-pad buttons at once through
        /// SetNumberCommandToButtons.
        /// </summary>
        private static void OnNumberCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboardForTicketItemDetail)
            {
                NumberKeyboardForTicketItemDetail key = (NumberKeyboardForTicketItemDetail)d;
                SetNumberCommandToButtons(key);
            }
        }

        /// <summary>
        /// Gives btn0 to btn9, btnDot, btnDel and btnTab the current NumberCommand and skips any
        /// button not yet created. With a null command every button keeps its previous one. The
        /// parameter has the class's name, so each member access inside goes through that instance
        /// and not through static members.
        /// </summary>
        private static void SetNumberCommandToButtons(NumberKeyboardForTicketItemDetail NumberKeyboardForTicketItemDetail)
        {
            if (null != NumberKeyboardForTicketItemDetail.btn0
                && null != NumberKeyboardForTicketItemDetail.NumberCommand)
            {
                NumberKeyboardForTicketItemDetail.btn0.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            }
            if (null != NumberKeyboardForTicketItemDetail.btn1
                && null != NumberKeyboardForTicketItemDetail.NumberCommand)
            {
                NumberKeyboardForTicketItemDetail.btn1.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            }
            if (null != NumberKeyboardForTicketItemDetail.btn2
                && null != NumberKeyboardForTicketItemDetail.NumberCommand)
            {
                NumberKeyboardForTicketItemDetail.btn2.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            }
            if (null != NumberKeyboardForTicketItemDetail.btn3
                && null != NumberKeyboardForTicketItemDetail.NumberCommand)
            {
                NumberKeyboardForTicketItemDetail.btn3.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            }
            if (null != NumberKeyboardForTicketItemDetail.btn4
                && null != NumberKeyboardForTicketItemDetail.NumberCommand)
            {
                NumberKeyboardForTicketItemDetail.btn4.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            }
            if (null != NumberKeyboardForTicketItemDetail.btn5
                && null != NumberKeyboardForTicketItemDetail.NumberCommand)
            {
                NumberKeyboardForTicketItemDetail.btn5.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            }
            if (null != NumberKeyboardForTicketItemDetail.btn6
                && null != NumberKeyboardForTicketItemDetail.NumberCommand)
            {
                NumberKeyboardForTicketItemDetail.btn6.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            }
            if (null != NumberKeyboardForTicketItemDetail.btn7
                && null != NumberKeyboardForTicketItemDetail.NumberCommand)
            {
                NumberKeyboardForTicketItemDetail.btn7.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            }
            if (null != NumberKeyboardForTicketItemDetail.btn8
                && null != NumberKeyboardForTicketItemDetail.NumberCommand)
            {
                NumberKeyboardForTicketItemDetail.btn8.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            }
            if (null != NumberKeyboardForTicketItemDetail.btn9
                && null != NumberKeyboardForTicketItemDetail.NumberCommand)
            {
                NumberKeyboardForTicketItemDetail.btn9.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            }
            if (null != NumberKeyboardForTicketItemDetail.btn0
                && null != NumberKeyboardForTicketItemDetail.NumberCommand)
            {
                NumberKeyboardForTicketItemDetail.btn0.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            }
            if (null != NumberKeyboardForTicketItemDetail.btnDot
                && null != NumberKeyboardForTicketItemDetail.NumberCommand)
            {
                NumberKeyboardForTicketItemDetail.btnDot.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            }
            if (null != NumberKeyboardForTicketItemDetail.btnDel
                && null != NumberKeyboardForTicketItemDetail.NumberCommand)
            {
                NumberKeyboardForTicketItemDetail.btnDel.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            }
            if (null != NumberKeyboardForTicketItemDetail.btnTab
                && null != NumberKeyboardForTicketItemDetail.NumberCommand)
            {
                NumberKeyboardForTicketItemDetail.btnTab.Command = NumberKeyboardForTicketItemDetail.NumberCommand;
            }
        }

        /// <summary>
        /// Follows the same rule as the custom-button callback: only a non-null ConfirmCommand
        /// replaces the command on btnSure.
        /// </summary>
        private static void OnConfirmCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboardForTicketItemDetail)
            {
                NumberKeyboardForTicketItemDetail key = (NumberKeyboardForTicketItemDetail)d;
                if (null != key.btnSure
                    && null != key.ConfirmCommand)
                {
                    key.btnSure.Command = key.ConfirmCommand;
                }
            }
        }

        /// <summary>
        /// Unlike the confirm style, a null value is assigned as well, so clearing
        /// CustomButtonStyle also clears the style set on btnCustomButton.
        /// </summary>
        private static void OnCustomButtonStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboardForTicketItemDetail)
            {
                NumberKeyboardForTicketItemDetail key = (NumberKeyboardForTicketItemDetail)d;
                if (null != key.btnCustomButton)
                {
                    key.btnCustomButton.Style = key.CustomButtonStyle;
                }
            }
        }

        /// <summary>
        /// A null ConfirmButtonStyle is ignored, so btnSure keeps the last non-null style it was
        /// given.
        /// </summary>
        private static void OnConfirmButtonStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is NumberKeyboardForTicketItemDetail)
            {
                NumberKeyboardForTicketItemDetail key = (NumberKeyboardForTicketItemDetail)d;
                if (null != key.btnSure
                    && null != key.ConfirmButtonStyle)
                {
                    key.btnSure.Style = key.ConfirmButtonStyle;
                }
            }
        }

        /// <summary>
        /// 键盘上键位的CommandParameter，从键盘键位常量获得对应的对象
        /// </summary>
        private static void InitKeyboardKeys()
        {
            // Makes repeated calls no-ops. Without this guard, Dictionary.Add would throw on the
            // first duplicate key, "0".
            if (KEYS.Count > 0)
            {
                return;
            }
            string key;
            KeyItemViewModel val;
            //make all number buttons
            for (var i = Keys.D0; i <= Keys.D9; i++)
            {
                // Keys.D0 to Keys.D9 are consecutive enum values, so the loop visits exactly ten
                // digits. Dropping the leading "D" from a name such as "D7" gives the key "7".
                key = i.ToString().Substring(1);
                val = new KeyItemViewModel(i, key, false, true);
                KEYS.Add(key, val);
            }
            //make Backspace button
            key = "Backspace";
            // Named keys use their word as the dictionary key and map to the matching Keys value:
            // "Backspace" to Keys.Back, "Enter" to Keys.Return and "Tab" to Keys.Tab.
            val = new KeyItemViewModel(Keys.Back, key, false, true);
            KEYS.Add(key, val);
            //make Enter button
            key = "Enter";
            val = new KeyItemViewModel(Keys.Return, key, false, true);
            KEYS.Add(key, val);
            //make Tab button
            key = "Tab";
            val = new KeyItemViewModel(Keys.Tab, key, false, true);
            KEYS.Add(key, val);
            //make Dot button
            key = ".";
            // The dot maps to Keys.Decimal, the numeric-pad decimal key, rather than the
            // main-keyboard period.
            val = new KeyItemViewModel(Keys.Decimal, key, false, true);
            KEYS.Add(key, val);
        }

        /// <summary>
        /// Static field initializers run before this body, so KEYS already exists when
        /// InitKeyboardKeys fills it. DEFUALT_COMMAND only reads KEYS when it executes, so the
        /// table is complete before any instance can trigger it.
        /// </summary>
        static NumberKeyboardForTicketItemDetail()
        {
            InitKeyboardKeys();
        }
    }
}
