/*
 * Request for the stock of the listed product uids, with credentials copied from the Owner; the
 * uid list is stored by reference, not copied.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Persistent;
using System;
using System.Collections.Generic;
using System.Transactions;

namespace PosTouch
{
    [Serializable]
    class QueryStockByProductUidsModel: BaseApiModel
    {
        public QueryStockByProductUidsModel() { }
        public QueryStockByProductUidsModel(Owner user, List<long> uids)
        {
            account = user.Account;
            password = user.Password;
            productUids = uids;
        }
        public List<long> productUids { get; set; }
    }
}
