using System;
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using CustomerInput = PeltaLin.CustomerModule.CustomerSelector.ViewModels.CustomerInput;

namespace PeltaLin.PaymentModule
{
    /// <summary>
    /// The member checks of a payment that CustomerAuthenticationPage shows (password, SMS code or
    /// both). Held in no part: written from the page. Which checks apply is decided by the customer
    /// module's CustomerAuthenticationViewModel (the fuller one, from the store settings); the
    /// password is entered into this module's CustomerAuthenticationByPasswordViewModel, the
    /// CheckPasswordViewModel that the payment module's password views take.
    /// </summary>
    public class CustomerAuthenticationViewModel : Bindable
    {
        public CustomerAuthenticationViewModel(PaymentCaculateContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            var decision = new CustomerInput.CustomerAuthenticationViewModel(context);
            IsPasswordRequired = decision.IsPasswordRequired;
            IsSmsValidateCodeRequired = decision.IsSmsValidateCodeRequired;
            AuthenticationBySMSVerificationCodeViewModel = decision.AuthenticationBySMSVerificationCodeViewModel;
            if (IsPasswordRequired)
            {
                AuthenticationByPasswordViewModel = new CustomerAuthenticationByPasswordViewModel(context.Customer);
            }
        }

        public bool IsPasswordRequired { get; }

        public bool IsSmsValidateCodeRequired { get; }

        public CustomerAuthenticationByPasswordViewModel AuthenticationByPasswordViewModel { get; }

        public CustomerInput.CustomerAuthenticationBySMSVerificationCodeViewModel AuthenticationBySMSVerificationCodeViewModel { get; }
    }
}
