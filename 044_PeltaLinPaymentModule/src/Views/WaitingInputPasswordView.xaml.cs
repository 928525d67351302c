/*
 * Password-entry control that shows one dot per typed character and passes the entry to a
 * CheckPasswordViewModel when Enter is pressed. SetPageData supplies that model and has to run
 * before Enter, since the handler reads it without a check. On load the box is cleared and given
 * an auto-focus behavior, which unload removes again. After a check the control closes its window
 * if the password is correct or further checks are no longer allowed; otherwise it clears the box
 * for another try.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Behaviors;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    public partial class WaitingInputPasswordView : UserControlEx
    {
        private CheckPasswordViewModel _checkPasswordViewModel;

        /// <summary>
        /// Registered with an empty-string default, so InputHint reads as empty until it is set.
        /// </summary>
        public static readonly DependencyProperty InputHintProperty = DependencyProperty.Register(
            "InputHint", typeof(string), typeof(WaitingInputPasswordView), new PropertyMetadata(string.Empty)
        );

        public WaitingInputPasswordView()
        {
            InitializeComponent();
        }

        public string InputHint
        {
            get { return (string)GetValue(InputHintProperty); }
            set { SetValue(InputHintProperty, value); }
        }

        public void SetPageData(CheckPasswordViewModel checkPasswordViewModel)
        {
            this._checkPasswordViewModel = checkPasswordViewModel;
            DataContext = _checkPasswordViewModel;
        }

        protected override void OnLoaded()
        {
            base.OnLoaded();
            this.PasswordTextBox.Clear();
            this.PasswordTextBox.AddBehavior(new AutoGetKeyboardFocusBehavior());
        }

        protected override void OnUnloaded()
        {
            PasswordTextBox.ClearBehaviors();
        }

        private void PasswordTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            var textBox = sender as TextBox;
            if (textBox != null)
            {
                // Example: three characters with one dot present adds two Ellipses. Deleting back
                // to one character then collapses the second and third dots instead of removing
                // them, and they are reused on later keystrokes.
                int count = string.IsNullOrEmpty(textBox.Text) ? 0 : textBox.Text.Length;
                if (DotContainer.Children.Count < count)
                {
                    int missing = count - DotContainer.Children.Count;
                    for (int i = 0; i < missing; i++)
                    {
                        DotContainer.Children.Add(new Ellipse());
                    }
                }
                int num2 = 1;
                foreach (var ellipse in DotContainer.Children.OfType<Ellipse>())
                {
                    if (num2 <= count)
                    {
                        ellipse.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        ellipse.Visibility = Visibility.Collapsed;
                    }
                    num2++;
                }
            }
        }

        private void PasswordTextBoxPressEnter(object sender, EventArgs e)
        {
            // Enter is ignored while checking is not allowed.
            if (_checkPasswordViewModel.AllowCheckPassword)
            {
                _checkPasswordViewModel.CheckPasswordCommand.Execute(null);
                if (!string.IsNullOrEmpty(_checkPasswordViewModel.ErrorInfo))
                {
                    ShowToast(_checkPasswordViewModel.ErrorInfo);
                }
                if (_checkPasswordViewModel.IsCorrect)
                {
                    CloseWindow();
                }
                else if (!_checkPasswordViewModel.AllowCheckPassword)
                {
                    CloseWindow();
                }
                else
                {
                    // Clearing the text also fires PasswordTextChanged, which collapses every dot.
                    PasswordTextBox.Text = "";
                }
            }
        }

        private void ShowToast(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            // Shown for three seconds with the named toast style; if Toast is null, nothing is
            // shown.
            Toast?.Show(msg, TimeSpan.FromSeconds(3), "Theme.ToastPresenter.IconTextStyle1");
        }
    }
}
