/*
 * Account-and-password sign-in request that adds terminal type and device uid under their JSON
 * names. The parameterless constructor sets DisableReplaceAccount, and the other constructor here
 * and CashierQuickSignInRequest both run it, so CreateRequestSettings keeps the supplied account.
 */
using Newtonsoft.Json;

namespace PeltaLin.WinClient
{
    internal class UserSignInRequestModel : BaseApiModel
    {
        public UserSignInRequestModel()
        {
            DisableReplaceAccount = true;
        }

        public UserSignInRequestModel(string account, string password, int terminalType, string deviceUid) : this()
        {
            Account = account;
            Password = password;
            TerminalType = terminalType;
            ClientDeviceUid = deviceUid;
        }

        [JsonProperty("terminalType")]
        public int  TerminalType { get; set;}

        [JsonProperty("clientDeviceUid")]
        public string ClientDeviceUid { get; set; }
    }
}
