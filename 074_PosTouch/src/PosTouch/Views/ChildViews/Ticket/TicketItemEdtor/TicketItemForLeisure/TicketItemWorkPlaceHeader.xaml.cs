/*
 * A user control for the leisure ticket item editor header that holds a pop-up number pad. The
 * digit buttons and btnDel share one ICommand, NumberCommand. Its default looks up the button's
 * string parameter in the static KEYS table and runs the matching KeyItemViewModel's
 * SendKeyCommand, while btnSure closes the popup. The static constructor fills KEYS once, the
 * instance constructor wires the buttons after InitializeComponent, and any later change to
 * NumberCommand rewires them. Focus on the discounted-amount box opens the pad unless the product
 * is disabled, and leaving the box closes it.
 */
using PeltaLin.Core;
using PosTouch.ViewModels.Keyboards;
using PosTouch.ViewModels.TicketViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Text.RegularExpressions;
using Keys = System.Windows.Forms.Keys;

namespace PosTouch.Views.ChildViews.Ticket.TicketItemEdtor.TicketItemForLeisure
{
    public partial class TicketItemWorkPlaceHeader : UserControl, IWPFView
    {
        public TicketItemWorkPlaceHeader()
        {
            InitializeComponent();

            // The buttons exist only after InitializeComponent, and the property-changed callback
            // does not fire for a default value, so the default command is applied here
            // explicitly.
            SetDefaultCommandToButtons();
        }

        static TicketItemWorkPlaceHeader()
        {
            // The static field initializers for KEYS and the default command run before this body,
            // so KEYS already exists when it is filled.
            InitKeyboardKeys();
        }

        #region IWPFView 成员

        public IPage CurrentPage
        {
            get;
            set;
        }

        public IViewLocator ViewLocator
        {
            get;
            set;
        }

        public void ViewBinding(object viewModel)
        {

            if (viewModel is ViewModels.TicketViewModels.TicketItemEditorViewModel)
            {
                var t = (ViewModels.TicketViewModels.TicketItemEditorViewModel)viewModel;
                this.DataContext = t;
                // PreviewTextInput tunnels, so this handler on the control sees text typed into
                // any child element.
                this.PreviewTextInput += TextBox_PreviewTextInput;
            }

            #endregion IWPFView 成员
        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The pattern matches any run of characters other than digits, "." and "-", and a
            // match marks the input handled. So "7" or "-" passes and "a" is rejected; the
            // position and count of signs and dots are not checked.
            Regex regex = new Regex("[^0-9.-]+"); //设置只输入数字
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Maps the text a key button passes ("0" to "9", "Backspace", "Enter", "Cancel" and ".")
        /// to the view model that sends that key.
        /// </summary>
        private static readonly Dictionary<string, KeyItemViewModel> KEYS = new Dictionary<string, KeyItemViewModel>();

        /// <summary>
        /// Static field initializers run in textual order, so this command exists before
        /// NumberCommandProperty uses it as its default value. A parameter with no entry in KEYS
        /// does nothing.
        /// </summary>
        private static readonly ICommand DEFUALT_COMMAND = new ActionCommand<string>(key =>
        {
            KeyItemViewModel keyItem;
            if (KEYS.TryGetValue(key, out keyItem) && keyItem != null)
            {
                ViewCommandExecutor.RunCommand(keyItem.SendKeyCommand, null);
            }
        }, true);

        /// <summary>
        /// Registered as an attached property but read through the instance wrapper below; each
        /// change of its value calls OnNumberCommandChanged.
        /// </summary>
        public static readonly DependencyProperty NumberCommandProperty = DependencyProperty.RegisterAttached(
            "NumberCommand", typeof(ICommand), typeof(TicketItemWorkPlaceHeader),
            new PropertyMetadata(DEFUALT_COMMAND, OnNumberCommandChanged));

        public ICommand NumberCommand
        {
            get { return this.GetValue(NumberCommandProperty) as ICommand; ; }
            set { this.SetValue(NumberCommandProperty, value); }
        }

        public ICommand SureCommand
        {
            get
            {
                // Each read builds a new command that closes the popup; it is read when the
                // buttons are wired.
                return new ActionCommand(obj =>
                {
                    this.popup.IsOpen = false;
                });
            }
        }

        private static void OnNumberCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TicketItemWorkPlaceHeader)
            {
                TicketItemWorkPlaceHeader numberKeyboard = (TicketItemWorkPlaceHeader)d;
                SetNumberCommandToButtons(numberKeyboard);
            }
        }

        /// <summary>
        /// Copies NumberCommand onto the ten digit buttons and btnDel, skipping any button that is
        /// not yet created or a null command. btnSure always gets SureCommand.
        /// </summary>
        private static void SetNumberCommandToButtons(TicketItemWorkPlaceHeader numberKeyboard)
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
            if (numberKeyboard.btnDel != null && numberKeyboard.NumberCommand != null) numberKeyboard.btnDel.Command = numberKeyboard.NumberCommand;
            if (numberKeyboard.btnSure != null) numberKeyboard.btnSure.Command = numberKeyboard.SureCommand;
        }

        private void SetDefaultCommandToButtons()
        {
            SetNumberCommandToButtons(this);
        }


        private static void InitKeyboardKeys()
        {
            // Prevents adding the same keys twice, which Dictionary.Add would reject with an
            // exception.
            if (KEYS.Count > 0)
                return;

            string keyText;
            KeyItemViewModel keyItem;

            for (Keys key = Keys.D0; key <= Keys.D9; key++)
            {
                // Keys.D0 to Keys.D9 are consecutive enum values named "D0" to "D9", so dropping
                // the first character leaves the digit; for example, Keys.D7 becomes "7".
                keyText = key.ToString().Substring(1);
                keyItem = new KeyItemViewModel(key, keyText, false, true);
                KEYS.Add(keyText, keyItem);
            }

            keyText = "Backspace";
            keyItem = new KeyItemViewModel(Keys.Back, keyText, false, true);
            KEYS.Add(keyText, keyItem);

            keyText = "Enter";
            keyItem = new KeyItemViewModel(Keys.Return, keyText, false, true);
            KEYS.Add(keyText, keyItem);

            keyText = "Cancel";
            keyItem = new KeyItemViewModel(Keys.Escape, keyText, false, true);
            KEYS.Add(keyText, keyItem);

            keyText = ".";
            // The dot maps to the numeric keypad's Decimal key.
            keyItem = new KeyItemViewModel(Keys.Decimal, keyText, false, true);
            KEYS.Add(keyText, keyItem);
        }

        private void discountedAmount_GotFocus(object sender, RoutedEventArgs e)
        {
            // A TicketItemEditorViewModel with IsDisableProduct set keeps the pad closed. Any
            // other DataContext, including null, opens it.
            if (this.DataContext is TicketItemEditorViewModel)
            {
                TicketItemEditorViewModel viewModel = this.DataContext as TicketItemEditorViewModel;
                if (!viewModel.IsDisableProduct)
                    this.popup.IsOpen = true;
            }
            else
                this.popup.IsOpen = true;

        }

        private void discountedAmount_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the box closes the pad whatever the view model state.
            this.popup.IsOpen = false;
        }
    }
}
