/*
 * Signs a phone-verification-code request by taking the MD5 hex of the SALT constant followed by
 * the request body. The digest goes into the data-signature header, so the signature changes with
 * any change to the body.
 */
using PeltaLin.Domain.Events;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using PeltaLin.Infrastructure.Event;
using PeltaLin.Infrastructure.Net;
using PeltaLin.Infrastructure.Net.Http;

namespace PeltaLin.Domain.Services.Implementations
{
    public class StoreApiSendPhoneVerificationCodeSignature : IApiSignature
    {
        private const string SALT = "YOUR_SIGNATURE_SALT";

        public StoreApiSendPhoneVerificationCodeSignature()
        {
        }

        public virtual void DoSignature(StoreApiRequestSettings requestSetting)
        {
            var  saltSigData = requestSetting.GetContentString();
            var hashPass = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(SALT + saltSigData, "MD5");
            if (!string.IsNullOrEmpty(hashPass))
            {
                requestSetting.Headers["data-signature"] = hashPass;
            }
        }
    }
}
