/*
 * Sign-in response holding ApiResult's status, error code and message, plus user details and a
 * StoreApiToken. UserServices reads Status, ErrorCode and Message to decide between storing tokens
 * and retrying, and it copies Token.AccessToken and Token.RefreshToken into settings. A missing
 * Token leaves both stored values null. The user fields are plain values with no logic.
 */
using Newtonsoft.Json;

namespace PeltaLin.WinClient
{
    internal class UserSignInResult : ApiResult
    {
        private string userId;
        private string parentUserId;
        private int vip;
        private bool isMaster;
        private bool isChainStore;
        private int isUserGroupParent;
        private StoreApiToken token;

        public string UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        public string ParentUserId
        {
            get { return parentUserId; }
            set { parentUserId = value; }
        }
        public int Vip
        {
            get { return vip; }
            set { vip = value; }
        }

        public bool IsMaster
        {
            get { return isMaster; }
            set { isMaster = value; }
        }

        public bool IsChainStore
        {
            get { return isChainStore; }
            set { isChainStore = value; }
        }

        public int IsUserGroupParent
        {
            get { return isUserGroupParent; }
            set { isUserGroupParent = value; }
        }

        public StoreApiToken Token
        {
            get { return token; }
            set { token = value; }
        }
    }
}
