/*
 * Shows masked password entry as a row of dots and passes the typed password to a
 * CheckPasswordViewModel when Enter is pressed. SetPageData must be called before Enter is
 * pressed, because the enter handler reads the stored model without a null check. Loading clears
 * earlier input and attaches a behavior that takes keyboard focus, and unloading removes the box's
 * behaviors. The dots follow the text length on every change, and Enter either closes the window
 * or clears the box for another attempt.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using PeltaLin.UIKit;
using PeltaLin.UIKit.Behaviors;
using PeltaLin.UIKit.Controls;

namespace PeltaLin.PaymentModule.Views
{
    public partial class WaitingCustomerInputPasswordView : UserControlEx
    {
        private CheckPasswordViewModel _checkPasswordViewModel;
        /// <summary>
        /// Initializes a new instance of the <see cref="WaitingCustomerInputPasswordView"/> class.
        /// </summary>
        public WaitingCustomerInputPasswordView()
        {
            this.InitializeComponent();
        }

        public void SetPageData(CheckPasswordViewModel checkPasswordViewModel)
        {
            _checkPasswordViewModel = checkPasswordViewModel;
            this.DataContext = _checkPasswordViewModel;
        }

        /// <summary>
        /// Handles the Loaded event of the BasePage control.
        /// </summary>
        protected override void OnLoaded()
        {
            base.OnLoaded();
            PasswordTextBox.Clear();
            PasswordTextBox.AddBehavior(new AutoGetKeyboardFocusBehavior());
        }

        /// <summary>
        /// Handles the Unloaded event of the BasePage control.
        /// </summary>
        protected override void OnUnloaded()
        {
            PasswordTextBox.ClearBehaviors();
        }

        private void PasswordTextChanged(object sender, TextChangedEventArgs e)
        {
            var tbh = sender as TextBox;

            if (tbh != null)
            {
                // Null or empty text counts as zero, which collapses every dot in the loop below.
                var count = string.IsNullOrEmpty(tbh.Text) ? 0 : tbh.Text.Length;

                //dot count less than text count
                if (DotContainer.Children.Count < count)
                {
                    for (int i = 0; i < count - DotContainer.Children.Count; i++)
                    {
                        DotContainer.Children.Add(new System.Windows.Shapes.Ellipse());
                    }
                }

                // Dots are never removed; line is the one-based position of each ellipse, so with
                // four dots and a count of two, the first two show and the last two are collapsed.
                var line = 1;
                foreach (var dot in DotContainer.Children.OfType<System.Windows.Shapes.Ellipse>())
                {
                    if (line <= count)
                    {
                        dot.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        dot.Visibility = Visibility.Collapsed;
                    }
                    line++;
                }
            }
        }

        private void PasswordTextBoxPressEnter(object sender, EventArgs e)
        {
            // Enter does nothing while the model does not allow checking.
            if (this._checkPasswordViewModel.AllowCheckPassword)
            {
                this._checkPasswordViewModel.CheckPasswordCommand.Execute(null);
                if (!string.IsNullOrEmpty(this._checkPasswordViewModel.ErrorInfo))
                {
                    this.ShowToast(this._checkPasswordViewModel.ErrorInfo);
                }

                if (this._checkPasswordViewModel.IsCorrect)
                {
                    CloseWindow();
                }
                else
                {
                    // After a wrong password the window closes once the model stops allowing
                    // checks; otherwise clearing the text resets the dots through
                    // PasswordTextChanged and lets the user try again.
                    if (!this._checkPasswordViewModel.AllowCheckPassword)
                    {
                        CloseWindow();
                    }
                    else
                    {
                        this.PasswordTextBox.Text = "";
                    }

                }
            }
        }

        private void ShowToast(string msg)
        {
            // Empty messages are skipped, and the null-conditional call shows nothing when there
            // is no Toast; messages stay visible for three seconds.
            if (string.IsNullOrEmpty(msg))
            {
                return;
            }
            Toast?.Show(msg, TimeSpan.FromSeconds(3), "Theme.ToastPresenter.IconTextStyle1");
        }
    }
}
