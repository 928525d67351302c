/*
 * Request model for binding a device uid to an account. It sets DisableReplaceAccount so
 * CreateRequestSettings keeps the given account, and it sends the uid under the property's own
 * name, clientDeviceUid.
 */
using Newtonsoft.Json;

namespace PeltaLin.WinClient
{
    internal class BindDeviceUidRequestModel : BaseApiModel
    {
        public BindDeviceUidRequestModel()
        {
            DisableReplaceAccount = true;
        }

        public BindDeviceUidRequestModel(string account, string password, string deviceUid) : this()
        {
            Account = account;
            Password = password;
            clientDeviceUid = deviceUid;
        }

        public string clientDeviceUid { get; set; }
    }
}
