using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 服务项目请求模型
    /// </summary>
    [Serializable]
    public class AddServiceProjectRequestModel : BaseApiModel
    {
        /// <summary>
        /// 服务项目
        /// </summary>
        public ServiceProject serviceProject { get; set; }
    }



    /// <summary>
    /// 服务项目
    /// </summary>
    [Serializable]
    public class ServiceProject
    {
        /// <summary>
        /// uid
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 客户uid
        /// </summary>
        public long customerUid { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 主题
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public DateTime datetime { get; set; }

        /// <summary>
        /// serviceProjectItems
        /// </summary>
        public IEnumerable<AddServiceProjectItem> items { get; set; }

        /// <summary>
        /// RecordImages
        /// </summary>
        public IEnumerable<RecordImagesItemDto> images { get; set; }

        /// <summary>
        /// 下次消费时间
        /// </summary>
        public DateTime nextconsumptiontime { get; set; }
    }

    /// <summary>
    /// 服务项目Item
    /// </summary>
    [Serializable]
    public class AddServiceProjectItem
    {
        /// <summary>
        /// 服务项目Type
        /// </summary>
        public long serviceProjectTypeUid { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string serviceContent { get; set; }

        
    }
    /// <summary>
    /// 查询返回服务记录
    /// </summary>
    [Serializable]
    public class QueryAddServiceProject
    {
        /// <summary>
        /// uid
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 客户uid
        /// </summary>
        public long customerUid { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 主题
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 时间
        /// </summary>
        public DateTime datetime { get; set; }
        /// <summary>
        /// 下次消费时间
        /// </summary>
        public DateTime? nextconsumptiontime { get; set; }

        /// <summary>
        /// serviceProjectItems
        /// </summary>
        public IEnumerable<QueryAddServiceProjectItem> items { get; set; }

        /// <summary>
        /// RecordImages
        /// </summary>
        public IEnumerable<RecordImagesItemDto> images { get; set; }
    }

    /// <summary>
    /// 查询返回服务记录Item
    /// </summary>
    [Serializable]
    public class QueryAddServiceProjectItem
    {
        /// <summary>
        /// 服务项目Type
        /// </summary>
        public long serviceProjectTypeUid { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string serviceContent { get; set; }

        /// <summary>
        /// userId
        /// </summary>
        public int userId { get; set; }

        /// <summary>
        /// id
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 服务项目名称
        /// </summary>
        public string serviceProjectTypeName { get; set; }
    }

    /// <summary>
    /// 查询待提醒的服务记录(条件是下次消费时间为明天、以及当前时间不超过下次消费时间+客户回访配置表的提醒时间)
    /// </summary>
    public class QueryNeedRemindServiceProjectItem
    {
        /// <summary>
        /// 客户卡号
        /// </summary>
        public string customerNumber { get; set; }

        /// <summary>
        /// 顾客姓名
        /// </summary>
        public string customerName { get; set; }

        /// <summary>
        /// 客户电话
        /// </summary>
        public string customerTel { get; set; }

        /// <summary>
        /// 顾客uid
        /// </summary>
        public long customerUid { get; set; }

        /// <summary>
        /// 服务时间
        /// </summary>
        public DateTime datetime { get; set; }

        /// <summary>
        /// 下次消费时间
        /// </summary>
        public DateTime nextconsumptiontime { get; set; }


        /// <summary>
        /// enable
        /// </summary>
        public int enable { get; set; }

        /// <summary>
        /// 服务记录uid
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 服务记录备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 服务记录标题
        /// </summary>
        public string title { get; set; }

    }

}
