/*
 * Request and response for listing a member's pass products. The request sends only customerUid
 * and renders itself as JSON through ToString. The response's data is a list of
 * CustomerPassProduct.
 */
using System;
using System.Collections.Generic;
using PeltaLin.Domain.Objects;
using PeltaLin.Infrastructure.Data;

namespace PosTouch
{
    /// <summary>
    /// 查询会员卡项列表
    /// </summary>
    [Serializable]
    class QueryCardRemainTimesRequestModel : BaseApiModel
    {
        public QueryCardRemainTimesRequestModel() { }

        public QueryCardRemainTimesRequestModel(Owner user)
        {
            account = user.Account;
            password = user.Password;
        }

        //会员唯一标识
        public long customerUid { get; set; }

        /// <summary>
        /// Returns JsonHelper.ToJson(this), so logging the request shows its JSON form rather than
        /// the type name.
        /// </summary>
        public override string ToString()
        {
            return JsonHelper.ToJson(this);
        }
    }

    [Serializable]
    class CardAvailableTimesResponeModel : NewJsonResult
    {
        public List<CustomerPassProduct> data { get; set; }
    }
}
