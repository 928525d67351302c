/*
 * Request for sync contents by a list of sync uids, with credentials copied from the Owner; the
 * list is stored by reference.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{    
    [Serializable]
    class QuerySyncModel : BaseApiModel
    {
        public QuerySyncModel() { }
        public QuerySyncModel(Owner user, List<long> uids)
        {
            account = user.Account;
            password = user.Password;
            syncUid = uids;
        }
        public List<long> syncUid { get; set; }
    }
}
