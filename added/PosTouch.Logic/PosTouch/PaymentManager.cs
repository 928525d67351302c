using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PosTouch
{
    /// <summary>
    /// Online payments of the checkout through the store back end (APIMethor's "pos/v1/payment/" calls):
    /// paying with the customer's code, asking whether a payment the customer is still confirming went
    /// through, and confirming a payment with the customer's password.
    /// </summary>
    internal static class PaymentManager
    {
        private const int Timeout = 60000;

        /// <summary>
        /// Pays the ticket with the customer's code. result holds the back end's answer (its errorCode
        /// USERPAYING or REQUIREPASSWORD when the customer still has to act); msg the reason of a failure.
        /// The request can be stopped through cancel.
        /// </summary>
        internal static bool PayOnline(PaymentPayOnlineRequestModel model, out string msg, ref Delegate cancel, out PaymentPayOnlineResponseModel result)
        {
            var response = Request<PaymentPayOnlineRequestModel, PaymentPayOnlineResponseModel>(APIMethor.METHOR_PAYMENTALIPAY_N, model, ref cancel);
            result = response?.Data;
            return Succeeded(response, out msg);
        }

        /// <summary>Whether the online payment of the ticket is complete.</summary>
        internal static bool ValidateOnlinePaymentStatus(ValidateOnlinePaymentStatusRequestModel model, out string msg)
        {
            Delegate cancel = null;
            var response = Request<ValidateOnlinePaymentStatusRequestModel, OnlinePaymentCompleted>(APIMethor.METHOR_VALIDATEONLINEPAYMENTSTATUS_N, model, ref cancel);
            if (!Succeeded(response, out msg))
            {
                return false;
            }
            return response.Data != null && response.Data.isOnlinePaymentCompleted == 1;
        }

        /// <summary>Confirms the ticket's payment with the password the customer gave.</summary>
        internal static bool PasswordConfirm(PaymentPasswordConfirmRequestModel model, out string msg)
        {
            Delegate cancel = null;
            var response = Request<PaymentPasswordConfirmRequestModel, object>(APIMethor.METHOR_PAYMENTPWDCONFIRM, model, ref cancel);
            return Succeeded(response, out msg);
        }

        private static ApiResult<TResult> Request<TModel, TResult>(string path, TModel model, ref Delegate cancel) where TModel : PeltaLin.BaseApiModel
        {
            var services = ObjectsContainer.GetObject<IStoreApiServices>(false);
            return services?.DoStoreApiRequest<TModel, ApiResult<TResult>>(path, model, Timeout, ref cancel);
        }

        private static bool Succeeded(ApiResult response, out string msg)
        {
            if (response == null)
            {
                msg = "访问服务器失败！";
                return false;
            }
            msg = response.Msg;
            return response.Status == ResponseStatus.Success;
        }
    }
}
