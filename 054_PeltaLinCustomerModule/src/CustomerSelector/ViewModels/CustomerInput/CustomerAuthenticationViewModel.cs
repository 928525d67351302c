/*
 * Decides, from the payment context, whether a customer must pass a password check, an SMS code
 * check or both, and exposes the child view models and the combined result for binding. The
 * constructor runs the two private rule checks once and creates a child view model for each check
 * that applies. HasPermission, Caption and IsAuthenticationRequired then read only those children
 * and flags. Both rules branch on whether any selected payment has code 2, 4 or 19, and read
 * values from the user config and user option repositories. The requirement flags are get-only, so
 * later config changes do not alter an instance.
 */
using PeltaLin.Core;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Linq;
using System.Web.Script.Serialization;
using PeltaLin.UIKit;

namespace PeltaLin.CustomerModule.CustomerSelector.ViewModels.CustomerInput
{
    public class CustomerAuthenticationViewModel : Bindable
    {
        private CustomerAuthenticationByPasswordViewModel _authenticationByPasswordViewModel;
        private CustomerAuthenticationBySMSVerificationCodeViewModel _authenticationBySMSVerificationCodeViewModel;
        /// <summary>
        /// Field initializers run before the constructor body, so both repositories are already
        /// resolved when the rule checks are called from the constructor.
        /// </summary>
        private IUserConfigRepository _configRepository = ObjectsContainer.GetObject<IUserConfigRepository>(false);
        private IUserOptionRepository _userOptionRepository = ObjectsContainer.GetObject<IUserOptionRepository>(false);
        private PaymentCaculateContext _context;

        public CustomerAuthenticationViewModel(PaymentCaculateContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            this._context = context;
            // The two checks are independent, so both children may be created and both flags set.
            if (RequireCustomerPassword())
            {
                this.AuthenticationByPasswordViewModel = new CustomerAuthenticationByPasswordViewModel(this._context.Customer);
                this.IsPasswordRequired = true;
            }
            if (RequireSmsValidateCode())
            {
                this.AuthenticationBySMSVerificationCodeViewModel = new CustomerAuthenticationBySMSVerificationCodeViewModel(this._context.Customer);
                this.IsSmsValidateCodeRequired = true;
            }
        }

        public bool HasPermission
        {
            get
            {
                if (AuthenticationByPasswordViewModel != null && AuthenticationBySMSVerificationCodeViewModel != null)
                {
                    // When both checks are required, passing either one is enough: a correct
                    // password with a wrong SMS code still yields true.
                    return AuthenticationByPasswordViewModel.IsCorrect || AuthenticationBySMSVerificationCodeViewModel.IsCorrect;
                }
                if (AuthenticationByPasswordViewModel != null)
                {
                    return AuthenticationByPasswordViewModel.IsCorrect;
                }
                // With neither child present this returns true, so a customer who needs no
                // authentication is always permitted.
                return (AuthenticationBySMSVerificationCodeViewModel == null || AuthenticationBySMSVerificationCodeViewModel.IsCorrect);
            }
        }

        public string Caption
        {
            get
            {
                // Each combination of the two flags maps to its own caption; with neither flag set
                // the caption is empty.
                if (this.IsPasswordRequired && this.IsSmsValidateCodeRequired)
                {
                    return "会员身份验证";
                }
                if (this.IsPasswordRequired && !this.IsSmsValidateCodeRequired)
                {
                    return "会员密码";
                }
                if (!this.IsPasswordRequired && this.IsSmsValidateCodeRequired)
                {
                    return "短信验证码";
                }
                return string.Empty;
            }
        }

        public CustomerAuthenticationByPasswordViewModel AuthenticationByPasswordViewModel
        {
            get => this._authenticationByPasswordViewModel;
            private set
            {
                this._authenticationByPasswordViewModel = value;
                this.RaiseNotifyPropertyChanged("AuthenticationByPasswordViewModel");
            }
        }

        public CustomerAuthenticationBySMSVerificationCodeViewModel AuthenticationBySMSVerificationCodeViewModel
        {
            get => this._authenticationBySMSVerificationCodeViewModel;
            private set
            {
                this._authenticationBySMSVerificationCodeViewModel = value;
                this.RaiseNotifyPropertyChanged("AuthenticationBySMSVerificationCodeViewModel");
            }
        }

        public bool IsPasswordRequired { get; }

        public bool IsSmsValidateCodeRequired { get; }

        public bool IsAuthenticationRequired => this.IsPasswordRequired || this.IsSmsValidateCodeRequired;

        private bool RequireSmsValidateCode()
        {
            // A missing customer or a UId of zero or less never requires an SMS code.
            if (this._context == null || this._context.Customer == null || this._context.Customer.UId <= 0L)
            {
                return false;
            }
            // If any selected payment has code 2, 4 or 19, the SendSmsForCustomer setting is read;
            // otherwise the SendSmsForNoneCardPayment setting is read.
            if (this._context.SelectedPayments.Any(o => o.GetPaymentCode() == 2 || o.GetPaymentCode() == 4 || o.GetPaymentCode() == 19))
            {
                string value = this._configRepository.GetValue(UserConfigKeys.SendSmsForCustomer, false);
                if (!string.IsNullOrEmpty(value))
                {
                    JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
                    try
                    {
                        SendSmsForCustomer sendSmsForCustomer = jsonSerializer.Deserialize<SendSmsForCustomer>(value);
                        // Both fields must equal 1: fromCardSms 1 with fromInputSms 0 does not
                        // require a code.
                        if (sendSmsForCustomer != null && sendSmsForCustomer.fromCardSms == 1 && sendSmsForCustomer.fromInputSms == 1)
                        {
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Malformed JSON is logged and not rethrown, so the method falls through
                        // to false and no SMS check is required.
                        Logger.WriteErrorLog.Invoke(string.Format("反序列化失败：{0}", (object)value), ex);
                    }
                }
            }
            else
            {
                string value = this._configRepository.GetValue(UserConfigKeys.SendSmsForNoneCardPayment, false);
                if (!string.IsNullOrEmpty(value))
                {
                    JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
                    try
                    {
                        // Same JSON shape and same rule as the other branch, applied to the value
                        // of the non-card setting.
                        SendSmsForCustomer sendSmsForCustomer = jsonSerializer.Deserialize<SendSmsForCustomer>(value);
                        if (sendSmsForCustomer != null && sendSmsForCustomer.fromCardSms == 1 && sendSmsForCustomer.fromInputSms == 1)
                        {
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteErrorLog.Invoke(string.Format("反序列化失败：{0}", (object)value), ex);
                    }
                }
            }
            return false;
        }

        private bool RequireCustomerPassword()
        {
            // A customer with no stored password is never asked for one, whatever the payment
            // codes or settings.
            if (this._context == null || this._context.Customer == null || this._context.Customer.UId <= 0L || string.IsNullOrEmpty(this._context.Customer.Password))
            {
                return false;
            }
            if (!this._context.SelectedPayments.Any(o => o.GetPaymentCode() == 2 || o.GetPaymentCode() == 4 || o.GetPaymentCode() == 19))
            {
                // Without any of the codes 2, 4 or 19, a password is required only when this
                // config entry equals "1".
                return this._configRepository.EqualsValue(UserConfigKeys.ENTERPWDFORNONMEMBERCARDPAYMENT, "1");
            }
            // If the option repository returns null, the lifted comparison with 1 is false and no
            // password is required.
            return this._userOptionRepository.Get()?.CustomerPayAuth == 1;
        }
    }
}
