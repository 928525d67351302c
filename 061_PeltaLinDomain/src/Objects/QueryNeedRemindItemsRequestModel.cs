using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// （POST /customer/serviceProject/needRemind）参数
    /// </summary>
    [Serializable]
    public class QueryNeedRemindItemsRequestModel : BaseApiModel
    {
        /// <summary>
        /// 提前天数
        /// </summary>
        public int days { get; set; }

        /// <summary>
        /// 当前页码
        /// </summary>
        public int currentPage { get; set; }

        /// <summary>
        /// 每页客户消息数
        /// </summary>
        public int pageSize { get; set; }

        /// <summary>
        /// 下次消费时间-开始时间
        /// </summary>
        public DateTime nextConsumptionTimeStart { get; set; }
    }

    /// <summary>
    /// 档案照片项DTO
    /// </summary>
    [Serializable]
    public class RecordImagesItemDto
    {
        /// <summary>
        /// 图片UID
        /// </summary>
        public long imgUid { get; set; }

        /// <summary>
        /// 图片备注
        /// </summary>
        public string imgRemark { get; set; }

        /// <summary>
        /// 图片完整路径
        /// </summary>
        public string imgFullUrl { get; set; }

        /// <summary>
        /// 图片路径
        /// </summary>
        public string imgPath { get; set; }

        /// <summary>
        /// 服务项目UID
        /// </summary>
        public long serviceProjectUid { get; set; }

        /// <summary>
        /// 图片大小
        /// </summary>
        public decimal imgSize { get; set; }
    }
}
