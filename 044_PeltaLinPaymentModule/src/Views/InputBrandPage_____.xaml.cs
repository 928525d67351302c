/*
 * Text-entry page that sets a custom brand on a BrandViewModel. The on-screen keyboard's confirm
 * command, and Enter in the input box, both run ConfirmHandler. The keyboard's cancel command
 * closes the page.
 */
using PeltaLin.UIKit.Commands;
using PeltaLin.UIKit.Controls;
using System;
using System.Windows;
using System.Windows.Controls;


namespace PeltaLin.PaymentModule.Views
{
    /// <summary>
    /// InputBrandPage.xaml 的交互逻辑
    /// </summary>
    public partial class InputBrandPage : WindowPage
    {
        public InputBrandPage()
        {
            InitializeComponent();

            KeyboardCtrl.CancelCommand = new CloseWindowCommand(this);
            KeyboardCtrl.ConfirmCommand = new RelayCommand(ConfirmHandler);
        }

        public void SetPageData(BrandViewModel brandViewModel)
        {
            this.DataContext = brandViewModel;
        }

        /// <summary>
        /// Does nothing, and leaves the window open, unless the DataContext is a BrandViewModel.
        /// Otherwise it closes the window, and applies the text through SetCustomBrandCommand only
        /// when the text is non-empty.
        /// </summary>
        private void ConfirmHandler()
        {
            var brandViewModel = this.DataContext as BrandViewModel;
            if (brandViewModel != null)
            {
                if (!string.IsNullOrEmpty(InputBox.Text))
                {
                    brandViewModel.SetCustomBrandCommand.Execute(InputBox.Text);
                }

                this.CloseWindow();
            }
        }

        private void InputBoxPressEnter(object sender, EventArgs e)
        {
            ConfirmHandler();
        }
    }
}
