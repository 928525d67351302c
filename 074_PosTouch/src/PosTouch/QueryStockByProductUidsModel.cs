/*
 * Request for stock levels of the products whose UIDs are listed.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;

namespace PosTouch
{
    [Serializable]
    class QueryStockByProductUidsModel : BaseApiModel
    {
        public QueryStockByProductUidsModel() { }
        /// <summary>
        /// Keeps the caller's list object rather than a copy, so later changes to it show in the
        /// request. The parameterless constructor leaves productUids null.
        /// </summary>
        public QueryStockByProductUidsModel(PeltaLin.Domain.Objects.Owner user, List<long> uids)
        {
            account = user.Account;
            password = user.Password;
            productUids = uids;
        }
        public List<long> productUids { get; set; }
    }
}
