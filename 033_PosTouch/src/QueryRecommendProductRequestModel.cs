/*
 * Request for the recommended products of a target account, paged by postBackParameter, with
 * credentials copied from the Owner.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch
{
    [Serializable]
    class QueryRecommendProductRequestModel:BaseApiModel
    {
        public QueryRecommendProductRequestModel() { }
        public QueryRecommendProductRequestModel(PeltaLin.Domain.Objects.Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }

        public string targetAccount { get; set; }

        /// <summary>
        /// 分页相关参数
        /// </summary>
        public PostBackParameter postBackParameter { get; set; }
    }
}
