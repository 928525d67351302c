/*
 * Signs store API requests whose body is multipart form data by adding an MD5 signature header.
 * Also offers a helper that turns bytes into uppercase hex.
 */
using System.Web.Security;
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Services;
using PeltaLin.Infrastructure;

namespace PeltaLin.Domain.Services.Implementations
{
    public class StoreApiFromDataApiSignature : StoreApiSignature
    {
        public override void DoSignature(PeltaLin.Domain.Objects.StoreApiRequestSettings requestSetting)
        {
            // Registers this signer as an error handler for the request.
            requestSetting.AddErrorHanlders(this);

            // Content must be MsMultiPartFormData or the cast throws, and the "time-stamp" header
            // must already be set.
            var data = (MsMultiPartFormData)requestSetting.Content;
            token = GetToken();
            string account = data.Account;
            string timestamp = requestSetting.Headers["time-stamp"];
            string deviceNumber = PosClientContext.DeviceId;
            string appId = string.Empty;
            // The signature is the hex MD5 of appId, account, device id, timestamp and token,
            // joined in that order. The header is set only when the hash is non-empty.
            string sign = FormsAuthentication.HashPasswordForStoringInConfigFile(appId + account + deviceNumber + timestamp + token, "MD5");
            if (!string.IsNullOrEmpty(sign))
            {
                requestSetting.Headers["data-token-signature-v2"] = sign;
            }
        }

        public static string BinaryToHex(byte[] data)
        {
            if (data == null)
            {
                return null;
            }
            // checked makes an overflowing length throw instead of wrapping.
            char[] pHex = new char[checked(unchecked(data.Length) * 2)];
            for (int i = 0; i < data.Length; i++)
            {
                byte b = data[i];
                // The high nibble is written first, so 0xA3 gives "A3".
                pHex[2 * i] = NibbleToHex((byte)(b >> 4));
                pHex[2 * i + 1] = NibbleToHex((byte)(b & 15));
            }
            return new string(pHex);
        }

        private static char NibbleToHex(byte nibble)
        {
            // 48 is '0' and 65 is 'A', so 0 to 9 map to digits and 10 to 15 map to 'A' to 'F'.
            return (char)((nibble < 10) ? (nibble + 48) : (nibble - 10 + 65));
        }
    }
}
