/*
 * Dialog for entering a whole number. OnLoaded shows the incoming Number, and the on-screen
 * keyboard's confirm command parses the text back into Number and closes the dialog with OK. The
 * text box accepts digit input only.
 */
using PeltaLin.Core;
using PeltaLin.UIKit.Controls;
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PeltaLin.CommonProductModule.Views
{
    /// <summary>
    /// NumberPage.xaml 的交互逻辑
    /// </summary>
    public partial class NumberPage : WindowPage
    {
        public NumberPage()
        {
            InitializeComponent();
            this.numericKeyboard.ConfirmCommand = new ActionCommand(() => {
                int num = 0;                
                // Text that fails to parse, such as an empty box or a value too large for int,
                // keeps the previous Number. The dialog still closes with OK.
                if(int.TryParse(this.txtNumber.Text.Trim(), out num))
                {
                    this.Number = num;                    
                }
                this.DialogResult = PeltaLin.UIKit.Controls.MessageBoxResult.OK;
                this.CloseWindow();
            });
        }
        protected override void OnLoaded()
        {
            this.txtNumber.Text = this.Number.ToString();
            base.OnLoaded();
        }

        public int Number
        {
            get;
            set;
        }

        private void TextBoxEx_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed text containing any character other than 0-9 is marked handled, so it never
            // reaches the box.
            Regex re = new Regex("[^0-9]+");
            e.Handled = re.IsMatch(e.Text);
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Every command routed to this binding is reported as unavailable and marked handled,
            // so it does not reach other bindings.
            e.CanExecute = false;
            e.Handled = true;
        }
    }
}
