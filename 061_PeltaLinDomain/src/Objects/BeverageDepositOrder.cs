using System;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 开单存酒订单 Model
    /// </summary>
    public class BeverageDepositOrder
    {
        /// <summary>
        /// 订单日志明细
        /// </summary>
        public BeverageDepositOrderOperatelog[] operateLogs { get; set; }
        /// <summary>
        /// 订单明细
        /// </summary>
        public BeverageDepositOrderItem[] orderItems { get; set; }
        /// <summary>
        /// 唯一标识
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 门店ID
        /// </summary>
        public int userId { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createDateTime { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime updateDateTime { get; set; }
        /// <summary>
        /// 是否已取酒（0存，1取）
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 全局唯一uid
        /// </summary>
        public long uid { get; set; }
        /// <summary>
        /// 客户编号
        /// </summary>
        public string customerNumber { get; set; }
        /// <summary>
        /// 客户姓名
        /// </summary>
        public string customerName { get; set; }
        /// <summary>
        /// 客户号码
        /// </summary>
        public string customerTel { get; set; }
        /// <summary>
        /// 客户UID
        /// </summary>
        public long? customerUid { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string orderNo { get; set; }
        /// <summary>
        /// 区域
        /// </summary>
        public string areaNumber { get; set; }
        /// <summary>
        /// 客户单号
        /// </summary>
        public string ticketSn { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 台号
        /// </summary>
        public string tableNo { get; set; }
    }
}
