/*
 * Request and response for fetching the cancel reasons of a logistics platform. The request names
 * the platform as a LogisticsPlatform value. The response lists CancelReason entries, each made of
 * an integer id and the reason text.
 */
using System;
using PeltaLin.Domain.Objects;
using System.Collections.Generic;

namespace PosTouch
{
    [Serializable]
    class QueryCancelReasonsRequestModel : BaseApiModel
    {
        public QueryCancelReasonsRequestModel()
        {
        }

        public QueryCancelReasonsRequestModel(Owner vUser)
        {
            account = vUser.Account;
            password = vUser.Password;
        }

        /// <summary>
        /// 物流平台
        /// </summary>
        public LogisticsPlatform platForm { get; set; }
    }

    [Serializable]
    class QueryCancelReasonsRequestResult : NewJsonResult
    {
        public List<CancelReason> data { get; set; }
    }

    [Serializable]
    class CancelReason
    {
        /// <summary>
        /// 取消原因唯一标识
        /// </summary>
        public int  id { get; set; }

        /// <summary>
        /// 取消原因
        /// </summary>
        public string reason { get; set; }
    }
}
