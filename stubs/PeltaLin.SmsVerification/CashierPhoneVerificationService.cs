// Stand-in for the store back-end's SMS log-in code service (sends a code to a cashier's phone and
// checks it), which no part holds and which this build cannot reach. It sends nothing, so every
// request reports that the service is not available and phone-code log-in is refused; the
// password log-in is unaffected.
namespace PeltaLin.SmsVerification
{
    public class CashierPhoneVerificationService
    {
        public static CashierPhoneVerificationService Current { get; } = new CashierPhoneVerificationService();

        private const string NotAvailable = "短信验证码服务不可用，请使用密码登录！";

        public bool SendCode(string phone, out string msg)
        {
            msg = NotAvailable;
            return false;
        }

        public bool VerifyCode(string phone, string code, out string msg)
        {
            msg = NotAvailable;
            return false;
        }
    }
}
