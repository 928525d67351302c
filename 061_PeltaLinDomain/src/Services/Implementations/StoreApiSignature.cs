/*
 * Computes MD5 request signatures for store API calls and writes them into request headers. Each
 * DoSignature variant joins the serialized request content with identity values, hashes the result
 * through FormsAuthentication.HashPasswordForStoringInConfigFile and sets it on
 * requestSetting.Headers. The two account-in-header variants read the time-stamp header, so the
 * caller must set that header before signing. The password variants add no header at all when no
 * password can be found.
 */
using PeltaLin.Domain.Objects;
using System.Web.Security;
namespace PeltaLin.Domain.Services.Implementations
{
    class StoreApiAccountInHeaderSignature : StoreApiSignature
    {
        public override void DoSignature(StoreApiRequestSettings requestSetting)
        {
            requestSetting.AddErrorHanlders(this);
            token = GetToken();

            string account = GetAccount();
            string timeStamp = requestSetting.Headers["time-stamp"];
            string deviceId = PosClientContext.DeviceId;
            string content = requestSetting.GetContentString();

            // The field order is fixed (content, account, device id, time stamp, token), and any
            // reorder changes the hash. A null part is concatenated as empty text.
            var signStr = FormsAuthentication.HashPasswordForStoringInConfigFile(content+account+deviceId+timeStamp+token, "MD5");

            if (!string.IsNullOrEmpty(signStr))
            {
                requestSetting.Headers["data-token-signature-v2"] = signStr;
            }
        }

        public string GetAccount()
        {
            return SecurityContext.Account.Account;
        }

    }

    class StoreApiAccountInHeaderSignatureWithPassword : StoreApiSignatureWithPassword
    {
        public override void DoSignature(StoreApiRequestSettings requestSetting)
        {
            // Without a password, the request is sent with no data-signature-v2 header.
            string password = GetPassword();
            if (!string.IsNullOrEmpty(password))
            {
                string account = GetAccount();
                string timeStamp = requestSetting.Headers["time-stamp"];
                string deviceId = PosClientContext.DeviceId;
                string content = requestSetting.GetContentString();

                // Uses the same field order as the token variant, with the password in place of
                // the token.
                var signStr = FormsAuthentication.HashPasswordForStoringInConfigFile(content+account+deviceId+timeStamp+password, "MD5");
                if (!string.IsNullOrEmpty(signStr))
                {
                    requestSetting.Headers["data-signature-v2"] = signStr;
                }
            }
        }

        public string GetAccount()
        {
            return SecurityContext.Account.Account;
        }

    }

    public class StoreApiSignatureWithPassword : IApiSignature
    {
        /// <summary>
        /// Captured at construction, so it is null if no account was present at that moment.
        /// </summary>
        private string password;

        public StoreApiSignatureWithPassword()
        {
            password = SecurityContext.Account?.Password;
        }
        public StoreApiSignatureWithPassword(string password)
        {
            this.password = password;
        }
        public virtual void DoSignature(StoreApiRequestSettings requestSetting)
        {
            string password = GetPassword();
            if (!string.IsNullOrEmpty(password))
            {
                string content = requestSetting.GetContentString();
                // Here the password comes first, unlike the v2 variants, which put the secret
                // last.
                var signStr = FormsAuthentication.HashPasswordForStoringInConfigFile(password + content, "MD5");
                if (!string.IsNullOrEmpty(signStr))
                {
                    requestSetting.Headers["data-signature"] = signStr;
                }
            }
        }

        protected string GetPassword()
        {
            // A password given explicitly or found at construction wins. Otherwise the current
            // account's password is read at call time, so a signer created before login still
            // signs once an account exists.
            if (!string.IsNullOrEmpty(password))
                return password;

            return SecurityContext.Account?.Password;
        }
    }
}
