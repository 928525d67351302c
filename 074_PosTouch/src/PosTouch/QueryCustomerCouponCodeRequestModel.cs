/*
 * Request body holding a single customer uid plus the credentials BaseApiModel holds, and it
 * renders itself as JSON when turned into a string.
 */
using System;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PosTouch
{
    [Serializable]
    class QueryCustomerCouponCodeRequestModel : BaseApiModel
    {
        public QueryCustomerCouponCodeRequestModel()
        {

        }

        public QueryCustomerCouponCodeRequestModel(Owner user)
        {
            this.account = user.Account;
            this.password = user.Password;
        }

        public long customerUid { get; set; }

        /// <summary>
        /// Returns the text JsonHelper.ToJson produces for this instance, so string use shows the
        /// fields rather than the type name.
        /// </summary>
        public override string ToString()
        {
            return JsonHelper.ToJson<QueryCustomerCouponCodeRequestModel>(this);
        }
    }
}
