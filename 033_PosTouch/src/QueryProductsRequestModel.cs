/*
 * Request for the products of one category, chosen by categoryUid, with credentials copied from
 * the Owner.
 */
using System;

namespace PosTouch
{
    [Serializable]
    internal class QueryProductsRequestModel : BaseApiModel
    {
        public QueryProductsRequestModel() { }
        public QueryProductsRequestModel(PeltaLin.Domain.Objects.Owner user)
        {
            account = user.Account;
            password = user.Password;
        }
        public long categoryUid { get; set; }
    }
}
