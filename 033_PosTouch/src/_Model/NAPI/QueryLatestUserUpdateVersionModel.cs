/*
 * Request and result models for querying the latest client version. The request always reports a
 * fixed clientType and, when built from an Owner, copies its account and password; the result
 * wraps the returned version data.
 */
using PeltaLin.Domain.Objects;
using System;

namespace PosTouch._Model.NAPI
{
    /*
     * 查询最新版本请求模型
     */
    [Serializable]
    class QueryLatestUserUpdateVersionModel : BaseApiModel
    {
        /// <summary>
        /// 客户端请求类型
        /// </summary>
        public string clientType { get { return "POS_PC"; } }

        /// <summary>
        /// Leaves account and password unset for callers that fill them later.
        /// </summary>
        public QueryLatestUserUpdateVersionModel() { }

        /// <summary>
        /// 参数构造函数，自动赋值
        /// </summary>
        /// <param name="vUser"></param>
        public QueryLatestUserUpdateVersionModel(Owner vUser)
        {
            this.account = vUser.Account;
            this.password = vUser.Password;
        }
    }

    /*
     * 查询最新版本结果类
     */ 
    [Serializable]
    class QueryLatestUserUpdateVersionResult : NewJsonResult
    {
        public QueryLatestUserUpdateVersion data { get; set; }
    }
}
