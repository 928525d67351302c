using System;

using Newtonsoft.Json;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 订单操作历史
    /// </summary>
    [Serializable]
    public class OrderOperateHistory
    {
        /// <summary>
        /// 业务主键Id
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 业务系统主键id
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 用户id
        /// </summary>
        public int userId { get; set; }

        /// <summary>
        /// 创建时间（数据库自动生成）
        /// </summary>
        public DateTime createDateTime { get; set; }

        /// <summary>
        /// 订单来源
        /// </summary>
        public int orderSource { get; set; }

        /// <summary>
        /// 订单冗余信息
        /// </summary>
        public string orderContent { get; set; }

        /// <summary>
        /// 收银员ID
        /// </summary>
        public long cashierUid { get; set; }

        /// <summary>
        /// 操作类型
        /// </summary>
        public int operateType { get; set; }

        /// <summary>
        /// 操作内容
        /// </summary>
        public string operateContent { get; set; }

        /// <summary>
        /// 扩展数据
        /// </summary>
        public string extData { get; set; }

        /// <summary>
        /// 来源设备
        /// </summary>
        public string client { get; set; }

        /// <summary>
        /// 支付方式
        /// </summary>
        public int PaymethodCode { get; set; }
    }
}
