/*
 * Carries credentials copied from the Owner and the entity keys to look up; the key list is stored
 * by reference, so the batch size is whatever the caller passes.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    //根据ByEntityKeys批量查询SyncHistoryWrap
    [Serializable]
    class QuerySyncByEntityKeysRequestModel : BaseApiModel
    {
        public QuerySyncByEntityKeysRequestModel() { }
        public QuerySyncByEntityKeysRequestModel(Owner user, List<string> keys)
        {
            account = user.Account;
            password = user.Password;
            entityKeys = keys;
        }
        public List<string> entityKeys { get; set; }
    }
}
