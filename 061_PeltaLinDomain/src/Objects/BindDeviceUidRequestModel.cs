/*
 * Request body carrying an account, password and device uid for device binding; both constructors
 * leave DisableReplaceAccount set to true.
 */
namespace PeltaLin.Domain.Objects
{
    public class BindDeviceUidRequestModel : BaseApiModel
    {
        public BindDeviceUidRequestModel()
        {
            this.DisableReplaceAccount = true;
        }
        public BindDeviceUidRequestModel(string account, string password, string deviceUid)
            : this()
        {
            this.Account = account;
            this.Password = password;
            this.clientDeviceUid = deviceUid;
        }
        public string clientDeviceUid
        {
            get;
            set;
        }
    }
}
