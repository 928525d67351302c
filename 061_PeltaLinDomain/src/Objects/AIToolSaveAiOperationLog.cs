using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One upload carries two lists, operation logs and fresh logs, under a single account. Either
    /// list may be null or empty.
    /// </summary>
    [Serializable]
    public class AIToolSaveAiOperationLog : BaseApiModel
    {
        /// <summary>
        /// POSPal账号
        /// </summary>
        public string account { get; set; }

        /// <summary>
        /// Each child item is a full BaseApiModel, so it carries the base request fields of its own
        /// as well as the parent's.
        /// </summary>
        public List<AIToolSaveAiOperationChildLog> aiOperateLogs { get; set; }
        public List<AIFreshOperateLogModel> aiFreshLogs { get; set; }
    }
    /// <summary>
    /// dateTime is text here, not DateTime, so its format is whatever the caller writes. The click
    /// counts are per-ticket totals, and totalPayTime and totalTime are plain long durations with
    /// no unit given in the code.
    /// </summary>
    [Serializable]
    public class AIToolSaveAiOperationChildLog : BaseApiModel
    {
        /// <summary>
        /// 添加点击次数
        /// </summary>
        public int addClick { get; set; }
        /// <summary>
        /// 上传时间
        /// </summary>
        public string dateTime { get; set; }
        /// <summary>
        /// 结算耗时
        /// </summary>
        public long totalPayTime { get; set; }
        /// <summary>
        /// 删除点击次数
        /// </summary>
        public int deleteClick { get; set; }
        /// <summary>
        /// 包含aiOperateLogID
        /// </summary>
        public List<string> detectResult { get; set; }
        /// <summary>
        /// 无码点击次数
        /// </summary>
        public int noCodeClick { get; set; }
        /// <summary>
        /// 叠压点击次数
        /// </summary>
        public int overlayClick { get; set; }
        /// <summary>
        /// 替换点击次数
        /// </summary>
        public int replaceClick { get; set; }
        /// <summary>
        /// 更换识别点击次数
        /// </summary>
        public int redetectClick { get; set; }
        /// <summary>
        /// 替换明细数组
        /// [{
        /// imagePath:'/AI/20241028/c4b4a95501b7fe643f5046a353d1acda.png'
        /// newbarcode:'1234567890'
        /// oldbarcode:'987654321'
        /// }]
        /// </summary>
        [Obsolete("新版使用newReplaceDetail")]
        public List<string> replaceDetail { get; set; }

        /// <summary>
        /// Structured form of the replacement details. Each entry holds the old barcode, the new
        /// barcode and the image path that replaceDetail used to carry as strings.
        /// </summary>
        public List<AIReplaceDetial> newReplaceDetail { get; set; }
        /// <summary>
        /// 小票ID
        /// </summary>
        public long ticketUid { get; set; }
        /// <summary>
        /// 全部商品件数
        /// </summary>
        public int totalDetectNum { get; set; }
        /// <summary>
        /// 全部商品数（不包含规格商品）
        /// </summary>
        public int totalNum { get; set; }
        /// <summary>
        /// 总计耗时TotalLogTime
        /// </summary>
        public long totalTime { get; set; }
        /// <summary>
        /// 云图图片id
        /// </summary>
        public string pictureId { get; set; }
        /// <summary>
        /// 包含单次识别结果
        /// </summary>
        public string resultJson { get; set; }
        /// <summary>
        /// 标记结果
        /// </summary>
        public string markJson { get; set; }
        /// <summary>
        /// 收银员
        /// </summary>
        public long cashierUid { get; set; }

    }
    /// <summary>
    /// The type name is spelled as it stands; other code refers to it by this exact name.
    /// </summary>
    public class AIReplaceDetial
    {
        /// <summary>
        /// 原条码
        /// </summary>
        public string oldbarcode { get; set; }
        /// <summary>
        /// 新条码
        /// </summary>
        public string newbarcode { get; set; }
        /// <summary>
        /// 图片路径
        /// </summary>
        public string imagePath { get; set; }
    }
    /// <summary>
    /// Unlike AiModelVersionResponse, modelType and clientType are strings here ("normal"/"smart",
    /// "1"-"3"). clientType defaults to "2", the WIN 7 PC client in the list below.
    /// </summary>
    public class AiModelVersionRequest : BaseApiModel
    {
        /// <summary>
        /// 收银端模型类型(normal/smart)
        /// </summary>
        public string modelType { get; set; }
        /// <summary>
        /// 客户端类型（1:安卓PC端 2:WIN 7 PC端 3:WIN 10 PC端）
        /// </summary>
        public string clientType { get; set; }="2";
    }

    /// <summary>
    /// modelType and clientType come back as numbers, with 1 for normal and 2 for smart, while the
    /// request sends modelType as text. Map between the two forms when comparing them.
    /// </summary>
    public class AiModelVersionResponse
    {
        /// <summary>
        /// 主键
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 绑定租户
        /// </summary>
        public int userId { get; set; }
        /// <summary>
        /// 模型类型（1:默认模型(normal)  2:专业模型(smart)）
        /// </summary>
        public int modelType { get; set; }
        /// <summary>
        /// 客户端类型（1:安卓PC端 2:WIN 7 PC端 3:WIN 10 PC端）
        /// </summary>
        public int clientType { get; set; }
        /// <summary>
        /// 是否应用到子门店 1:是 0:否
        /// </summary>
        public int isAppliedToAllChildStore { get; set; }
        /// <summary>
        /// 模型最新更新信息
        /// </summary>
        public string latestVersion { get; set; }
        /// <summary>
        /// 客户端当前模型版本信息
        /// </summary>
        public string currentVersion { get; set; }
        /// <summary>
        /// 下载地址
        /// </summary>
        public string downloadUrl { get; set; }
        /// <summary>
        /// 是否强制更新(1:是,0:否)
        /// </summary>
        public int isForce { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createDatetime { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public string updateDatetime { get; set; }
    }
}
