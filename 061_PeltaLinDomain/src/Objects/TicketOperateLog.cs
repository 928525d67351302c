using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// One operation on a ticket; logId is the local key only and is left out of the JSON.
    /// </summary>
    [Serializable]
    public class TicketOperateLog
    {
        /// <summary>
        /// 日志自增Id,不需要提交到服务器。
        /// </summary>
        [JsonIgnore]
        public long logId { get; set; }

        /// <summary>
        /// 服务器端Uid
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 单据ＩＤ
        /// </summary>
        public long ticketUid { get; set; }

        /// <summary>
        /// 操作日期
        /// </summary>
        public DateTime operateDateTime { get; set; }

        /// <summary>
        /// 操作内容（程序自动生成）
        /// </summary>
        public string operateContent { get; set; }

        /// <summary>
        /// 操作类别
        /// </summary>
        public int operateType { get; set; }

        /// <summary>
        /// 操作的收银员编码
        /// </summary>
        public long cashierUid { get; set; }

        /// <summary>
        /// 操作的导购编码
        /// </summary>
        public long? guiderUid { get; set; }
        /// <summary>
        /// 桌位卡号
        /// </summary>
        public string tableCardNo { get; set; }
        /// <summary>
        /// 桌号
        /// </summary>
        public string tableNumber { get; set; }

        /// <summary>
        /// 桌位名
        /// </summary>
        public string tableName { get; set; }
        /// <summary>
        /// 菜品操作详细日志，客户端需要传
        /// operateContent暂时忽略，用详细日志替换。
        /// </summary>
        public List<OperateDetailLog> clientOperateDetailLogs { get; set; }
    }

    /// <summary>
    /// Line-level detail of an operation on one product.
    /// </summary>
    [Serializable]
    public class OperateDetailLog
    {
       
        /// <summary>
        /// 菜品颜色
        /// </summary>
        public string color { get; set; }
      
        /// <summary>
        /// 顾客Uid
        /// </summary>
        public long? customerUid { get; set; }
       
        /// <summary>
        /// 做法加价格
        /// </summary>
        public decimal? flavorAmount { get; set; }
       
        /// <summary>
        /// 做法为NULL代表单菜
        /// </summary>
        public string flavorName { get; set; }
       
        /// <summary>
        /// 导购员
        /// </summary>
        public string guiderName { get; set; }
       
        /// <summary>
        /// 产品Uid
        /// </summary>
        public long productUid { get; set; }
       
        /// <summary>
        /// 数量
        /// </summary>
        public decimal quantity { get; set; }
       
        /// <summary>
        /// 菜品体积大小
        /// </summary>
        public string size { get; set; }
       
        /// <summary>
        /// 单菜的合记。
        /// </summary>
        public decimal totalAmount { get; set; }
        /// <summary>
        /// 菜品计量单位
        /// </summary>
        public long? unitUid { get; set; }
        /// <summary>
        /// 菜品条码，20210205添加
        /// </summary>
        public string barcode { get; set; }
    }
}
