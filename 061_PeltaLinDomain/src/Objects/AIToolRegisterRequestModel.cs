using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure.Data;
using PeltaLin.Infrastructure.Extensions;
using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// edition and modelType are separate strings: edition is basic or standard for the
    /// professional edition and smart for the smart one, while modelType is normal or smart.
    /// detectMode is also text, "1" for fast and "2" for extreme speed. dateTime is the local time
    /// when the request was sent.
    /// </summary>
    [Serializable]
    public class AIToolRegisterRequestModel : BaseApiModel
    {
        /// <summary>
        /// 客户端IP
        /// </summary>
        public string clientIp { get; set; }
        /// <summary>
        /// 设备ID
        /// </summary>
        public string deviceId { get; set; }
        /// <summary>
        /// 专业版: basic/standard  专业识别标准版: smart
        /// </summary>
        public string edition { get; set; }
        /// <summary>
        /// 本地上传时间
        /// </summary>
        public DateTime dateTime { get; set; }
        /// <summary>
        /// 商家商店SN（自查唯一标识，PELTALIN-XXZM-XXZMXXZ）
        /// </summary>
        public string sn { get; set; }
        /// <summary>
        /// POSPal账号
        /// </summary>
        public string account { get; set; }
        /// <summary>
        /// 识别模式1:快速模式2:极速模式
        /// </summary>
        public string detectMode { get; set; }
        /// <summary>
        /// 模型类型 normal/smart
        /// 专业识别标准版：smart
        /// 专业版：normal
        /// </summary>
        public string modelType { get; set; }
        /// <summary>
        /// 模型镜像文件最近更新时间（初始化以及镜像文件更新后记录）
        /// </summary>
        public DateTime modelUpdateTime { get; set; }
        /// <summary>
        /// 模型镜像文件最近下载时间（初始化以及镜像文件更新后记录）
        /// </summary>
        public DateTime modelDownLoadTime { get; set; }
        /// <summary>
        /// 识别匹配算法
        /// </summary>
        public int? matchingAlgorithm { get; set; }
        /// <summary>
        /// 图片映射关系管理方式
        /// </summary>
        public string mappingManagementMode { get; set; }
        /// <summary>
        /// 二级版本
        /// </summary>
        public string modelVersion { get; set; }
        /// <summary>
        /// 收银员工号
        /// </summary>
        public string cashierJobNumber { get; set; }
        /// <summary>
        /// 收银员姓名
        /// </summary>
        public string cashierName { get; set; }

    }
}
