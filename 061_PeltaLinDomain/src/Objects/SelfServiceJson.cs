using System;

using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    #region 请求

    /// <summary>
    /// Request body for updating a scale rule's IP and port. The port is sent as a string, not a
    /// number.
    /// </summary>
    public class UpdateScaleIpPortRequestModel : BaseApiModel
    {
        /// <summary>
        /// 规则UID（必填）
        /// </summary>
        public long scaleRuleUid { get; set; }

        /// <summary>
        /// IP地址（必填）
        /// </summary>
        public string ipAddress { get; set; }

        /// <summary>
        /// 端口号（必填）
        /// </summary>
        public string portNumber { get; set; }
    }

    /// <summary>
    /// finishedDatetime is a non-nullable DateTime, so it is always present in the body, also for
    /// states 0 and 1.
    /// </summary>
    public class UpdateScaleSyncOrderTaskStatusRequestModel : BaseApiModel
    {
        /// <summary>
        /// 任务UID
        /// </summary>
        public string taskUid { get; set; }

        /// <summary>
        /// 回单状态：0、任务初始化；1、任务执行中；2、任务执行成功；3、任务执行失败
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 执行完成时间（执行成功或执行失败返回这个字段）
        /// </summary>
        public DateTime finishedDatetime { get; set; }

        /// <summary>
        /// 执行结果备注（执行成功或执行失败返回这个字段）
        /// </summary>
        public string executeResultRemark { get; set; }
    }
    #endregion
}
