using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 最新寄存单服务器端模型
    /// </summary>
    /// client/api/api_order.jsp --queryLatestTakeDepositOrder
    public class LatestTakeDepositOrderRequestModel : BaseApiModel
    {
        /// <summary>
        /// 需要查询的行数
        /// </summary>
        public int needRows { get; set; }
    }


    /// <summary>
    /// 最新寄存单服务器端响应单项模型
    /// </summary>
    /// client/api/api_order.jsp --queryLatestTakeDepositOrder
    public class LatestTakeDepositOrderResponseItem
    {
        /// <summary>
        /// 操作类型:0-正常,1-暂存未结单,2-挂单未结单
        /// </summary>
        public int operateType { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime operateDateTime { get; set; }

        /// <summary>
        /// 桌台编号
        /// </summary>
        public string tableNo { get; set; }

        /// <summary>
        /// 桌台卡编号
        /// </summary>
        public string tableCardNo { get; set; }

        /// <summary>
        /// 收银员Uid
        /// </summary>
        public long cashierUid { get; set; }

        /// <summary>
        /// 导购Uid
        /// </summary>
        public long guiderUid { get; set; }

        /// <summary>
        /// 操作备注
        /// </summary>
        public string oprerateRemark { get; set; }

        /// <summary>
        /// 业务ID
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 用户ID 
        /// </summary>
        public int userId { get; set; }

        /// <summary>
        /// 创建时间 
        /// </summary>
        public DateTime createDateTime { get; set; }

        /// <summary>
        /// 更新时间 
        /// </summary>
        public DateTime updateDateTime { get; set; }

        /// <summary>
        /// 状态： 
        /// 状态： 1.启用 0.停用 
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// Server-side uid of the deposit order, separate from the business id above.
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string customerName { get; set; }

        /// <summary>
        /// 客户联系电话
        /// </summary>
        public string customerTel { get; set; }

        /// <summary>
        /// 客户服务器端Uid
        /// </summary>
        public long? customerUid { get; set; }

        /// <summary>
        /// 寄存单号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 区域号
        /// </summary>
        public string areaNumber { get; set; }

        /// <summary>
        /// 寄存单单据码
        /// </summary>
        public string ticketSn { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
    }
}
