/*
 * Request and response types for the highest available client version. When the request is
 * constructed, it fills in user id, current version and client type. The response carries the max
 * version, a download url and update notes.
 */
using System;
using PeltaLin.Domain;
using PeltaLin.Infrastructure.Extensions;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 请求model
    /// </summary>
    public class QueryMaxVersionRequestModel : BaseApiModel
    {
        /// <summary>
        /// This is read from SecurityContext.Account when the object is constructed, so it reflects
        /// the account logged in at that moment, not when the request is sent.
        /// </summary>
        public int userId { get; set; } = SecurityContext.Account.UserIdInt;//用户Id
        public string version { get; set; } = PosClientContext.ApplicationVersion;//当前版本
        public string clientType { get; set; } = "POS_PC";//客户端类型: POS_PC-PC正式版,POS_PC_GRAY-PC灰度版,POS_WEB-云POS

    }


    /// <summary>
    /// 响应model定义
    /// </summary>
    [Serializable]
    public class QueryMaxVersionResponseModel : ApiResult
    {
        public QueryMaxVersionResponseModellDTO result { get; set; }

    }


    [Serializable]
    public class QueryMaxVersionResponseModellDTO
    {
        public string maxVersion { get; set; }//版本号
        public string url { get; set; }//下载地址
        public string news { get; set; }//更新描述
    }
}
