/*
 * Request for entity keys waiting to be pulled, carrying credentials from the Owner and a
 * postBackKey of the kind the keys response and the poll init data also return.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch
{
    /// <summary>
    /// 查询待拉取数据接口
    /// </summary>
    [Serializable]
    class QuerySyncEntityKeysRequestModel : BaseApiModel
    {
        public QuerySyncEntityKeysRequestModel() { }
        public QuerySyncEntityKeysRequestModel(Owner user,string _postBackKey)
        {
            account = user.Account;
            password = user.Password;
            postBackKey = _postBackKey;
        }
        public string postBackKey { get; set; }
    }
}
