using System;
using System.Collections.Generic;

namespace PeltaLin.Domain.Objects
{
    /// <summary>
    /// Pet诊断交易
    /// </summary>
    [Serializable]
    public class PetDiagnosisResult : BaseApiModel
    {
        /// <summary>
        /// 交易总数
        /// </summary>
        public int num { get; set; }

        /// <summary>
        /// 交易列表
        /// </summary>
        public List<PetDiagnosisOrder> orders { get; set; }

    }
    /// <summary>
    /// 交易记录
    /// </summary>
    [Serializable]
    public class PetDiagnosisOrder
    {
        /// <summary>
        /// 订单ID
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 客户ID
        /// </summary>
        public long customerUid { get; set; }

        /// <summary>
        /// 客户名称
        /// </summary>
        public string customerName { get; set; }
        /// <summary>
        /// 宠物的名称
        /// </summary>
        public string petName { get; set; }

        /// <summary>
        /// 交易名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 交易金额
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 交易时间
        /// </summary>
        public DateTime time { get; set; }

        /// <summary>
        /// 交易导购员
        /// </summary>
        public long guiderUid { get; set; }

        /// <summary>
        /// 客户电话
        /// </summary>
        public string customerTel { get; set; }

        /// <summary>
        /// 订单项列表
        /// </summary>
        public List<PetDiagnosisOrderItem> orderItems { get; set; }
    }
    /// <summary>
    /// 交易订单单项
    /// </summary>
    [Serializable]
    public class PetDiagnosisOrderItem
    {
        /// <summary>
        /// 订单项id
        /// </summary>
        public long uid { get; set; }

        /// <summary>
        /// 商品ID
        /// </summary>
        public long productUid { get; set; }

        /// <summary>
        /// 交易数量
        /// </summary>
        public decimal number { get; set; }

        /// <summary>
        /// 交易金额
        /// </summary>
        public decimal? amount { get; set; }
        /// <summary>
        /// 分组名称
        /// </summary>
        public string groupName { get; set; }
    }
}
