/*
 * Builds the customer authentication page's content from two view model flags: password, SMS
 * verification code, or both. SetPageData rejects null, sets the view model as DataContext, then
 * rebuilds RootContainer. With both flags it shows one tab per method, with one flag only that
 * method's view, and with neither flag the container is left empty. Each child view receives its
 * own sub-view-model from the parent.
 */
namespace PeltaLin.PaymentModule.Views
{
    using PeltaLin.PaymentModule;
    using PeltaLin.UIKit.Controls;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// CustomerAuthenticationPage.xaml 的交互逻辑
    /// </summary>
    public partial class CustomerAuthenticationPage : WindowPage
    {
        public CustomerAuthenticationPage()
        {
            InitializeComponent();
        }

        public void SetPageData(CustomerAuthenticationViewModel customerAuthenticationViewModel)
        {
            // A null argument is rejected before DataContext is touched, so the page keeps its
            // previous content.
            if (customerAuthenticationViewModel == null)
            {
                throw new System.ArgumentNullException(nameof(customerAuthenticationViewModel));
            }

            this.DataContext = customerAuthenticationViewModel;
            UpdateUI(customerAuthenticationViewModel);
        }

        private void UpdateUI(CustomerAuthenticationViewModel customerAuthenticationViewModel)
        {
            // Cleared first so that a repeated SetPageData call replaces the views instead of
            // stacking them.
            this.RootContainer.Children.Clear();
            if (customerAuthenticationViewModel.IsPasswordRequired && customerAuthenticationViewModel.IsSmsValidateCodeRequired)//需要密码和短信验证码
            {
                this.Style = Application.Current.TryFindResource("Theme.PageEx.Style3") as Style;
                // Title is cleared only in the two-method layout; the single-method branches leave
                // Title as it was.
                this.Title = string.Empty;
                TabControl tabControl = new TabControl();
                tabControl.Background = null;
                tabControl.SetValue(TabControlOptions.TabBarBackgroundProperty, null);
                // The negative top margins here and on the password view go together with the
                // Style3 page style and the Style5 tab style, which TryFindResource resolves to
                // null if the resource is missing.
                tabControl.Margin = new Thickness(0, -32, 0, 0);
                tabControl.Style = Application.Current.TryFindResource("Theme.TabControl.Style5") as Style;

                var passwordView = new WaitingInputPasswordView();
                passwordView.InputHint = "等待会员输入密码".Localize();
                passwordView.Margin = new Thickness(0, -24, 0, 0);
                passwordView.SetPageData(customerAuthenticationViewModel.AuthenticationByPasswordViewModel);

                var smsValidationCodeView = new WaittingCustomerInputVerificationCodeView();
                smsValidationCodeView.SetPageData(customerAuthenticationViewModel.AuthenticationBySMSVerificationCodeViewModel);

                TabItem passwordTabItem = new TabItem();
                passwordTabItem.Header = "密码".Localize();
                passwordTabItem.Content = passwordView;
                TabItem smsValidationCodeTabItem = new TabItem();
                smsValidationCodeTabItem.Header = "验证码".Localize();
                smsValidationCodeTabItem.Content = smsValidationCodeView;

                // Password is added before the verification code, so it is the first tab.
                tabControl.Items.Add(passwordTabItem);
                tabControl.Items.Add(smsValidationCodeTabItem);
                this.RootContainer.Children.Add(tabControl);
            }
            else if (customerAuthenticationViewModel.IsPasswordRequired)//Only password is selected.
            {
                // Both single-method branches use Style1, unlike the Style3 of the combined
                // layout.
                this.Style = Application.Current.TryFindResource("Theme.PageEx.Style1") as Style;
                var passwordView = new WaitingInputPasswordView();
                passwordView.InputHint = "等待会员输入密码".Localize();
                passwordView.SetPageData(customerAuthenticationViewModel.AuthenticationByPasswordViewModel);
                this.RootContainer.Children.Add(passwordView);
            }
            else if (customerAuthenticationViewModel.IsSmsValidateCodeRequired)//Only sms validation code is selected.
            {
                this.Style = Application.Current.TryFindResource("Theme.PageEx.Style1") as Style;
                var smsValidationCodeView = new WaittingCustomerInputVerificationCodeView();
                smsValidationCodeView.SetPageData(customerAuthenticationViewModel.AuthenticationBySMSVerificationCodeViewModel);
                this.RootContainer.Children.Add(smsValidationCodeView);
            }
        }
    }

}
