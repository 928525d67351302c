/*
 * Supplies the SMS hooks for verifying one customer. Sending requires a customer UId and a mobile
 * number, creates a new code id and asks the customer services to send the code. Checking passes
 * the customer UId, that id and the typed code to the same services. A private helper reads the
 * SendSmsForCustomer setting to decide whether a code is required.
 */
using System.Text.RegularExpressions;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Data;
using System;
using System.Web.Script.Serialization;

namespace PeltaLin.CustomerModule.CustomerSelector.ViewModels.CustomerInput
{
    public class CustomerAuthenticationBySMSVerificationCodeViewModel : CheckSMSVerificationCodeViewModel
    {
        readonly ICustomerServices _customerServices = ObjectsContainer.GetObject<ICustomerServices>();

        readonly IUserConfigRepository _configRepository = ObjectsContainer.GetObject<IUserConfigRepository>();

        Customer _customer;
        /// <summary>
        /// Zero until the first send attempt; it is replaced before each service call, so even a
        /// failed send changes it.
        /// </summary>
        long _consumeSmsUid = 0;

        public CustomerAuthenticationBySMSVerificationCodeViewModel(Customer customer)
        {
            if (customer == null)
            {
                throw new ArgumentNullException("customer");
            }

            this._customer = customer;
        }


        /// <summary>
        /// Returns true only for a customer with a positive UId and a setting whose flags match the
        /// rules below. A missing setting gives false, and text that cannot be parsed is logged and
        /// also gives false.
        /// </summary>
        bool RequireSmsValidateCode()
        {
            if (_customer == null || _customer.UId <= 0)
            {
                return false;
            }
            var result = this._configRepository.GetValue(UserConfigKeys.SendSmsForCustomer);

            if (!string.IsNullOrEmpty(result))
            {
                var jsonSerializer = new JavaScriptSerializer();

                try
                {
                    var entity = jsonSerializer.Deserialize<SendSmsForCustomer>(result);
                    // In the pharmacy version, a customer read from an IC card needs fromCardSms
                    // at 1, any other customer needs fromInputSms at 1, and both flags at 1 cover
                    // everyone; other versions need both flags at 1.
                    if(PosClientContext.IndustryVersion == IndustryVersion.Pharmacy)
                    {
                        if ((entity != null && entity.fromCardSms == 1 && _customer.IcCardRead) || (entity != null && entity.fromInputSms == 1 && !_customer.IcCardRead) || (entity != null && entity.fromCardSms == 1 && entity != null && entity.fromInputSms == 1))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (entity != null && entity.fromCardSms == 1 && entity != null && entity.fromInputSms == 1)
                        {
                            return true;
                        }
                    }
                    
                    
                }
                catch (Exception ex)
                {

                    Logger.WriteErrorLog.Invoke( string.Format("反序列化失败：{0}", result),ex);

                }
            }

            return false;
        }

        protected override bool CheckSMSVerificationCodeCore(string inputSMSVerificationCode, out string msg)
        {
            msg = "";
            // Only a UId of exactly 0 is rejected here.
            if (this._customer.UId == 0)
            {
                msg = "会员信息为空";
                return false;
            }

            // Checking before any send attempt fails without calling the service.
            if (this._consumeSmsUid == 0)
            {
                msg = "请先发送验证码";
                return false;
            }

            // When the code does not match, the service's msg is passed through as the error text.
            if (!_customerServices.CheckConsumeSmsValidateCode(this._customer.UId, this._consumeSmsUid, inputSMSVerificationCode, out msg))
                return false;

            return true;
        }

        protected override bool CheckBeforeSendSMSVerificationCode(out string msg)
        {

            msg = "";

            if (this._customer.UId == 0)
            {
                msg = "会员信息为空";
                return false;
            }

            if (string.IsNullOrEmpty(_customer.Tel))
            {
                msg = @"电话号码为空 ，无法发送短信";
                return false;
            }

            // Accepts exactly eleven digits starting with 1; a leading +, a space or a twelfth
            // digit makes it fail.
            if (!Regex.IsMatch(_customer.Tel, @"^1\d{10}$"))
            {
                msg = @"电话号码不正确，无法发送短信";
                return false;
            }
            return true;
        }

        protected override bool SendSMSVerificationCodeCore(out string msg)
        {
            msg = "";
            // Repeats the pre-send check, which the base class has already run, so this hook keeps
            // its rules even when called on its own.
            if (!this.CheckBeforeSendSMSVerificationCode(out msg))
            {
                return false;
            }


            // Each send gets a new id, and later checks always use the newest one.
            this._consumeSmsUid = UIdGenerator.CreateNew();
            if (!_customerServices.SendConsumeSmsValidateCode(this._customer.UId, this._consumeSmsUid, out msg))
                return false;

            return true;
        }
    }
}
