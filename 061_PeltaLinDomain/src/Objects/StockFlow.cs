using System;
using System.Security.Cryptography.X509Certificates;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// 下一批交接ID
    /// </summary>
    [Serializable]
    public class NextStockFlow
    {
        /// <summary>
        /// 是否已确认
        /// </summary>
        public Int32 confirmed { get; set; }
        /// <summary>
        /// 出入库单Id
        /// </summary>
        public Int32 id { get; set; }
        /// <summary>
        /// 下一批交接记录对应的对方账号ID
        /// </summary>
        public Int32 nextStockFlowUserId { get; set; }
        /// <summary>
        /// 是否确认后才能开业
        /// </summary>
        public Int32 confirmationRequired { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createdDateTime { get; set; }
        /// <summary>
        /// 出入库单类型
        /// </summary>
        public Int32 stockflowTypeNumber { get; set; }
        /// <summary>
        /// 前一条interupt交易对应库存变动的stockFlowId
        /// </summary>
        public Int32 prevStockFlowId { get; set; }
    }

    /// <summary>
    /// 上一批交接ID
    /// </summary>
    [Serializable]
    public class PreStockFlow
    {
        /// <summary>
        /// 是否已确认
        /// </summary>
        public Int32 confirmed { get; set; }
        /// <summary>
        /// 出入库单Id
        /// </summary>
        public Int32 id { get; set; }
         /// <summary>
        ///  下一批交接记录对应的对方账号ID
        /// </summary>
        public Int32 nextStockFlowUserId { get; set; }
        /// <summary>
        /// 是否确认后才能开业
        /// </summary>
        public Int32 confirmationRequired { get; set; }
        /// <summary>
        /// 创建时间 
        /// </summary>
        public DateTime createdDateTime { get; set; }
        /// <summary>
        /// 出入库单类型
        /// </summary>
        public Int32 stockflowTypeNumber { get; set; }
        /// <summary>
        /// 交接人账号ID
        /// </summary>
        public Int32 toUserId { get; set; }
        /// <summary>
        /// 交接人企业名称
        /// </summary>
        public String toUserCompany { get; set; }
        /// <summary>
        /// 交接人登录账号
        /// </summary>
        public String toUserAccount { get; set; }
    }
}
