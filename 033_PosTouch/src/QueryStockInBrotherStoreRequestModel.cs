/*
 * Request for one product's stock across the listed user ids. It derives from Owner itself, so
 * credentials go into Account and Password rather than the lowercase fields the other requests
 * use.
 */
using PeltaLin.Domain.Objects;
using System;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class QueryStockInBrotherStoreRequestModel: Owner
    {
        public QueryStockInBrotherStoreRequestModel() { }
        public QueryStockInBrotherStoreRequestModel(Owner user)
        {
            Account = user.Account;
            Password = user.Password;
        }
        public long productUid { get; set; }
        public List<int> queryProductStockUserIdSet { get; set; }
    }
}
