/*
 * Sign-in request and result models for the user login call. The request sets
 * DisableReplaceAccount in its default constructor and maps TerminalType and ClientDeviceUid to
 * camelCase JSON names. The result adds account identity, VIP and store-structure flags and a
 * token to ApiResult, each through a plain field-backed property.
 */
using Newtonsoft.Json;
namespace PeltaLin.Domain.Objects
{
    public class UserSignInRequestModel : BaseApiModel
    {
        public UserSignInRequestModel()
        {
            // The credential constructor runs this first through : this(), so a request built
            // either way has the flag set.
            this.DisableReplaceAccount = true;
        }
        public UserSignInRequestModel(string account, string password, int terminalType, string deviceUid)
            : this()
        {
            this.Account = account;
            this.Password = password;
            this.TerminalType = terminalType;
            this.ClientDeviceUid = deviceUid;
        }

        /// <summary>
        /// 客户端类型
        /// </summary>
        [JsonProperty("terminalType")]
        public int TerminalType { get; set; }

        /// <summary>
        /// 终端设备UID
        /// </summary>
        [JsonProperty("clientDeviceUid")]
        public string ClientDeviceUid { get; set; }
    }
    /// <summary>
    /// Each property simply stores and returns its value, with no checks or conversion.
    /// </summary>
    public class UserSignInResult : ApiResult
    {
        /// <summary>
        /// 账户Uid
        /// </summary>
        private string userId;
        /// <summary>
        /// User ids are kept as strings here, unlike the numeric uid fields in other models.
        /// </summary>
        public string UserId
        {
            get
            {
                return userId;
            }
            set
            {
                userId = value;
            }
        }
        /// <summary>
        /// 上级账号Uid
        /// </summary>
        private string parentUserId;
        public string ParentUserId
        {
            get
            {
                return parentUserId;
            }
            set
            {
                parentUserId = value;
            }
        }
        /// <summary>
        /// 是否VIP
        /// </summary>
        private int vip;
        public int Vip
        {
            get
            {
                return vip;
            }
            set
            {
                vip = value;
            }
        }
        /// <summary>
        /// 是否是主账户
        /// </summary>
        private bool isMaster;
        public bool IsMaster
        {
            get
            {
                return isMaster;
            }
            set
            {
                isMaster = value;
            }
        }
        /// <summary>
        /// 是否连锁门店
        /// </summary>
        private bool isChainStore;
        public bool IsChainStore
        {
            get
            {
                return isChainStore;
            }
            set
            {
                isChainStore = value;
            }
        }
        /// <summary>
        /// 是否为用户组的父门店 0：否 1：是
        /// </summary>
        private int isUserGroupParent;
        /// <summary>
        /// According to the field comment, 0 means no and 1 means yes; the property accepts any int
        /// unchanged.
        /// </summary>
        public int IsUserGroupParent
        {
            get
            {
                return isUserGroupParent;
            }
            set
            {
                isUserGroupParent = value;
            }
        }
        /// <summary>
        /// 令牌信息
        /// </summary>
        private StoreApiToken token;
        /// <summary>
        /// The token object is stored as given, with no copying or validation.
        /// </summary>
        public StoreApiToken Token
        {
            get
            {
                return token;
            }
            set
            {
                token = value;
            }
        }
    }
}
