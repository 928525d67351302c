using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class QueryProductPlanListERPRequestModel : BaseApiModel
    {
        /// <summary>
        /// Nullable, so when left unset the task state is not sent as a filter.
        /// </summary>
        public int? state { get; set; }
        //开始时间
        public DateTime beginTime { get; set; }
        //截止时间
        public DateTime endTime { get; set; }
        //搜索时间类型 0 创建时间 1 更新时间
        public int dateType { get; set; } = 0;
        // 任务编号
        public string number { get; set; }
    }
    /// <summary>
    /// 出品计划列表响应实体类
    /// </summary>
    [Serializable]
    public class ProductPlanListERPResponeModel
    {
        /// <summary>
        /// 当前页页数
        /// </summary>
        public int pageNum { get; set; }
        /// <summary>
        /// 每页条数
        /// </summary>
        public int pageSize { get; set; }
        /// <summary>
        /// 总条数
        /// </summary>
        public int total { get; set; }
        /// <summary>
        /// 总页数
        /// </summary>
        public int totalPage { get; set; }
        /// <summary>
        /// 生产计划列表
        /// </summary>
        public List<ProductPlanList> list { get; set; }
    }
    /// <summary>
    /// 出品计划单
    /// </summary>
    public class ProductPlanList
    {
        /// <summary>
        /// Carries both a nullable uid and a numeric id. Requests elsewhere refer to a plan line by
        /// both productionPlanItemId and productionPlanItemUid.
        /// </summary>
        public long? uid { get; set; }
        public long id { get; set; }
        /// <summary>
        /// 任务编号
        /// </summary>
        public string number { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string createUserName { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createTime { get; set; }
        /// <summary>
        /// 任务状态
        /// </summary>
        public int state { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 商品列表
        /// </summary>
        public List<ProductPlanListItem> itemList { get; set; }
    }
    /// <summary>
    /// 出品计划单商品明细
    /// </summary>
    [Serializable]
    public class ProductPlanListItem
    {
        public int id { get; set; }
        public long? uid { get; set; }
        /// <summary>
        /// 商品uid
        /// </summary>
        public long productUid { get; set; }
        /// <summary>
        /// 条码
        /// </summary>
        public string barcode { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string productName { get; set; }
        /// <summary>
        /// 单位uid
        /// </summary>
        public long productUnitUid { get; set; }
        /// <summary>
        /// 商品单位
        /// </summary>
        public string productUnitName { get; set; }
        /// <summary>
        /// 商品数量
        /// </summary>
        public decimal planQuantity { get; set; }
        /// <summary>
        /// 打印数量
        /// </summary>
        public int printNum { get; set; }
        /// <summary>
        /// 称重数量
        /// </summary>
        public decimal weightCount { get; set; }

    }


}
